namespace ClassDefinitions
{
    /// <summary>
    /// One unit of hardware, built to a hardware setup.
    /// </summary>
    public class HardwareClass
    {
        /// <summary>
        /// Where the unit is in its life.
        /// </summary>
        public enum HardwareStatusEnum
        {
            InStock,
            Delivered,
            InService,
            Scrapped
        }

        public string SerialNumber { get; set; }

        public string UniqueID { get; set; }

        public HardwareStatusEnum Status { get; set; }

        public HardwareSetupClass HardwareSetup { get; set; }
    }
}
