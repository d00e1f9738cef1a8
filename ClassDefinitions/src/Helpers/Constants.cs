namespace DigPilot.Global
{
    /// <summary>
    /// Names of the files of a release of the program. They are lowercase, because callers
    /// compare them with lowercased file names.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The Windows Installer package of the program, uploaded with a release and downloaded
        /// into the update folder to be installed.
        /// </summary>
        public const string NameOfMSIFile = "digpilotoffice.msi";

        /// <summary>
        /// The setup program that is uploaded together with the package.
        /// </summary>
        public const string SetupExeName = "setup.exe";
    }
}
