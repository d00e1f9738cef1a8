using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A plan file stored for a site, in a folder of the site's folder structure.
    /// </summary>
    public class PlanClass
    {
        public long ID { get; set; }

        public long SiteID { get; set; }

        public long FolderSetupID { get; set; }

        /// <summary>
        /// The folder of the plan; FolderStructureClass.TopLevelID for the top level.
        /// </summary>
        public long FolderID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The extension with its dot, e.g. ".dxf".
        /// </summary>
        public string FileExtension { get; set; }

        public double SizeMegaBytes { get; set; }

        public string UsernameOfUploader { get; set; }

        public DateTimeDP TimeUploaded { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The file name (name and extension) of each plan, in the same order.
        /// </summary>
        public static string[] GetStringArray(PlanClass[] plans)
        {
            string[] names = new string[plans.Length];
            for (int i = 0; i < plans.Length; i++)
            {
                names[i] = plans[i].Name + plans[i].FileExtension;
            }
            return names;
        }
    }
}
