namespace ClassDefinitions
{
    /// <summary>
    /// What a user or a company may do in a company or on a site. A new instance grants nothing.
    /// </summary>
    public class AccessRightsClass
    {
        public bool CompanyAdministration { get; set; }

        public bool UserAdministration { get; set; }

        public bool SiteAdministration { get; set; }

        public bool ReadFiles { get; set; }

        public bool UpLoadPlanFiles { get; set; }

        public bool UpLoadDocumentation { get; set; }
    }
}
