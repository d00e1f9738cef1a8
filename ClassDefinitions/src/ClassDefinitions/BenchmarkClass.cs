namespace ClassDefinitions
{
    /// <summary>
    /// A point with known coordinates on a site, against which machines are checked.
    /// </summary>
    public class BenchmarkClass
    {
        public long ID { get; set; }

        public long SiteID { get; set; }

        public string Name { get; set; }

        public double Northing { get; set; }

        public double Easting { get; set; }

        public double Height { get; set; }

        public bool Official { get; set; }

        public long CreatedByUserID { get; set; }
    }
}
