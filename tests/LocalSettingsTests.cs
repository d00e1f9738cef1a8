/*
 * Tests the local program-settings database. The constructor points the database path at a file in
 * a new temporary folder, so each test starts with no database file, and Dispose removes the
 * folder. Every test first calls MaintainDatabase to create the tables and default rows. It then
 * stores settings and reads them back, including checks that storing one kind of setting doesn't
 * hide another.
 */
using System;
using System.IO;
using DigPilot.LocalDatabaseOperations;
using Xunit;

/// <summary>
/// The local settings database (part 005) on the SQL Server Compact stand-in, each test on a new database in a temporary folder.
/// </summary>
public class LocalSettingsTests : IDisposable
{
    /// <summary>
    /// Unique per test, because xUnit makes a new instance of the class for each test.
    /// </summary>
    private readonly string folder;

    public LocalSettingsTests()
    {
        folder = Path.Combine(Path.GetTempPath(), "LocalSettingsTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The path is static state of the settings library, so every call in the test works on
        // this file.
        LocalDatabaseStrings.DigPilotProgramSettingsPath = Path.Combine(folder, "DigPilotProgramSettings.sdf");
    }

    public void Dispose()
    {
        // Deleted recursively, so the database file goes with the folder.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void MaintainDatabase_OnNoFile_CreatesTablesAndDefaultRows_AndRunAgainChangesNothing()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();

        string userName = "unchanged";
        string password = "unchanged";
        // Returns true and overwrites both ref values with the stored empty strings. The non-empty
        // starting text shows they really were written.
        Assert.True(ProgramSettingsOperations.ShowUserNameAndPassword(ref userName, ref password));
        Assert.Equal(string.Empty, userName);
        Assert.Equal(string.Empty, password);
        Assert.Equal(string.Empty, ProgramSettingsOperations.GetPathSoftwareUpdate());
        // On a new file the defaults are an empty update path and DateTime's default value.
        Assert.Equal(new DateTime(), ProgramSettingsOperations.ReadUTCTimeLastUpdate());

        // The file's bytes are compared before and after a second run, to show that maintaining an
        // up-to-date database writes nothing.
        byte[] before = File.ReadAllBytes(LocalDatabaseStrings.DigPilotProgramSettingsPath);
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
        Assert.Equal(before, File.ReadAllBytes(LocalDatabaseStrings.DigPilotProgramSettingsPath));
    }

    [Fact]
    public void StoreCurrentCulture_LatestCultureComesBack_AfterOtherSettings()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();

        // Two cultures are stored and then a time. The later culture must be the one read back, so
        // storing the time afterwards must not change which culture is found.
        ProgramSettingsOperations.StoreCurrentCulture("fr-FR");
        ProgramSettingsOperations.StoreCurrentCulture("da-DK");
        ProgramSettingsOperations.StoreUTCTimeLastUpdate(new DateTime(2025, 3, 4, 5, 6, 7, DateTimeKind.Utc));

        Assert.Equal("da-DK", ProgramSettingsOperations.GetNameCultureToUse());
    }

    [Fact]
    public void UpdateLoginSettings_WithSave_ShowsUserNameAndPassword()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
        // With saving on, the stored name and password come back through ShowUserNameAndPassword.
        ProgramSettingsOperations.UpdateLoginSettings(true, "anna", "secret");

        string userName = string.Empty;
        string password = string.Empty;
        Assert.True(ProgramSettingsOperations.ShowUserNameAndPassword(ref userName, ref password));
        Assert.Equal("anna", userName);
        Assert.Equal("secret", password);
    }

    [Fact]
    public void UpdateLoginSettings_WithoutSave_ShowsNothing()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
        ProgramSettingsOperations.UpdateLoginSettings(false, "anna", "secret");

        string userName = "typed";
        string password = "typed";
        // With saving off, the method returns false and leaves the caller's values as they were.
        Assert.False(ProgramSettingsOperations.ShowUserNameAndPassword(ref userName, ref password));
        Assert.Equal("typed", userName);
        Assert.Equal("typed", password);
    }

    [Fact]
    public void StoreUTCTimeLastUpdate_ComesBack_AfterACultureIsStored()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
        DateTime updateTime = new DateTime(2025, 3, 4, 5, 6, 7, DateTimeKind.Utc);

        // The reverse of the culture test: the time is stored first and must survive a culture
        // stored after it.
        ProgramSettingsOperations.StoreUTCTimeLastUpdate(updateTime);
        ProgramSettingsOperations.StoreCurrentCulture("da-DK");

        Assert.Equal(updateTime, ProgramSettingsOperations.ReadUTCTimeLastUpdate());
    }

    [Fact]
    public void InsertPathSoftwareUpdateFiles_StoresTheFileNameOnly()
    {
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();

        // Given a full path, only the file name is kept.
        ProgramSettingsOperations.InsertPathSoftwareUpdateFiles(Path.Combine(folder, "Update", "DigPilotOffice_2.1.msi"));

        Assert.Equal("DigPilotOffice_2.1.msi", ProgramSettingsOperations.GetPathSoftwareUpdate());
    }
}
