using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A manual stored in the cloud database for one product and one language.
    /// </summary>
    public class ManualClass
    {
        /// <summary>
        /// The program that a manual describes.
        /// </summary>
        public enum ProductType
        {
            Office,
            MachineControl
        }

        /// <summary>
        /// The kind of manual.
        /// </summary>
        public enum TypeOfManual
        {
            UserGuide,
            QuickGuide,
            InstallationGuide
        }

        public string FileName { get; set; }

        public string FileType { get; set; }

        /// <summary>
        /// The name of the culture the manual is written for, e.g. "sv-SE".
        /// </summary>
        public string CultureName { get; set; }

        public ProductType DigPilotProductType { get; set; }

        public TypeOfManual ManualType { get; set; }

        public long UserIDOfUploader { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }
    }
}
