using System.IO;

namespace DigPilotStringMethods
{
    /// <summary>
    /// Fixed pieces of text that are not translated: path separators, separators in messages and
    /// the name of backup folders.
    /// </summary>
    public static class ConstantStrings
    {
        /// <summary>
        /// The separator between folders in a path: a backslash on Windows, a slash on Unix.
        /// </summary>
        public static readonly string DirectorySeparator = Path.DirectorySeparatorChar.ToString();

        public const string SpacedColon = ": ";

        /// <summary>
        /// Backup folders are named with this prefix followed by the serial number of the machine
        /// control, e.g. DigPilot_Backup_1234567.
        /// </summary>
        public const string DigPilot_Backup_ = "DigPilot_Backup_";

        /// <summary>
        /// The backup folder prefix without its trailing underscore, for messages and for finding
        /// the prefix in a path.
        /// </summary>
        public const string DigPilot_Backup = "DigPilot_Backup";
    }
}
