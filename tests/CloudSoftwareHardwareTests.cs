/*
 * Checks the cloud database's operations for software updates, manuals, firmware, hardware setups,
 * sensors, licences and administrator views. Most facts create data through the operations under
 * test and then read it back. Where a fact needs rows that no shown operation creates, the Insert
 * helper writes them with raw SQL and returns the new identity. NewFolder and NewFile build
 * uniquely named temporary folders and files, with the FileStruct path fields that the update
 * tables are searched by. GUID- or tick-based names keep each fact's rows apart in the shared
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot.Global;
using DigPilot.GnssPositioning;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using Xunit;

/// <summary>
/// Software updates, manuals, firmware, hardware setups, licences and the administrator views in
/// the cloud database (jobs J2, J28, J30, J33–J37, J39, J40).
/// </summary>
[Collection("CloudDatabase")]
public class CloudSoftwareHardwareTests
{
    private readonly CloudDatabaseFixture fixture;

    public CloudSoftwareHardwareTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
    }

    private long Insert(string sql)
    {
        // Runs the insert and SELECT SCOPE_IDENTITY() as one batch on one command, so the identity
        // comes from that insert. SCOPE_IDENTITY returns a numeric value, which Convert.ToInt64
        // turns into a long.
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand(sql + "; SELECT SCOPE_IDENTITY()", connection))
        {
            connection.Open();
            return Convert.ToInt64(command.ExecuteScalar());
        }
    }

    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static FileStruct NewFile(string folder, string name, byte[] content, Version version)
    {
        FileStruct file = new FileStruct();
        file.Name = name;
        file.FullPath = Path.Combine(folder, name);
        // Builds the path relative to the temp root, a separator, the folder name, a separator and
        // the file name (for folder abc and main.exe, "\abc\main.exe" on Windows). Facts search
        // stored lists by this value, and J34 finds the export at this relative path.
        file.LocalPathWithFileName = Path.DirectorySeparatorChar + Path.GetFileName(folder) + Path.DirectorySeparatorChar + name;
        // Both the file's version and the main-file version start at the given value; J35 then
        // changes them separately.
        file.VersionNumber = version;
        file.VersionNumberMainFile = version;
        File.WriteAllBytes(file.FullPath, content);
        return file;
    }

    [Fact]
    public void J2_J36_UploadedReleaseIsNewerThanTheRunningVersionAndDownloadsIntoTheUpdateFolder()
    {
        Version running = new Version(3, 1, 0, 0);
        // Before the upload, the running 3.1 must not count as older than what the database holds.
        Assert.False(SoftwareUpdateOperationsDigPilotOffice.IsThereANewerVersion(running));
        string folder = NewFolder();
        byte[] msi = { 1, 2, 3, 4 };
        // The MSI and the setup exe sit side by side, and only the setup path is passed on. Yet
        // the downloaded MSI has the msi bytes, so the upload takes the MSI from the same folder.
        File.WriteAllBytes(Path.Combine(folder, Constants.NameOfMSIFile), msi);
        File.WriteAllBytes(Path.Combine(folder, Constants.SetupExeName), new byte[] { 9 });

        SoftwareUpdateOperationsDigPilotOffice.UploadNewDigPilotOfficeMSIUpdate(new Version(3, 10, 0, 0), Path.Combine(folder, Constants.SetupExeName));

        Version inDatabase;
        SoftwareUpdateOperationsDigPilotOffice.GetVersionNumbersDigPilotOfficeUpdateMSI(out inDatabase);
        Assert.Equal(new Version(3, 10, 0, 0), inDatabase);
        // Version compares part by part, so 3.10 is newer than 3.1 (10 > 1 on the minor part), and
        // 3.11 is newer than the stored 3.10.
        Assert.True(SoftwareUpdateOperationsDigPilotOffice.IsThereANewerVersion(running));
        Assert.False(SoftwareUpdateOperationsDigPilotOffice.IsThereANewerVersion(new Version(3, 11)));
        // Clearing the update folder first makes IsMSIInUpdateFolder prove that this download
        // wrote the file; the folder is cleared again at the end.
        UpdateMethods.DeleteUpdateFolder();
        SoftwareUpdateOperationsDigPilotOffice.DownloadMSIUpdater(new ProgressWatcher());
        Assert.True(UpdateMethods.IsMSIInUpdateFolder());
        Assert.Equal(msi, File.ReadAllBytes(Path.Combine(UpdateMethods.UpdateFolder, Constants.NameOfMSIFile)));
        UpdateMethods.DeleteUpdateFolder();
    }

    [Fact]
    public void J35_UpdateFilesAreInsertedFoundUpdatedAndDeleted()
    {
        string folder = NewFolder();
        FileStruct file = NewFile(folder, "a.dll", new byte[] { 1 }, new Version(1, 0));
        FileStruct other = NewFile(folder, "b.dll", new byte[] { 2 }, new Version(1, 0));
        // Only the first file is inserted, so the existence check below gives true for it and
        // false for the second.
        SoftwareUpdateOperationsDigPilotMachines.InsertSoftwareUpdateMachineControlFiles(file);

        bool[] exist = new bool[2];
        // exist is filled by index, in the same order as the input array, and is reused after the
        // delete.
        SoftwareUpdateOperationsDigPilotMachines.DoesFilesExistZalriViaMachineControl(new[] { file, other }, ref exist);
        Assert.Equal(new[] { true, false }, exist);

        file.VersionNumber = new Version(2, 0);
        // With the flag true, the stored version becomes 2.0, as read back below by
        // LocalPathWithFileName.
        SoftwareUpdateOperationsDigPilotMachines.UpdateSoftwareUpdateZalriViaMachineControlFiles(file, true);
        FileStruct[] stored = new FileStruct[0];
        SoftwareUpdateOperationsDigPilotMachines.GetAllSoftwareUpdateZalriViaMachineControlFiles(ref stored);
        Assert.Equal(new Version(2, 0), stored.Single(f => f.LocalPathWithFileName == file.LocalPathWithFileName).VersionNumber);

        SoftwareUpdateOperationsDigPilotMachines.DeleteFileFromSoftwareUpdateMachineControl(file);
        SoftwareUpdateOperationsDigPilotMachines.DoesFilesExistZalriViaMachineControl(new[] { file, other }, ref exist);
        Assert.Equal(new[] { false, false }, exist);
    }

    [Fact]
    public void J35_FileNotOverwrittenKeepsItsContentAndTakesTheNewMainVersionAndIsListedWhenTheFilesScreenOpens()
    {
        string folder = NewFolder();
        FileStruct file = NewFile(folder, "c.dll", new byte[] { 1 }, new Version(1, 0));
        SoftwareUpdateOperationsDigPilotOffice.InsertSoftwareUpdateDigPilotOfficeFiles(file);
        file.VersionNumber = new Version(5, 0);
        file.VersionNumberMainFile = new Version(5, 0);

        // With the flag false, the stored VersionNumber stays 1.0 while VersionNumberMainFile
        // takes 5.0, as the checks below show.
        SoftwareUpdateOperationsDigPilotOffice.UpdateSoftwareUpdateDigPilotOfficeFiles(file, false);

        FileStruct[] stored = new FileStruct[0];
        SoftwareUpdateOperationsDigPilotOffice.GetAllSoftwareUpdateDigPilotOfficeFiles(ref stored);
        FileStruct result = stored.Single(f => f.LocalPathWithFileName == file.LocalPathWithFileName);
        Assert.Equal(new Version(1, 0), result.VersionNumber);
        Assert.Equal(new Version(5, 0), result.VersionNumberMainFile);
        using (OfficeUpdateFilesForm filesForm = new OfficeUpdateFilesForm(null, null, new FormSizeAndLocationInformation { Size = new Size(1024, 768) }))
        {
            // Reads the form's private listViewDP field by reflection; if that field were renamed,
            // GetField would return null and this line would throw. SubItems[2] holds each file's
            // local path.
            ListViewDP list = (ListViewDP)typeof(OfficeUpdateFilesForm).GetField("listViewDP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(filesForm);
            Assert.Contains(list.Items.Cast<ListViewItem>(), item => item.SubItems[2].Text == file.LocalPathWithFileName);
        }
    }

    [Fact]
    public void J34_MachineControlUpdateIsExportedAtItsPaths()
    {
        string folder = NewFolder();
        FileStruct file = NewFile(folder, "main.exe", new byte[] { 7, 8 }, new Version(40, 2));
        SoftwareUpdateOperationsDigPilotMachines.InsertSoftwareUpdateMachineControlFiles(file);
        string exportFolder = NewFolder();

        // The export recreates each stored file under its LocalPathWithFileName inside the target
        // folder.
        SoftwareUpdateOperationsDigPilotMachines.ExportMachineControlUpdate(exportFolder, new ProgressWatcher());

        Assert.Equal(new byte[] { 7, 8 }, File.ReadAllBytes(Path.Combine(exportFolder, Path.GetFileName(folder), "main.exe")));
        // >= is used because the shared table may also hold other files with higher versions.
        Assert.True(SoftwareUpdateOperationsDigPilotMachines.GetVersionNumberForUsbUpdate() >= new Version(40, 2));
    }

    [Fact]
    public void J33_StoredUserGuideIsExported()
    {
        string name = Guid.NewGuid().ToString("N") + ".pdf";
        // The user guide row is inserted with raw SQL. FileType is the enum cast to int, and the
        // binary literal 0x0506 stores the bytes 5 and 6 that the export must write.
        Insert("INSERT INTO InstallationFiles (FileType, FileName, FileData, TimeUploaded) VALUES (" + (int)InstallationFileType.UserGuide +
            ", '" + name + "', 0x0506, GETUTCDATE())");
        string folder = NewFolder();

        // The export writes each stored user guide under its file name, and the GUID name picks
        // out this row's file.
        SoftwareUpdateOperationsDigPilotOffice.ExportInstallationFile(folder, InstallationFileType.UserGuide, new ProgressWatcher());

        Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(Path.Combine(folder, name)));
    }

    [Fact]
    public void J28_ManualIsStoredListedAndExported()
    {
        string folder = NewFolder();
        string path = Path.Combine(folder, "Guide.pdf");
        File.WriteAllBytes(path, new byte[] { 3, 1, 4 });
        ManualClass manual = new ManualClass();
        manual.FileName = Guid.NewGuid().ToString("N");
        manual.FileType = ".pdf";
        manual.CultureName = "sv-SE";
        manual.ManualType = ManualClass.TypeOfManual.QuickGuide;
        // User ID 1 is the uploader, and the last check shows that user may add manuals.
        manual.UserIDOfUploader = 1;

        ManualOperations.StoreManual(manual, path);
        // The manual is found by its GUID file name, and the listed copy, not the original object,
        // is the one exported.
        ManualClass listed = ManualOperations.GetAllManuals().Single(m => m.FileName == manual.FileName);
        string exportFolder = NewFolder();
        ManualOperations.ExportManuals(exportFolder, new[] { listed }, new ProgressWatcher());

        Assert.Equal(ManualClass.TypeOfManual.QuickGuide, listed.ManualType);
        // The exported file is named FileName plus FileType, giving GUID.pdf.
        Assert.Equal(new byte[] { 3, 1, 4 }, File.ReadAllBytes(Path.Combine(exportFolder, manual.FileName + ".pdf")));
        Assert.True(ManualOperations.CanUserAddManual(new UserClass(1, 1)));
    }

    [Fact]
    public void J28_PlainUserMayNotAddManuals()
    {
        // The user is inserted straight into company 1 with type User. The second UserClass
        // argument is this user's ID, and with it CanUserAddManual must answer false.
        long userID = Insert("INSERT INTO Users (Username, Password, UserType, CompanyID) VALUES ('user" + Guid.NewGuid().ToString("N") + "', 'x', " +
            (int)UserType.User + ", 1)");

        Assert.False(ManualOperations.CanUserAddManual(new UserClass(1, userID)));
    }

    [Fact]
    public void J30_OwnerChangeOfLicenceIsStoredAndRecorded()
    {
        // Twelve GUID characters serve both as the computer's identifier and in the new owner's
        // name, so both can be found again.
        string uniqueID = Guid.NewGuid().ToString("N").Substring(0, 12);
        long newOwner = Insert("INSERT INTO Companies (Name, CompanyType, CreatedByCompanyID) VALUES ('Owner " + uniqueID + "', 1, 1)");
        Insert("INSERT INTO PositionSystemComputers (Uniqueidentifier, CompanyOwner, CompanyRenter, DealerCompanyID, CurrentLicense) VALUES ('" +
            uniqueID + "', 1, 1, 1, 0)");
        PositionSystemComputerLicenseClass computer = HardwareOperations.GetLicensesForCompany(1).Single(c => c.Uniqueidentifier == uniqueID);

        // The owner change is recorded while computer.CompanyOwner still holds 1, before it is
        // changed below. That is why LicenseOwnerChanges holds 1 as OldCompanyOwner.
        HardwareOperations.InsertOwnerChangeWhenChaningLicense(newOwner, computer, new UserClass(1, 1));
        computer.CompanyOwner = newOwner;
        computer.CurrentLicense = PositionSystemComputerLicenseClass.LicenseTypes.Company;
        HardwareOperations.ChangeLicense(computer, new UserClass(1, 1));

        // The new company owns only this computer, so Single finds the changed licence.
        PositionSystemComputerLicenseClass changed = HardwareOperations.GetLicensesForCompany(newOwner).Single();
        Assert.Equal("Owner " + uniqueID, changed.CompanyOwnerName);
        Assert.Equal(PositionSystemComputerLicenseClass.LicenseTypes.Company, changed.CurrentLicense);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand("SELECT OldCompanyOwner FROM LicenseOwnerChanges WHERE Uniqueidentifier = '" + uniqueID + "'", connection))
        {
            connection.Open();
            Assert.Equal(1L, Convert.ToInt64(command.ExecuteScalar()));
        }
    }

    [Fact]
    public void J40_HardwareSetupIsStoredListedAndReplaced()
    {
        string name = Guid.NewGuid().ToString("N");
        HardwareSetupClass setup = new HardwareSetupClass();
        setup.CompanyOwner = new CompanyClass(1);
        setup.CreatedByUserID = 1;
        setup.NameCulture.Add("sv-SE", name);
        setup.PartNumbers.Add(1, "P-1");
        setup.ContactPersons.Add(new UserClass(1, 1));
        FileInfoClass document = new FileInfoClass();
        document.FileName = "spec.txt";
        document.ByteArray = new byte[] { 6 };
        setup.SupportingDocuments.Add(document);

        // The first call inserts the setup and gives setup.ID, which the lookup below uses. The
        // second call, with the same object, must update that setup, and its sv-SE name becomes
        // the DisplayName.
        HardwareOperations.InsertOrUpdateHardwareSetup(setup);
        setup.NameCulture["sv-SE"] = name + " 2";
        HardwareOperations.InsertOrUpdateHardwareSetup(setup);

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            HardwareSetupClass listed = HardwareOperations.GetAllHardwareSetupsWhereCompanyHaveAccessrights("sv-SE", 1, connection)
                .Single(s => s.ID == setup.ID);
            Assert.Equal(name + " 2", listed.DisplayName);
            Assert.Equal("P-1", listed.PartNumbers[1]);
            // Contact person UserClass(1, 1) is listed with the user name "admin".
            Assert.Equal("admin", listed.ContactPersons.Single().Username);
            Assert.Equal(new byte[] { 6 }, listed.SupportingDocuments.Single().ByteArray);
        }
    }

    [Fact]
    public void J37_FirmwareUpgradeWithTwoFilesIsListed()
    {
        string folder = NewFolder();
        // A GUID serves as the version string, so GetAllFirmwares can pick out this firmware.
        string version = Guid.NewGuid().ToString("N");
        FileStruct first = NewFile(folder, "1.bin", new byte[] { 1 }, new Version());
        FileStruct second = NewFile(folder, "2.bin", new byte[] { 2 }, new Version());
        // The second file is numbered 1 in the sequence, and the first keeps the default value.
        second.NumberInSequence = 1;

        AdministratorOperations.AddNewFirmwareUpgrade(GnssRoverComponentId.Radio, version, new[] { first, second }, FirmwareClass.ImportanceEnum.Critical);

        FirmwareClass firmware = AdministratorOperations.GetAllFirmwares().Single(f => f.VersionNumber == version);
        Assert.Equal(GnssRoverComponentId.Radio, firmware.HardwareModel);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM FirmwareFiles WHERE FirmwareID = " + firmware.ID, connection))
        {
            connection.Open();
            Assert.Equal(2, Convert.ToInt32(command.ExecuteScalar()));
        }
    }

    [Fact]
    public void J32_SensorIsRegisteredOnceAndTakesTheNewType()
    {
        // The current tick count serves as a serial number unlikely to be used before.
        long serialNumber = DateTime.UtcNow.Ticks;
        HardwareOperations.InsertOrUpdateSensor(serialNumber, new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), 1);
        // Registering the same serial again must not add a second sensor. The type becomes 4, but
        // the first registration date stays the 2020 one.
        HardwareOperations.InsertOrUpdateSensor(serialNumber, new DateTime(2021, 1, 2, 3, 4, 5, DateTimeKind.Utc), 4);

        SensorClass sensor = HardwareOperations.GetAllSensors().Single(s => s.SerialNumber == serialNumber);

        Assert.Equal((short)4, sensor.SensorType);
        // FirstRegistered is turned to local time and back to UTC, so it compares as a UTC
        // DateTime.
        Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), sensor.FirstRegistered.LocalDateTime.ToUniversalTime());
    }

    [Fact]
    public void J38_J39_LogsAreReadNewestFirstAndCompaniesAreCountedWithTheirKitsBackupsAndNavigationSystems()
    {
        string message = Guid.NewGuid().ToString("N");
        Insert("INSERT INTO ErrorLogs (CoordinatorSerial, Version, Message, StackTrace, TimeUploaded) VALUES (7, '1.0', '" + message + "', 'at X', GETUTCDATE())");
        // The two debug log rows share the GUID message; machine 8's is dated 2001 and machine 9's
        // 2002.
        Insert("INSERT INTO DebugLogs (MachineID, Message, TimeUploaded) VALUES (8, '" + message + "', '2001-01-01 10:00:00')");
        Insert("INSERT INTO DebugLogs (MachineID, Message, TimeUploaded) VALUES (9, '" + message + "', '2002-01-01 10:00:00')");

        Assert.Equal(7, AdministratorOperations.GetAllErrorLogs().Single(e => e.Message == message).CoordinatorSerial);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            List<DebugLogStruct> debugLogs = AdministratorOperations.GetDebugLogsHarvester(new ProgressWatcher(), connection);
            // Sorts by DebugLogStruct's own comparison, which the check below expects to put the
            // 2002 entry (machine 9) before the 2001 one (machine 8).
            debugLogs.Sort();
            Assert.Equal(new[] { 9L, 8L }, debugLogs.Where(d => d.Message == message).Select(d => d.MachineID));
            // Each row holds the property name at index 1 and its value at index 2.
            Assert.Contains(AdministratorOperations.GetDataBaseAndServerInfo(connection), row => row[1] == "DatabaseName" && row[2] == "DigPilotOffice");
        }

        long companyID = Insert("INSERT INTO Companies (Name, CompanyType) VALUES ('" + message + "', 2)");
        long siteID = Insert("INSERT INTO Sites (CompanyID, Name, SiteStatus, TimeCreated, LastChanged) VALUES (" + companyID + ", 'Site', 0, GETUTCDATE(), GETUTCDATE())");
        Insert("INSERT INTO PositionSystems (SiteID, CurrentDeviceOnUnitName, TypeOfPositionSystem, LastUnitID) VALUES (" + siteID + ", 'Rover', 0, 1)");
        // The kit serial is the company ID plus 2000000, so each run's kit gets its own serial.
        Insert("INSERT INTO Kits (CoordinatorSerialNumber, CompanyID, Comments) VALUES (" + (companyID + 2000000) + ", " + companyID + ", '')");
        Insert("INSERT INTO Backups (CompanyID, UserIDUploader, CoordinatorSerialNumber, BackupTaken) VALUES (" + companyID + ", 1, 5, GETUTCDATE())");
        CompanyClass[] companies = { new CompanyClass(companyID) };
        CompanyOperations.GetCompanyStats(ref companies);
        CompanyClass.CompanyStatistics stats = companies[0].CompanyStats;
        // The order is sites, kits, backups, measuring devices and users. The one PositionSystems
        // row on the site counts as a measuring device, and no users were added, so the last value
        // is 0.
        Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { stats.NumberOfSites, stats.NumberOfKits, stats.NumberOfBackups, stats.NumberOfMeasuringDevices, stats.NumberOfUsers });
    }
}
