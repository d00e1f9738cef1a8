using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A documentation file stored for a site.
    /// </summary>
    public class DocumentationClass
    {
        public long ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The extension with its dot, e.g. ".csv".
        /// </summary>
        public string FileExtension { get; set; }

        public string UserNameOfUploader { get; set; }

        public DateTimeDP TimeUploaded { get; set; }

        /// <summary>
        /// The file name (name and extension) of each documentation, in the same order.
        /// </summary>
        public static string[] GetStringArray(DocumentationClass[] documentationsToExport)
        {
            string[] names = new string[documentationsToExport.Length];
            for (int i = 0; i < documentationsToExport.Length; i++)
            {
                names[i] = documentationsToExport[i].Name + documentationsToExport[i].FileExtension;
            }
            return names;
        }
    }
}
