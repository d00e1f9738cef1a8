using System;
using System.IO;

namespace DigPilotIOMethods
{
    public static class FileMethods
    {
        /// <summary>
        /// Whether a file is left out when update files are stored in the database: debugging
        /// symbols (.pdb) and the Visual Studio host files (*.vshost.*) are not part of an
        /// installation.
        /// </summary>
        public static bool FilterFileForDatabase(FileStruct fileStruct)
        {
            string name = fileStruct.Name.ToLowerInvariant();
            return name.EndsWith(".pdb", StringComparison.Ordinal) || name.Contains(".vshost.");
        }

        /// <summary>
        /// The full paths of all files in a folder and in all its subfolders.
        /// </summary>
        public static string[] GetFilesInDirectoryAndSubDirectories(string directory)
        {
            return Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
        }

        public static byte[] ReadAllBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
