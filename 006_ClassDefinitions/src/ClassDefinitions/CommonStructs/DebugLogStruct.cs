using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions.CommonStructs
{
    /// <summary>
    /// A debug log uploaded from a machine.
    /// </summary>
    public struct DebugLogStruct
    {
        public long ID { get; set; }

        public long MachineID { get; set; }

        public string Message { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }
    }
}
