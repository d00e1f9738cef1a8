using System.Collections.Generic;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A product or part as a company sets it up: its names in each culture, the part numbers that
    /// dealers use, its sub-units, contact persons and supporting documents.
    /// </summary>
    public class HardwareSetupClass
    {
        /// <summary>
        /// Whether the setup is a whole product or a part of one.
        /// </summary>
        public enum HardwareSetupTypeEnum
        {
            Product,
            SubUnit
        }

        public HardwareSetupClass()
        {
            NameCulture = new Dictionary<string, string>();
            PartNumbers = new Dictionary<long, string>();
            SubUnits = new List<HardwareSetupClass>();
            ContactPersons = new List<UserClass>();
            SupportingDocuments = new List<FileInfoClass>();
        }

        public long ID { get; set; }

        public string DisplayName { get; set; }

        public HardwareSetupTypeEnum HardwareSetupType { get; set; }

        public CompanyClass CompanyOwner { get; set; }

        public long CreatedByUserID { get; set; }

        public DateTimeDP TimeCreated { get; set; }

        /// <summary>
        /// The name of the setup, keyed by culture name (e.g. "sv-SE").
        /// </summary>
        public Dictionary<string, string> NameCulture { get; set; }

        /// <summary>
        /// The part number of the setup, keyed by the ID of the dealer company that uses it.
        /// </summary>
        public Dictionary<long, string> PartNumbers { get; set; }

        public List<HardwareSetupClass> SubUnits { get; set; }

        public List<UserClass> ContactPersons { get; set; }

        public List<FileInfoClass> SupportingDocuments { get; set; }

        /// <summary>
        /// The name in the given culture, or an empty string when none is set.
        /// </summary>
        public string GetNameCulture(string cultureName)
        {
            string name;
            if (NameCulture.TryGetValue(cultureName, out name))
            {
                return name;
            }
            return string.Empty;
        }

        /// <summary>
        /// The part number the given dealer company uses, or an empty string when none is set.
        /// </summary>
        public string GetPartNumber(CompanyClass dealerCompany)
        {
            string partNumber;
            if (PartNumbers.TryGetValue(dealerCompany.ID, out partNumber))
            {
                return partNumber;
            }
            return string.Empty;
        }
    }
}
