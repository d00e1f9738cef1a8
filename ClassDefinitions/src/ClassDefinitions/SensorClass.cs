using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A sensor registered in the cloud database, with its final control.
    /// </summary>
    public class SensorClass
    {
        public long SerialNumber { get; set; }

        public short SensorType { get; set; }

        public string Firmware { get; set; }

        public long CaseNumber { get; set; }

        public long FinalControlID { get; set; }

        public DateTimeDP FirstRegistered { get; set; }

        public DateTimeDP FinalControlDone { get; set; }
    }
}
