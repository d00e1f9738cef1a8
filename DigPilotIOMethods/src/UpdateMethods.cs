using System;
using System.Diagnostics;
using System.IO;
using DigPilot.Global;

namespace DigPilotIOMethods
{
    /// <summary>
    /// The update folder of the user, into which a new release of the program is downloaded as an
    /// installer package, and the start of that installer.
    /// </summary>
    public static class UpdateMethods
    {
        /// <summary>
        /// A folder in the user's local application data, e.g.
        /// C:\Users\name\AppData\Local\DigPilotOffice\Update on Windows or
        /// ~/.local/share/DigPilotOffice/Update under Mono; the download writes the package
        /// Constants.NameOfMSIFile into it.
        /// </summary>
        public static string UpdateFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "DigPilotOffice", "Update");
            }
        }

        private static string MSIFile
        {
            get { return Path.Combine(UpdateFolder, Constants.NameOfMSIFile); }
        }

        /// <summary>
        /// Removes the update folder with everything in it, if it exists.
        /// </summary>
        public static void DeleteUpdateFolder()
        {
            if (Directory.Exists(UpdateFolder))
            {
                Directory.Delete(UpdateFolder, true);
            }
        }

        public static bool IsMSIInUpdateFolder()
        {
            return File.Exists(MSIFile);
        }

        /// <summary>
        /// Starts Windows Installer (msiexec, found on the PATH) on the package in the update
        /// folder and returns without waiting, so that the program can close before the
        /// installation replaces its files.
        /// </summary>
        public static void RunMSI()
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo("msiexec", "/i \"" + MSIFile + "\"");
            processStartInfo.UseShellExecute = false;
            Process.Start(processStartInfo);
        }
    }
}
