namespace ClassDefinitions
{
    /// <summary>
    /// A company in the cloud database, with its address and what it holds there.
    /// </summary>
    public class CompanyClass
    {
        /// <summary>
        /// Counts of what a company holds in the cloud database.
        /// </summary>
        public class CompanyStatistics
        {
            public int NumberOfUsers { get; set; }

            public int NumberOfSites { get; set; }

            public int NumberOfKits { get; set; }

            public int NumberOfMeasuringDevices { get; set; }

            public int NumberOfBackups { get; set; }

            public int NumberOfPlanFiles { get; set; }

            public int NumberOfDocumentations { get; set; }
        }

        public CompanyClass(long id)
        {
            ID = id;
            CompanyStats = new CompanyStatistics();
        }

        public long ID { get; set; }

        public string Name { get; set; }

        public CompanyType CompanyType { get; set; }

        public string AddressLineOne { get; set; }

        public string AddressLineTwo { get; set; }

        public string AddressLineThree { get; set; }

        public string Country { get; set; }

        public string PhoneNumber { get; set; }

        public string EMailAddress { get; set; }

        public string HomePage { get; set; }

        public long CreatedByCompanyID { get; set; }

        public bool Deleted { get; set; }

        public CompanyStatistics CompanyStats { get; set; }
    }
}
