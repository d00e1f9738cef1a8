namespace ClassDefinitions
{
    /// <summary>
    /// A positioning system used on a site, with the accuracy limits its tests are rated by.
    /// </summary>
    public class PositionSystemClass
    {
        /// <summary>
        /// How the system measures positions.
        /// </summary>
        public enum TypeOfPositionSystemEnum
        {
            Gnss,
            TotalStation
        }

        public long ID { get; set; }

        public TypeOfPositionSystemEnum TypeOfPositionSystem { get; set; }

        public string CurrentDeviceOnUnitName { get; set; }

        public long LastUnitID { get; set; }

        public string LastUserName { get; set; }

        public BenchmarkAccuracyClass BenchmarkAccuracy { get; set; }
    }
}
