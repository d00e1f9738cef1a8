/*
 * Exercises BackupOperations against the cloud database: taking a backup from a folder on disk,
 * listing it for its company or machine, reading its XML, exporting it, scanning for machines,
 * storing kits and checking access between companies. Each backup is a freshly written folder
 * named after a new serial number, so each test finds its own machine and backup among those left
 * by other tests. The XML names a machine and its type, which the scan and XML tests expect to get
 * back.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotStringMethods;
using Xunit;

/// <summary>
/// Backups, machines and kits in the cloud database (jobs J24, J25 and J40).
/// </summary>
[Collection("CloudDatabase")]
public class CloudBackupsTests
{
    /// <summary>
    /// Gives the machine name Excavator and type Tracked that the XML and scan tests expect back.
    /// </summary>
    private static readonly byte[] Xml = Encoding.UTF8.GetBytes(
        "<Backup><BucketDefinition><BucketDefinitionName>Excavator</BucketDefinitionName>" +
        "<BucketDefinitionType>Tracked</BucketDefinitionType></BucketDefinition></Backup>");

    /// <summary>
    /// Includes 0 and 255 so the round trip must keep arbitrary bytes.
    /// </summary>
    private static readonly byte[] Data = { 0, 1, 2, 255 };

    private readonly CloudDatabaseFixture fixture;

    public CloudBackupsTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
    }

    private long NewCompany(string createdByCompanyID)
    {
        // createdByCompanyID is pasted into the SQL as written, so callers pass NULL for a company
        // created by no other, or 1 for one created by company 1.
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand("INSERT INTO Companies (Name, CompanyType, CreatedByCompanyID) VALUES ('company" + Guid.NewGuid().ToString("N") + "', 2, " + createdByCompanyID + "); SELECT SCOPE_IDENTITY()", connection))
        {
            connection.Open();
            // SCOPE_IDENTITY returns a decimal, hence the conversion rather than a cast.
            return Convert.ToInt64(command.ExecuteScalar());
        }
    }

    private static int NewSerialNumber()
    {
        // The remainder is taken before Math.Abs, so it lies between -8999999 and 8999999 and Abs
        // never meets int.MinValue. The result has seven digits; for example, hash -12345678 gives
        // remainder -3345678 and serial 4345678.
        return 1000000 + Math.Abs(Guid.NewGuid().GetHashCode() % 9000000);
    }

    /// <summary>
    /// Makes the backup folder DigPilot_Backup_serial with export.xml (when withXml) and sub/data.bin,
    /// has user 1 take it for the company, and returns the folder.
    /// </summary>
    private static string TakeBackup(long companyID, int serialNumber, bool withXml)
    {
        // The GUID folder keeps backup folders with the same name apart.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), ConstantStrings.DigPilot_Backup_ + serialNumber);
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        if (withXml)
        {
            File.WriteAllBytes(Path.Combine(folder, "export.xml"), Xml);
        }
        File.WriteAllBytes(Path.Combine(folder, "sub", "data.bin"), Data);
        // Sorting gives a fixed order. Each relative path drops the folder plus one separator, so
        // folder/sub/data.bin becomes sub/data.bin.
        string[] fullPaths = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(p => p).ToArray();
        string[] relativePaths = fullPaths.Select(p => p.Substring(folder.Length + 1)).ToArray();
        BackupOperations.TakeBackup(companyID, 1, serialNumber, fullPaths, relativePaths,
            new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase), true);
        return folder;
    }

    [Fact]
    public void J24_BackupIsTakenListedReadAndExported()
    {
        long companyID = NewCompany("NULL");
        int serialNumber = NewSerialNumber();
        string folder = TakeBackup(companyID, serialNumber, true);

        BackupStruct backup = Assert.Single(BackupOperations.GetAllBackupsForCompany(companyID));
        Assert.Equal(serialNumber, backup.CoordinatorSerialNumber);
        Assert.Equal("admin", backup.UserNameUploader);
        Assert.True(backup.OfficialBackup);
        string[] machineNames, machineTypes, sensorNames, sensorTypes;
        CoordinateControlClass[] coordinateControls;
        XMLBackupImportClass.GetMachinesAndSensors(Assert.Single(BackupOperations.GetXMLFromBackUp(backup)),
            out machineNames, out machineTypes, out sensorNames, out sensorTypes, out coordinateControls);
        Assert.Equal(new[] { "Excavator" }, machineNames);

        string exportFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), ConstantStrings.DigPilot_Backup_ + serialNumber);
        ProgressWatcher progressWatcher = new ProgressWatcher();
        int percentage = 0;
        progressWatcher.ProgressChanged += (sender, e) => percentage = e.PercentageDoneCurrentSequence;
        // The export folder does not exist yet; ExportBackup is expected to create it with the
        // same relative layout and to report 100 percent last.
        BackupOperations.ExportBackup(exportFolder, backup.ID, progressWatcher);
        Assert.Equal(Xml, File.ReadAllBytes(Path.Combine(exportFolder, "export.xml")));
        Assert.Equal(Data, File.ReadAllBytes(Path.Combine(exportFolder, "sub", "data.bin")));
        Assert.Equal(2, Directory.GetFiles(exportFolder, "*", SearchOption.AllDirectories).Length);
        Assert.Equal(100, percentage);
    }

    [Fact]
    public void J25_ScanRegistersANewMachineOnceWithItsBackups()
    {
        int serialNumber = NewSerialNumber();
        TakeBackup(1, serialNumber, true);

        BackupOperations.ScanForNewMachines();
        // The second scan must not register the machine again, which the Single check below
        // enforces.
        BackupOperations.ScanForNewMachines();

        ListViewItem machine = Assert.Single(BackupOperations.GetAllMachines(), m => m.SubItems[0].Text == serialNumber.ToString());
        Assert.Equal("Tracked", machine.SubItems[1].Text);
        Assert.Equal(serialNumber, Assert.Single(BackupOperations.GetAllBackupsForMachine(machine.SubItems[0].Text)).CoordinatorSerialNumber);
    }

    [Fact]
    public void J40_KitIsStoredOnceHoweverOftenItIsInserted()
    {
        long companyID = NewCompany("NULL");
        KitStruct kit = new KitStruct { CoordinatorSerialNumber = NewSerialNumber(), CompanyID = companyID, Comments = "first" };

        BackupOperations.InsertDigPilotKitIfNeeded(kit);
        kit.Comments = "second";
        BackupOperations.InsertDigPilotKitIfNeeded(kit);

        KitStruct stored = Assert.Single(BackupOperations.GetAllKits(companyID));
        Assert.Equal(kit.CoordinatorSerialNumber, stored.CoordinatorSerialNumber);
        Assert.Equal("second", stored.Comments);
    }

    [Fact]
    public void CompanyWithoutRightsDoesNotSeeAnotherCompanysBackups()
    {
        long companyID = NewCompany("1");
        TakeBackup(companyID, NewSerialNumber(), true);
        long backupID = BackupOperations.GetAllBackupsForCompany(companyID)[0].ID;

        // Company 1 created this company and is expected to see its backup, while a company
        // created by no other sees nothing.
        Assert.Contains(BackupOperations.GetAllBackupsWhereCompanyHaveAccessRights(1), b => b.ID == backupID);
        Assert.Empty(BackupOperations.GetAllBackupsWhereCompanyHaveAccessRights(NewCompany("NULL")));
    }

    [Fact]
    public void BackupWithoutXmlGivesNoXmlAndItsMachineNoType()
    {
        int serialNumber = NewSerialNumber();
        TakeBackup(1, serialNumber, false);

        // Without export.xml the backup yields no XML, and the scanned machine gets an empty type.
        Assert.Empty(BackupOperations.GetXMLFromBackUp(BackupOperations.GetAllBackupsForMachine(serialNumber.ToString())[0]));
        BackupOperations.ScanForNewMachines();
        Assert.Equal(string.Empty, BackupOperations.GetAllMachines().Single(m => m.SubItems[0].Text == serialNumber.ToString()).SubItems[1].Text);
    }
}
