using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A work site and its preferences.
    /// </summary>
    public class SiteClass
    {
        /// <summary>
        /// How often machines on the site are asked to check a benchmark.
        /// </summary>
        public enum HowOftenToCheckBenchmarksEnum
        {
            Never,
            Daily,
            Weekly,
            Monthly
        }

        /// <summary>
        /// How often the documentation of the site is synchronised by itself.
        /// </summary>
        public enum HowOftenToAutoSyncDocumentationEnum
        {
            Never,
            Hourly,
            Daily,
            Weekly
        }

        /// <summary>
        /// The file format the documentation of the site is exported in.
        /// </summary>
        public enum DocumentationFormatToExportEnum
        {
            Csv,
            LandXml,
            Dxf
        }

        public long ID { get; set; }

        public string Name { get; set; }

        public long CompanyID { get; set; }

        public string CompanyName { get; set; }

        public SiteStatus SiteStatus { get; set; }

        public bool NorthIsX { get; set; }

        public bool UseFolderStructure { get; set; }

        public long FolderStructureID { get; set; }

        public HowOftenToCheckBenchmarksEnum HowOftenToCheckBenchmarks { get; set; }

        public HowOftenToAutoSyncDocumentationEnum HowOftenToAutoSyncDocumentation { get; set; }

        public DocumentationFormatToExportEnum DocumentationFormatToExport { get; set; }

        public DateTimeDP TimeCreated { get; set; }

        public DateTimeDP LastChanged { get; set; }
    }
}
