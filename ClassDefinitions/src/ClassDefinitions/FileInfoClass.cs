using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A file attached to a hardware setup. ByteArray is empty until the file has been read.
    /// </summary>
    public class FileInfoClass
    {
        public FileInfoClass()
        {
            ByteArray = new byte[0];
        }

        public string FileName { get; set; }

        public byte[] ByteArray { get; set; }

        /// <summary>
        /// True for a file picked on this computer and not yet stored.
        /// </summary>
        public bool IsNew { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }
    }
}
