using DigPilot.GnssPositioning;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A firmware upgrade stored for one model of GNSS rover hardware.
    /// </summary>
    public class FirmwareClass
    {
        /// <summary>
        /// How urgently the upgrade should be installed.
        /// </summary>
        public enum ImportanceEnum
        {
            Optional,
            Recommended,
            Critical
        }

        public long ID { get; set; }

        public GnssRoverComponentId HardwareModel { get; set; }

        public string VersionNumber { get; set; }

        public ImportanceEnum Importance { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }
    }
}
