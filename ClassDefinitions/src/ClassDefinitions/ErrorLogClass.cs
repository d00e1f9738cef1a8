using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// An error reported by a machine control coordinator.
    /// </summary>
    public class ErrorLogClass
    {
        public int CoordinatorSerial { get; set; }

        public string Version { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }
    }
}
