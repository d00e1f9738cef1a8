/*
 * Runs the cloud database's site operations end to end as xUnit facts, which share one database
 * fixture through the "CloudDatabase" collection. Each test instance creates its own temporary
 * folder and looks up the admin user in the constructor, and Dispose removes the folder
 * afterwards. Helpers create a uniquely named site, company or input file, and list the sites a
 * user can reach. Each fact then calls the operations in the order a user would (create, upload,
 * list, export, delete) and checks the stored state after each step. GUID-based names keep each
 * fact's rows apart from rows that other facts leave in the shared database.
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
/// Sites, plans, documentation files, site users and folder structures in the cloud database (jobs
/// J3–J7, J14).
/// </summary>
[Collection("CloudDatabase")]
public class CloudSitesTests : IDisposable
{
    private readonly CloudDatabaseFixture fixture;
    /// <summary>
    /// xUnit builds a new instance for every fact, so each fact gets its own GUID-named folder for
    /// input files and exports.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "sites-" + Guid.NewGuid().ToString("N"));
    private readonly UserClass admin;

    public CloudSitesTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
        Directory.CreateDirectory(folder);
        // The admin's CompanyID becomes the owner of most sites created here, and its ID is passed
        // as the uploader.
        admin = UserOperations.GetUserFromUsernameAndPassword("admin", "admin");
    }

    public void Dispose()
    {
        // The recursive delete removes both the "in" subfolder of input files and everything the
        // export operations wrote.
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A null folderStructure gives a site without a folder structure, whose FolderStructureID is
    /// TopLevelID; otherwise the site uses the given structure's ID. The facts compare against
    /// site.ID after this returns, so they rely on CreateNewSite filling in the ID on the passed
    /// object.
    /// </summary>
    private SiteClass NewSite(long companyID, FolderStructureClass folderStructure)
    {
        SiteClass site = new SiteClass();
        site.CompanyID = companyID;
        site.Name = "Site " + Guid.NewGuid().ToString("N");
        site.SiteStatus = SiteStatus.Active;
        site.NorthIsX = true;
        site.UseFolderStructure = folderStructure != null;
        site.FolderStructureID = folderStructure == null ? FolderStructureClass.TopLevelID : folderStructure.ID;
        SiteOperations.CreateNewSite(site);
        return site;
    }

    /// <summary>
    /// The company is read back by its unique GUID name to get its ID, and Single throws if zero or
    /// several companies match that name.
    /// </summary>
    private static long NewCompanyID()
    {
        CompanyClass company = new CompanyClass(0) { Name = "Company " + Guid.NewGuid().ToString("N"), Country = "NO", CompanyType = CompanyType.Customer };
        CompanyOperations.CreateNewCompany(company);
        return CompanyOperations.GetCompaniesFromName(company.Name).Single().ID;
    }

    private string NewFile(string name, string content)
    {
        // Each file gets its own GUID subfolder under "in", so two uploads with the same file name
        // (A.dxf with "old" and "new") can exist at once and still keep the name the upload sees.
        string path = Path.Combine(folder, "in", Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// Opens a fresh connection for each call and disposes it once the array has been read.
    /// </summary>
    private static SiteClass[] SitesOf(UserClass user)
    {
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            return SiteOperations.GetAllSitesWhereUserHaveAccessrights(user, connection);
        }
    }

    [Fact]
    public void J3_NewSiteIsListedForTheUserAndOpened()
    {
        SiteClass site = NewSite(admin.CompanyID, null);

        // Single both finds the new site among the admin's sites and fails if it is missing or
        // listed twice.
        SiteClass listed = SitesOf(admin).Single(s => s.ID == site.ID);
        Assert.Equal(site.Name, listed.Name);
        Assert.Equal("DigPilot Dealer", listed.CompanyName);
        // Starting at -1 means the check of 0 below only passes if the call really wrote the count
        // through the ref parameter.
        int numberOfBenchmarks = -1;
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            Assert.Equal(site.Name, SiteOperations.GetSiteWithNumberOfBenchmarks(site.ID, ref numberOfBenchmarks, connection).Name);
        }
        Assert.Equal(0, numberOfBenchmarks);
    }

    [Fact]
    public void J4_EditedPreferencesAreStored()
    {
        SiteClass site = NewSite(admin.CompanyID, null);
        site.Name += " edited";
        site.SiteStatus = SiteStatus.Finished;
        site.HowOftenToCheckBenchmarks = SiteClass.HowOftenToCheckBenchmarksEnum.Weekly;

        // A code list whose ID is IdWhenNotSet is passed, and the final check expects UseCodeList
        // to be false for the site.
        SiteOperations.UpdateSiteWithCode(site, new CodeListClass(CodeListClass.IdWhenNotSet));

        int numberOfBenchmarks = 0;
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            SiteClass stored = SiteOperations.GetSiteWithNumberOfBenchmarks(site.ID, ref numberOfBenchmarks, connection);
            Assert.Equal(site.Name, stored.Name);
            Assert.Equal(SiteStatus.Finished, stored.SiteStatus);
            Assert.Equal(SiteClass.HowOftenToCheckBenchmarksEnum.Weekly, stored.HowOftenToCheckBenchmarks);
            Assert.False(DocumentationOperations.UseCodeList(site.ID, connection));
        }
    }

    [Fact]
    public void J5_PlansAreUploadedOverwrittenAndExported()
    {
        SiteClass site = NewSite(admin.CompanyID, null);
        PlanClass first = new PlanClass { SiteID = site.ID, Name = "A", FileExtension = ".dxf" };
        PlanClass second = new PlanClass { SiteID = site.ID, Name = "B", FileExtension = ".pdf" };
        // The four arrays are parallel by index: plans, local file paths, and two flags per plan.
        // The last fact shows that when the fourth flag is false for an already stored plan, its
        // stored file is kept.
        SiteOperations.UpdateAndInsertPlans(new[] { first, second }, new[] { NewFile("A.dxf", "a1"), NewFile("B.pdf", "b1") },
            new[] { false, false }, new[] { true, true }, admin.ID);
        PlanClass storedA = SiteOperations.GetAllPlans(site.ID, false).Single(p => p.Name == "A");

        // Plan A is uploaded again from a .dwg file, and the listing below shows the new extension
        // replacing .dxf on the same plan.
        SiteOperations.UpdateAndInsertPlans(new[] { storedA }, new[] { NewFile("A.dwg", "a2") }, new[] { true }, new[] { true }, admin.ID);

        PlanClass[] plans = SiteOperations.GetAllPlans(site.ID, false);
        // GetStringArray joins name and extension, giving A.dwg then B.pdf in listing order.
        Assert.Equal(new[] { "A.dwg", "B.pdf" }, PlanClass.GetStringArray(plans));
        ProgressWatcher progressWatcher = new ProgressWatcher();
        int steps = 0;
        // Counts ProgressChanged events; two plans exported must raise exactly two.
        progressWatcher.ProgressChanged += (sender, e) => steps++;
        SiteOperations.ExportPlan(plans, folder, progressWatcher);
        Assert.Equal("a2", File.ReadAllText(Path.Combine(folder, "A.dwg")));
        Assert.Equal("b1", File.ReadAllText(Path.Combine(folder, "B.pdf")));
        Assert.Equal(2, steps);

        // plans[0] is A, by the order asserted above, so B is the only plan left.
        SiteOperations.DeletePlan(new[] { plans[0] });
        Assert.Equal("B", SiteOperations.GetAllPlans(site.ID, false).Single().Name);
    }

    [Fact]
    public void J6_DocumentIsAddedExportedAndDeleted()
    {
        SiteClass site = NewSite(admin.CompanyID, null);
        // The admin passed here shows up as the uploader's user name below.
        SiteOperations.CreateDocumentation(new[] { NewFile("Report.csv", "1;2;3") }, site, admin);

        DocumentationClass documentation = SiteOperations.GetAllDocumentations(site.ID).Single();
        Assert.Equal("admin", documentation.UserNameOfUploader);
        // The document is exported under its original file name, so Report.csv appears directly in
        // the folder.
        SiteOperations.ExportDocumentation(new[] { documentation }, folder, new ProgressWatcher());
        Assert.Equal("1;2;3", File.ReadAllText(Path.Combine(folder, "Report.csv")));

        SiteOperations.DeleteDocumentation(new[] { documentation });
        Assert.Empty(SiteOperations.GetAllDocumentations(site.ID));
    }

    [Fact]
    public void J7_UsersAreGivenAndDeniedASite()
    {
        // The user belongs to a new company, so before being assigned it cannot reach the admin
        // company's site.
        UserClass user = new UserClass { Username = "user" + Guid.NewGuid().ToString("N"), Password = "Secret1", CompanyID = NewCompanyID(), UserType = UserType.User };
        UserOperations.CreateNewUser(user);
        long userId = 0;
        // The new user's ID is read back by user name through the ref parameter and set on the
        // object, since later calls pass the user.
        UserOperations.IsUserNamePresent(user.Username, ref userId);
        user.ID = userId;
        SiteClass site = NewSite(admin.CompanyID, null);
        Assert.DoesNotContain(SitesOf(user), s => s.ID == site.ID);

        SiteOperations.SetUsersForSite(new[] { user }, site.ID);
        // Assigning the same user twice must still list the user only once, which the Single call
        // below checks.
        SiteOperations.SetUsersForSite(new[] { user }, site.ID);

        Assert.Equal(user.Username, SiteOperations.GetAllUsersOnSite(site.ID).Single().Username);
        Assert.Contains(SitesOf(user), s => s.ID == site.ID);
        SiteOperations.DeleteUsersFromSite(new[] { user }, site.ID);
        Assert.Empty(SiteOperations.GetAllUsersOnSite(site.ID));
    }

    [Fact]
    public void J14_FolderStructureIsSavedUsedExportedAndDeleted()
    {
        // The structure is built in memory with folder 2 ("Roads") as a child of folder 1
        // ("Drawings"), which sits at TopLevelID.
        FolderStructureClass structure = new FolderStructureClass(FolderStructureClass.TopLevelID) { Name = "Structure " + Guid.NewGuid().ToString("N"), UserIdChanged = admin.ID };
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 1, ParentID = FolderStructureClass.TopLevelID, Name = "Drawings" });
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 2, ParentID = 1, Name = "Roads" });
        SiteOperations.SaveNewFolderStruct(structure, admin.CompanyID);
        // Folder 3 is added through a separate call after the save, and the reload below must show
        // all three folders from both paths.
        SiteOperations.StoreNewFolder(structure, new FolderStructureClass.FolderStructure { ID = 3, ParentID = FolderStructureClass.TopLevelID, Name = "Empty" });
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            structure = SiteOperations.GetFolderStructureFromID(structure.ID, connection);
        }
        Assert.Equal(3, structure.Folders.Count);
        Assert.Contains(SiteOperations.GetAllFolderStructures(admin.CompanyID), f => f.ID == structure.ID && f.UserNameChanged == "admin");
        SiteClass site = NewSite(admin.CompanyID, structure);
        // The plan is placed in folder 2, so its export path runs through Drawings and then Roads.
        PlanClass plan = new PlanClass { SiteID = site.ID, Name = "Road", FileExtension = ".dxf", FolderSetupID = structure.ID, FolderID = 2 };
        SiteOperations.UpdateAndInsertPlans(new[] { plan }, new[] { NewFile("Road.dxf", "road") }, new[] { false }, new[] { true }, admin.ID);

        // The export writes site.Name/Drawings/Roads/Road.dxf and also creates the empty folder 3,
        // which holds no plans.
        SiteOperations.ExportWholeFolderStructure(structure, SiteOperations.GetAllPlans(site.ID, true), new ProgressWatcher(), folder, site);
        Assert.Equal("road", File.ReadAllText(Path.Combine(folder, site.Name, "Drawings", "Roads", "Road.dxf")));
        Assert.True(Directory.Exists(Path.Combine(folder, site.Name, "Empty")));

        // Folder 1 counts as used because its subfolder 2 holds the site's plan, while folder 3
        // holds nothing.
        Assert.Equal(new[] { site.Name }, SiteOperations.GetSiteNamesWhereFolderOrSubFoldersIsUsed(1, structure));
        Assert.Empty(SiteOperations.GetSiteNamesWhereFolderOrSubFoldersIsUsed(3, structure));
        // Deleting folders 1 and 2 leaves only "Empty", and it also removes the plan that sat in
        // folder 2.
        SiteOperations.DeleteFolderAndSubFolder(structure, new long[] { 1, 2 });
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            Assert.Equal("Empty", SiteOperations.GetFolderStructureFromID(structure.ID, connection).Folders.Single().Name);
        }
        Assert.Empty(SiteOperations.GetAllPlans(site.ID, true));
    }

    [Fact]
    public void ExportOfSelectedFoldersPutsPlansInTheirFolders()
    {
        FolderStructureClass structure = new FolderStructureClass(FolderStructureClass.TopLevelID) { Name = "Structure " + Guid.NewGuid().ToString("N"), UserIdChanged = admin.ID };
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 1, ParentID = FolderStructureClass.TopLevelID, Name = "Drawings" });
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 2, ParentID = 1, Name = "Roads" });
        SiteOperations.SaveNewFolderStruct(structure, admin.CompanyID);
        SiteClass site = NewSite(admin.CompanyID, structure);
        SiteOperations.UpdateAndInsertPlans(
            new[] { new PlanClass { SiteID = site.ID, Name = "Road", FileExtension = ".dxf", FolderSetupID = structure.ID, FolderID = 2 },
                    new PlanClass { SiteID = site.ID, Name = "Overview", FileExtension = ".pdf", FolderSetupID = structure.ID, FolderID = FolderStructureClass.TopLevelID } },
            new[] { NewFile("Road.dxf", "road"), NewFile("Overview.pdf", "overview") }, new[] { false, false }, new[] { true, true }, admin.ID);
        PlanClass[] plans = SiteOperations.GetAllPlans(site.ID, true);

        // Arguments: plans under Roads (Folders[1], ID 2) and its subfolders, loose plans exported
        // alone, and the selected folders. The checks below show that Roads goes at the top of the
        // target folder, not under Drawings, and that Overview.pdf goes in the root.
        SiteOperations.ExportFolderAndPlans(structure.GetAllPlansInFolderAndSubFolder(structure.Folders[1], plans), plans.Where(p => p.Name == "Overview").ToArray(),
            new[] { structure.Folders[1] }, structure, folder, new ProgressWatcher());

        Assert.Equal("road", File.ReadAllText(Path.Combine(folder, "Roads", "Road.dxf")));
        Assert.Equal("overview", File.ReadAllText(Path.Combine(folder, "Overview.pdf")));
    }

    [Fact]
    public void SiteNameIsReportedOnlyWithinItsCompany()
    {
        SiteClass site = NewSite(admin.CompanyID, null);

        Assert.True(SiteOperations.DoesSiteNameExist(site.Name, admin.CompanyID));
        // The same name counts as taken only within the owning company, so a fresh company sees it
        // as free.
        Assert.False(SiteOperations.DoesSiteNameExist(site.Name, NewCompanyID()));
    }

    [Fact]
    public void ExistingPlanWithoutOverwriteKeepsItsFile()
    {
        SiteClass site = NewSite(admin.CompanyID, null);
        SiteOperations.UpdateAndInsertPlans(new[] { new PlanClass { SiteID = site.ID, Name = "A", FileExtension = ".dxf" } }, new[] { NewFile("A.dxf", "old") },
            new[] { false }, new[] { true }, admin.ID);
        PlanClass stored = SiteOperations.GetAllPlans(site.ID, false).Single();

        // The first flag marks the plan as stored and the second flag is false, so the "new"
        // content is not written and the export still reads "old".
        SiteOperations.UpdateAndInsertPlans(new[] { stored }, new[] { NewFile("A.dxf", "new") }, new[] { true }, new[] { false }, admin.ID);

        SiteOperations.ExportPlan(SiteOperations.GetAllPlans(site.ID, false), folder, new ProgressWatcher());
        Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "A.dxf")));
    }
}
