using System.IO;
using System.IO.Compression;

namespace ForStartupAndDigPilotProgramUpdate
{
    public static class ZipMethods
    {
        /// <summary>
        /// Packs every file in a folder and its subfolders, with their paths relative to the
        /// folder, into a zip file of the given name in that same folder. An existing file of that
        /// name must be deleted first.
        /// </summary>
        public static void ZipFilesInDirectoryToFileName(string directory, string fileName)
        {
            // The zip is built outside the folder, so that it does not pack itself.
            string temporaryZipFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ZipFile.CreateFromDirectory(directory, temporaryZipFile);
            File.Move(temporaryZipFile, Path.Combine(directory, fileName));
        }
    }
}
