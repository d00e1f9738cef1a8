using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// The file set of the machine-control update, which is exported to a USB stick, and the
    /// zipped update packages of the office program and its database.
    /// </summary>
    public static class SoftwareUpdateOperationsDigPilotMachines
    {
        private const string MachineControlFilesTable = "SoftwareUpdateMachineControlFiles";

        /// <summary>
        /// The highest version of the main file among the stored machine-control files; 0.0 when
        /// none is stored.
        /// </summary>
        public static Version GetVersionNumberForUsbUpdate()
        {
            Version newestVersion = new Version();
            foreach (FileStruct file in SoftwareUpdateOperationsDigPilotOffice.GetAllFiles(MachineControlFilesTable))
            {
                if (file.VersionNumberMainFile > newestVersion)
                {
                    newestVersion = file.VersionNumberMainFile;
                }
            }
            return newestVersion;
        }

        /// <summary>
        /// Writes every machine-control file into the export folder at its path below the package
        /// folder.
        /// </summary>
        public static void ExportMachineControlUpdate(string exportPath, ProgressWatcher progressWatcher)
        {
            FileStruct[] files = SoftwareUpdateOperationsDigPilotOffice.GetAllFiles(MachineControlFilesTable);
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "SELECT FileData FROM " + MachineControlFilesTable + " WHERE LocalPathWithFileName = @LocalPathWithFileName", connection))
            {
                SqlParameter localPath = command.Parameters.Add("@LocalPathWithFileName", SqlDbType.NVarChar, 1000);
                connection.Open();
                for (int i = 0; i < files.Length; i++)
                {
                    localPath.Value = files[i].LocalPathWithFileName;
                    string filePath = Path.Combine(exportPath, files[i].LocalPathWithFileName.TrimStart('\\', '/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    File.WriteAllBytes(filePath, (byte[])command.ExecuteScalar());
                    progressWatcher.OnProgressChanged(new ProgressWatcherEventArgs(1, (i + 1) * 100 / files.Length, string.Empty,
                        ProgressWatcherEventArgs.TypeOfSequenceEnum.Sequence));
                }
            }
        }

        /// <summary>
        /// The machine-control files, without their content.
        /// </summary>
        public static void GetAllSoftwareUpdateZalriViaMachineControlFiles(ref FileStruct[] infoOnSoftwareUpdatesFilesStructs)
        {
            infoOnSoftwareUpdatesFilesStructs = SoftwareUpdateOperationsDigPilotOffice.GetAllFiles(MachineControlFilesTable);
        }

        /// <summary>
        /// Sets for each file whether a machine-control file is stored at its path.
        /// </summary>
        public static void DoesFilesExistZalriViaMachineControl(FileStruct[] files, ref bool[] doesFilesExist)
        {
            SoftwareUpdateOperationsDigPilotOffice.DoesFilesExist(MachineControlFilesTable, files, doesFilesExist);
        }

        public static void InsertSoftwareUpdateMachineControlFiles(FileStruct file)
        {
            SoftwareUpdateOperationsDigPilotOffice.InsertFile(MachineControlFilesTable, file);
        }

        /// <summary>
        /// Replaces the stored file at the file's path with the file when overwrite is set (the
        /// user chose to overwrite); otherwise the stored file is only given the version of the new
        /// main file.
        /// </summary>
        public static void UpdateSoftwareUpdateZalriViaMachineControlFiles(FileStruct file, bool overwrite)
        {
            SoftwareUpdateOperationsDigPilotOffice.UpdateFile(MachineControlFilesTable, file, overwrite);
        }

        public static void DeleteFileFromSoftwareUpdateMachineControl(FileStruct selectedFileStruct)
        {
            SoftwareUpdateOperationsDigPilotOffice.DeleteFile(MachineControlFilesTable, selectedFileStruct);
        }

        /// <summary>
        /// Stores the zipped update package at the given path, of the database when databaseUpdate
        /// is set and of the office program otherwise, with the version of its main program.
        /// </summary>
        public static void InsertOfficeUpdate(Version mainFileVersionNumber, string fullPath, bool databaseUpdate)
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand(
                "INSERT INTO OfficeUpdates (VersionNumber, FileName, FileData, DatabaseUpdate, TimeUploaded) " +
                "VALUES (@VersionNumber, @FileName, @FileData, @DatabaseUpdate, GETUTCDATE())", connection))
            {
                command.Parameters.Add("@VersionNumber", SqlDbType.NVarChar, 50).Value = mainFileVersionNumber.ToString();
                command.Parameters.Add("@FileName", SqlDbType.NVarChar, 250).Value = Path.GetFileName(fullPath);
                command.Parameters.Add("@FileData", SqlDbType.VarBinary, -1).Value = File.ReadAllBytes(fullPath);
                command.Parameters.Add("@DatabaseUpdate", SqlDbType.Bit).Value = databaseUpdate;
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
