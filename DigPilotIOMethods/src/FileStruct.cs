using System;
using DigPilotTimeAndPlace.TimeDP;

namespace DigPilotIOMethods
{
    /// <summary>
    /// One file of an update or firmware package: where it is on this computer, where it goes in
    /// the installation, and its version.
    /// </summary>
    public struct FileStruct
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        /// <summary>
        /// The path below the package folder, e.g. \bin\a.dll.
        /// </summary>
        public string LocalPathWithFileName { get; set; }

        /// <summary>
        /// Whether this is the program file whose version is the version of the whole package.
        /// </summary>
        public bool MainFile { get; set; }

        public Version VersionNumber { get; set; }

        public Version VersionNumberMainFile { get; set; }

        /// <summary>
        /// The place of the file in the order in which a firmware upgrade installs its files,
        /// counted from 0.
        /// </summary>
        public short NumberInSequence { get; set; }

        public DateTimeDP TimeUploaded { get; set; }
    }
}
