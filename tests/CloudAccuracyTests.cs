/*
 * Drives the cloud database through SiteOperations and DocumentationOperations for benchmark
 * tests, accuracy report rules, accuracy classes and their link to position systems, benchmarks,
 * code lists and correction logs. Rows that only machines would report are written with raw SQL
 * through Insert, while objects the program itself creates go through the operation classes. Each
 * test builds its own site, accuracy class or code list with unique names under company 1. This
 * lets the tests share one database without depending on what other tests left behind.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotIOMethods.ProgressbarHelper;
using Xunit;

/// <summary>
/// Accuracy checks, report rules, navigation systems, accuracy classes, benchmarks, code lists and
/// correction logs in the cloud database (jobs J8–J13, J38). Rows that machines report are put in
/// with SQL.
/// </summary>
[Collection("CloudDatabase")]
public class CloudAccuracyTests
{
    /// <summary>
    /// Company 1 owns every site, accuracy class and code list these tests create.
    /// </summary>
    private const long DealerCompanyID = 1;
    private readonly CloudDatabaseFixture fixture;

    public CloudAccuracyTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
    }

    private static string UniqueName(string prefix)
    {
        // The GUID in format N adds 32 hex digits without hyphens, keeping names distinct in the
        // shared database, which the name-in-use checks depend on.
        return prefix + " " + Guid.NewGuid().ToString("N");
    }

    private long Insert(string sql, params object[] values)
    {
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand(sql, connection))
        {
            for (int i = 0; i < values.Length; i++)
            {
                // A null value is sent as DBNull.Value, because SqlClient treats a parameter whose
                // Value is null as not supplied; NewSite relies on this to store a site without a
                // code list.
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            connection.Open();
            return (long)command.ExecuteScalar();
        }
    }

    private SiteClass NewSite(object codeListID)
    {
        SiteClass site = new SiteClass();
        site.CompanyID = DealerCompanyID;
        // Status 0 and the database's own UTC time fill the remaining columns.
        site.ID = Insert("INSERT INTO Sites (CompanyID, Name, SiteStatus, TimeCreated, LastChanged, CodeListID) OUTPUT INSERTED.ID VALUES (@p0, @p1, 0, GETUTCDATE(), GETUTCDATE(), @p2)",
            DealerCompanyID, UniqueName("Site"), codeListID);
        return site;
    }

    private static BenchmarkAccuracyClass NewAccuracy()
    {
        // Approved limits are tighter than questionable ones: horizontal 0.02 against 0.05, and
        // vertical 0.03 against 0.06.
        BenchmarkAccuracyClass accuracy = new BenchmarkAccuracyClass(UniqueName("Accuracy"));
        accuracy.CompanyID = DealerCompanyID;
        accuracy.ApprovedHorisontal = 0.02;
        accuracy.ApprovedVertical = 0.03;
        accuracy.QuestionableHorisontal = 0.05;
        accuracy.QuestionableVertical = 0.06;
        DocumentationOperations.InsertBenchMarkAccuracy(accuracy);
        return accuracy;
    }

    private static CodeListClass NewCodeList(params string[] codes)
    {
        CodeListClass codeList = new CodeListClass(CodeListClass.IdWhenNotSet);
        codeList.Name = UniqueName("Codes");
        codeList.Add(codes.Select(code => new CodeListClass.SingleCodeList { Category = "Pipes", Description = "Pipe " + code, Code = code, TypeOfDocumentation = CodeListClass.TypeOfDocumentation.Line }).ToArray());
        DocumentationOperations.InsertOrUpdateCodeList(DealerCompanyID, codeList, true);
        return codeList;
    }

    [Fact]
    public void BenchmarkTestsOfASiteAreListedWithBenchmarkAndAccuracy()
    {
        SiteClass site = NewSite(null);
        BenchmarkAccuracyClass accuracy = NewAccuracy();
        BenchmarkClass benchmark = new BenchmarkClass { SiteID = site.ID, Name = "BM1", Northing = 1, Easting = 2, Height = 3, Official = true, CreatedByUserID = 1 };
        DocumentationOperations.InsertBenchMark(benchmark);
        // The row sets the result to Questionable directly. With a horizontal offset of 0.04,
        // between the approved 0.02 and questionable 0.05 limits, that matches the accuracy class.
        Insert("INSERT INTO BenchmarkTests (SiteID, BenchmarkID, BenchmarkAccuracyID, AccuracyResult, LastUnitID, UserID, MachineControlMachineName, OffsetHorisontalInMeters, OffsetVerticalInMeters, TimeTaken) " +
            "OUTPUT INSERTED.ID VALUES (@p0, @p1, @p2, @p3, 4711, 1, N'Excavator', 0.04, 0.01, GETUTCDATE())",
            site.ID, benchmark.ID, accuracy.ID, (int)BenchmarkTestClass.AccuracyResultEnum.Questionable);

        // Single requires the site to have exactly this one test, and the returned test must carry
        // its benchmark and accuracy class, matched by name.
        BenchmarkTestClass test = SiteOperations.GetAllBenchMarkTest(site).Single();

        Assert.Equal(BenchmarkTestClass.AccuracyResultEnum.Questionable, test.AccuracyResult);
        Assert.Equal(4711, test.LastUnitID);
        Assert.Equal(1, test.UserID);
        Assert.Equal("BM1", test.Benchmark.Name);
        Assert.Equal(accuracy.Name, test.BenchMarkAccuracy.Name);
        Assert.Equal(0.04, test.OffsetHorisontalInMeters);
    }

    [Fact]
    public void ReportRulesAreSavedAndReadBack()
    {
        SiteClass site = NewSite(null);
        // A new site is expected to list a rule for user admin already, with sending disabled,
        // before any rule is saved.
        AccuracyReportRules admin = SiteOperations.GetAccuracyReportRules(site.ID).Single(rule => rule.UserName == "admin");
        Assert.Equal(AccuracyReportRules.WhenToSendReportEnum.Disabled, admin.WhenToSendReport);

        admin.WhenToSendReport = AccuracyReportRules.WhenToSendReportEnum.Daily;
        admin.SendByDigPilotOffice = true;
        admin.WarnIfFailed = true;
        // SendByEmail is left untouched, so reading it back as false checks that saving keeps each
        // flag separately.
        SiteOperations.SaveAccuracyReportRules(site.ID, new[] { admin });

        AccuracyReportRules stored = SiteOperations.GetAccuracyReportRules(site.ID).Single(rule => rule.UserName == "admin");
        Assert.Equal(AccuracyReportRules.WhenToSendReportEnum.Daily, stored.WhenToSendReport);
        Assert.True(stored.SendByDigPilotOffice);
        Assert.False(stored.SendByEmail);
        Assert.True(stored.WarnIfFailed);
    }

    [Fact]
    public void AccuracyClassIsStoredUpdatedAndLinkedToANavigationSystem()
    {
        SiteClass site = NewSite(null);
        BenchmarkAccuracyClass accuracy = NewAccuracy();
        accuracy.ApprovedHorisontal = 0.01;
        DocumentationOperations.UpdateBenchMarkAccuracy(accuracy);
        // The updated approved horizontal limit must be what the company's list returns for this
        // ID.
        Assert.Equal(0.01, DocumentationOperations.GetBenchmarkAccuracies(DealerCompanyID).Single(a => a.ID == accuracy.ID).ApprovedHorisontal);

        // The position system is inserted without any accuracy class column set.
        long positionSystemID = Insert("INSERT INTO PositionSystems (SiteID, CurrentDeviceOnUnitName, TypeOfPositionSystem, LastUnitID, LastUserID) OUTPUT INSERTED.ID VALUES (@p0, N'Rover', 0, 4711, 1)", site.ID);
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // Without a link, the position system is expected to get the accuracy class named by
            // the string passed in.
            Assert.Equal("Standard", SiteOperations.GetAllPositionSystemsOnSite(site, "Standard", connection).Single().BenchmarkAccuracy.Name);

            DocumentationOperations.InsertLinkMeasuringDeviceBenchmarkAccuracy("Rover", site.ID, accuracy.ID, positionSystemID);

            PositionSystemClass positionSystem = SiteOperations.GetAllPositionSystemsOnSite(site, "Standard", connection).Single();
            Assert.Equal(accuracy.ID, positionSystem.BenchmarkAccuracy.ID);
            // Last user ID 1 is expected to come back as the name admin.
            Assert.Equal("admin", positionSystem.LastUserName);
        }
    }

    [Fact]
    public void BenchmarkIsStoredAndUpdated()
    {
        SiteClass site = NewSite(null);
        BenchmarkClass benchmark = new BenchmarkClass { SiteID = site.ID, Name = "BM1", Northing = 100.5, Easting = 200.25, Height = 30, Official = true, CreatedByUserID = 1 };
        DocumentationOperations.InsertBenchMark(benchmark);

        benchmark.Name = "BM2";
        benchmark.Height = 31.5;
        // Only the name and height change, so reading back the unchanged northing and official
        // flag shows that updating keeps the other fields.
        DocumentationOperations.UpdateBenchMark(benchmark, 1);

        BenchmarkClass stored = DocumentationOperations.GetAllBenchmarks(site.ID).Single();
        Assert.Equal("BM2", stored.Name);
        Assert.Equal(100.5, stored.Northing);
        Assert.Equal(31.5, stored.Height);
        Assert.True(stored.Official);
    }

    [Fact]
    public void CodeListWithCodesIsReadBackByIDAndUsedByASite()
    {
        CodeListClass codeList = NewCodeList("P1", "P2");
        SiteClass site = NewSite(codeList.ID);

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // The site was created with the list's ID, so it is expected to use a code list and to
            // report that same ID.
            Assert.True(DocumentationOperations.UseCodeList(site.ID, connection));
            long codeListID = DocumentationOperations.GetCodeListID(site.ID, connection);
            CodeListClass stored = DocumentationOperations.GetCodeListFromID(codeListID, connection);
            Assert.Equal(codeList.Name, stored.Name);
            Assert.Equal(new[] { "P1", "P2" }, stored.CodeLists.Select(code => code.Code));
            Assert.Equal(CodeListClass.TypeOfDocumentation.Line, stored.CodeLists[0].TypeOfDocumentation);
        }
        // The company's list must include this code list with both of its codes loaded.
        Assert.Contains(DocumentationOperations.GetAllCodeLists(DealerCompanyID), list => list.ID == codeList.ID && list.CodeLists.Count == 2);
    }

    [Fact]
    public void UpdatedCodeListKeepsOnlyTheNewCodes()
    {
        CodeListClass codeList = NewCodeList("P1", "P2");
        // The list is emptied and refilled, then stored again with false, on a list that already
        // has its ID from the first store; only C1 may remain afterward.
        codeList.ClearCodeList();
        codeList.Add(new[] { new CodeListClass.SingleCodeList { Category = "Cables", Description = "Cable", Code = "C1" } });
        DocumentationOperations.InsertOrUpdateCodeList(DealerCompanyID, codeList, false);

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            Assert.Equal("C1", DocumentationOperations.GetCodeListFromID(codeList.ID, connection).CodeLists.Single().Code);
        }
    }

    [Fact]
    public void CodeListNameInUseInTheCompanyIsReported()
    {
        CodeListClass codeList = NewCodeList("P1");

        Assert.True(DocumentationOperations.DoesNameExist(DealerCompanyID, codeList.Name));
        // A fresh unique name must not be reported as taken.
        Assert.False(DocumentationOperations.DoesNameExist(DealerCompanyID, UniqueName("Codes")));
    }

    [Fact]
    public void SiteWithoutCodeListDoesNotUseOne()
    {
        SiteClass site = NewSite(null);

        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        {
            // A NULL code list ID on the site is expected to mean that no code list is used.
            Assert.False(DocumentationOperations.UseCodeList(site.ID, connection));
        }
    }

    [Fact]
    public void CorrectionLogIsListedFoundAndExportedWithItsData()
    {
        // A random serial from 100000 up to int.MaxValue - 1 lets Single pick out this log among
        // others in the shared database.
        int serial = new Random().Next(100000, int.MaxValue);
        byte[] data = System.Text.Encoding.UTF8.GetBytes("RTCM corrections lost at 10:42");
        Insert("INSERT INTO CorrectionLogs (CompanyID, CoordinatorSerial, TimeTaken, FileName, PhysicalFile) OUTPUT INSERTED.ID VALUES (@p0, @p1, GETUTCDATE(), N'coordinator.log', @p2)",
            DealerCompanyID, serial, data);

        CorrectionLogClass listed = SiteOperations.GetAllCorrectionLogsWhereCompanyHaveAccessRights(DealerCompanyID).Single(log => log.CoordinatorSerial == serial);
        Assert.Equal("DigPilot Dealer", listed.CompanyName);
        CorrectionLogClass found = SiteOperations.GetCorrectionLogs(serial).Single();
        // The log's bytes are fetched with a progress watcher and must match the inserted data
        // exactly.
        Assert.Equal(data, SiteOperations.GetCorrectionLog(found, new ProgressWatcher()));

        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            SiteOperations.ExportCorrectionLog(folder, listed, new ProgressWatcher());
            // Export is expected to write the data under the log's stored file name in the given
            // folder.
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "coordinator.log")));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
