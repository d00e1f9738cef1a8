namespace ClassDefinitions
{
    /// <summary>
    /// A user of the cloud database, with the company the user belongs to and the rights held there.
    /// </summary>
    public class UserClass
    {
        /// <summary>
        /// A user not yet stored: no ID and no rights.
        /// </summary>
        public UserClass()
        {
            AccessRightsInOwnCompany = new AccessRightsClass();
        }

        /// <summary>
        /// A stored user, identified by its company and its own ID.
        /// </summary>
        public UserClass(long companyID, long userID) : this()
        {
            CompanyID = companyID;
            ID = userID;
        }

        public long ID { get; set; }

        public long CompanyID { get; set; }

        public string CompanyName { get; set; }

        public CompanyType CompanyType { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string FirstName { get; set; }

        public string FamilyName { get; set; }

        public string AddressLineOne { get; set; }

        public string AddressLineTwo { get; set; }

        public string AddressLineThree { get; set; }

        public string Country { get; set; }

        public string EMailAddress { get; set; }

        public string CellPhoneNumber { get; set; }

        public string OfficePhoneNumber { get; set; }

        public UserType UserType { get; set; }

        public bool TechnicalContactPerson { get; set; }

        public bool AdministrativeContactPerson { get; set; }

        public AccessRightsClass AccessRightsInOwnCompany { get; set; }
    }
}
