using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A correction log uploaded from a machine control coordinator, with the log file itself.
    /// </summary>
    public class CorrectionLogClass
    {
        public long ID { get; set; }

        public string CompanyName { get; set; }

        public int CoordinatorSerial { get; set; }

        public DateTimeDP TimeTaken { get; set; }

        public byte[] PhysicalFile { get; set; }
    }
}
