namespace ClassDefinitions
{
    /// <summary>
    /// The licence of one positioning computer: who owns it, who rents it and what it may run.
    /// </summary>
    public class PositionSystemComputerLicenseClass
    {
        /// <summary>
        /// The kind of licence; a Company licence sends a notice when it is saved.
        /// </summary>
        public enum LicenseTypes
        {
            FreeTrial,
            Company,
            Rental
        }

        /// <summary>
        /// The computer's unique identifier (its MAC address).
        /// </summary>
        public string Uniqueidentifier { get; set; }

        public int LastCoordinator { get; set; }

        public long CompanyOwner { get; set; }

        public string CompanyOwnerName { get; set; }

        public long CompanyRenter { get; set; }

        public string DealerCompany { get; set; }

        public LicenseTypes CurrentLicense { get; set; }

        public bool RentalKit { get; set; }

        public bool FreeTrialAvailable { get; set; }
    }
}
