/*
 * Drives whole screens against the shared cloud database. Each test makes its records through the
 * operations library or direct SQL, opens a form as its caller would and presses its buttons by
 * reflection. It then checks what the screen shows or what was stored. Modal dialogs and message
 * boxes are answered by Windows Forms timers, which tick inside the modal loop; WhenShown,
 * AnswerDialogs and AnswerMessageBoxes must be set up before the press that opens the dialog, and
 * called or disposed after it. The constructor loads the seeded administrator and makes a
 * temporary folder; Dispose disposes every open form and removes the folder, so no form lingers
 * into the next test.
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
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using Xunit;

/// <summary>
/// The screens of the program that callers open (jobs J5, J8, J11, J12–J14, J15, J21, J23–J25, J38, J40):
/// each is opened from its caller's button with records made in the test. Forms run on the test
/// thread under the display.
/// </summary>
[Collection("CloudDatabase")]
public class ScreensTests : IDisposable
{
    /// <summary>
    /// Gives the connection string for the direct SQL, and for restoring the library's string after
    /// a test points it somewhere else.
    /// </summary>
    private readonly CloudDatabaseFixture fixture;
    /// <summary>
    /// Loaded in the constructor; most sites, users and backups made here belong to its company.
    /// </summary>
    private readonly UserClass admin;
    /// <summary>
    /// A temporary folder unique to each test; NewFile puts every file in its own GUID subfolder
    /// beneath it.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Normal state, 1024 by 768 at the origin, passed to every form so its layout doesn't depend
    /// on the screen.
    /// </summary>
    private readonly FormSizeAndLocationInformation position = new FormSizeAndLocationInformation { WindowState = FormWindowState.Normal, Size = new Size(1024, 768), Location = new Point(0, 0) };

    public ScreensTests(CloudDatabaseFixture fixture)
    {
        this.fixture = fixture;
        admin = UserOperations.GetUserFromUsernameAndPassword("admin", "admin");
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        // ToArray takes a copy, because disposing a form removes it from OpenForms during the
        // loop.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
            form.Dispose();
        }
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Looks up the field on the object's runtime type, public or not; a private field declared on
    /// a base class isn't found this way.
    /// </summary>
    private static T Field<T>(object form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
    }

    private static void Press(object form, string buttonField)
    {
        // Invoking Control.OnClick raises Click as a real press would, without a mouse or a
        // message loop.
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<ButtonDP>(form, buttonField), new object[] { EventArgs.Empty });
    }

    private static T Opened<T>() where T : Form
    {
        // Exactly one live form of the type must be open; disposed forms that are still listed are
        // skipped.
        return Application.OpenForms.OfType<T>().Single(form => !form.IsDisposed);
    }

    private static void Select(ListViewDP list, Func<ListViewItem, bool> row)
    {
        // Single fails if no row matches, or more than one does.
        list.Items.Cast<ListViewItem>().Single(row).Selected = true;
    }

    /// <summary>
    /// Runs the action on the dialog of type T once the modal loop shows it; an exception closes
    /// the dialog and is thrown after ShowDialog has returned.
    /// </summary>
    private static Action WhenShown<T>(Action<T> action) where T : Form
    {
        Exception error = null;
        // Polls every 50 ms for a visible form of type T and does nothing until one appears.
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
            if (dialog == null)
            {
                return;
            }
            // Stopped before the action runs, so a tick during the action, which may open dialogs
            // that pump messages, can't run it again.
            timer.Stop();
            try
            {
                action(dialog);
            }
            catch (Exception exception)
            {
                error = exception;
                // Abort ends the dialog's modal loop, so the press that opened it can return.
                dialog.DialogResult = DialogResult.Abort;
            }
        };
        timer.Start();
        return () =>
        {
            // Callers call this even on success, so the timer is always disposed.
            timer.Dispose();
            if (error != null)
            {
                // The original exception is kept as the inner one.
                throw new InvalidOperationException("The dialog failed.", error);
            }
        };
    }

    /// <summary>
    /// Answers each file or folder dialog of the given type (under Mono the dialog form of the
    /// CommonDialog) with OK after setting the dialog's field to the value, until the timer is
    /// disposed.
    /// </summary>
    private static IDisposable AnswerDialogs(Type dialogType, string field, object value)
    {
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            // Each visible dialog form of this nested type belongs to a common dialog whose object
            // is held in its owner field.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(form => form.Visible && form.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm").ToArray())
            {
                object owner = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(dialog);
                // dialogType has to be the type that declares the private field, for example
                // FileDialog for fileNames, because GetField doesn't search base classes for
                // private fields.
                dialogType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
                if (owner is FileDialog)
                {
                    // Mono's file dialog answers Cancel when its form is closed from outside.
                    typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, true);
                }
                // Setting OK closes the dialog form and ends its modal loop.
                dialog.DialogResult = DialogResult.OK;
            }
        };
        timer.Start();
        // Returned as IDisposable, so a using block stops the answering once the press has
        // returned.
        return timer;
    }

    /// <summary>
    /// Presses the given button of each message box that is shown, until the timer is disposed;
    /// the texts of the boxes go into shown when it is given.
    /// </summary>
    private static IDisposable AnswerMessageBoxes(string button, List<string> shown = null)
    {
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            // Only boxes that still have no result are handled, so a box already answered but not
            // yet closed isn't pressed or recorded a second time.
            foreach (MessageBoxDP messageBox in Application.OpenForms.OfType<MessageBoxDP>().Where(form => form.Visible && form.DialogResult == DialogResult.None).ToArray())
            {
                if (shown != null)
                {
                    // The label text is taken before the press, while it still holds the message
                    // the box showed.
                    shown.Add(Field<LabelDP>(messageBox, "labelMessageBoxDP").Text);
                }
                Press(messageBox, button);
            }
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// Presses the export button with a file chosen as the folder, which can't be written to, and
    /// checks that a message box names it and that the wait box ends by itself. Every message box
    /// is answered with the given button.
    /// </summary>
    private void AssertAnExportIntoAFileShowsItsError(Form form, string exportButton, string answer = "buttonOKMessageBoxDP")
    {
        // A file path given as the target folder makes the export fail when it writes into it.
        string file = NewFile("file", "not a folder");
        List<string> shown = new List<string>();
        bool waitBoxStuck = false;
        using (AnswerMessageBoxes(answer, shown))
        using (Timer limit = new Timer { Interval = 10000 })
        using (AnswerDialogs(typeof(FolderBrowserDialog), "selectedPath", file))
        {
            // After ten seconds, any wait box still open is aborted and the stuck state recorded,
            // so a wait box that never ends fails the test instead of hanging it.
            limit.Tick += (sender, e) =>
            {
                waitBoxStuck = true;
                Application.OpenForms.OfType<SQLWaitMessageBoxDP>().ToList().ForEach(wait => wait.DialogResult = DialogResult.Abort);
            };
            limit.Start();
            // The using blocks dispose all three timers once the press returns, after every dialog
            // it opened has closed.
            Press(form, exportButton);
        }
        Assert.False(waitBoxStuck);
        // Some message shown must contain the file path, so the error names the place that failed.
        Assert.Contains(shown, text => text.Contains(file));
    }

    /// <summary>
    /// A connection string to a port where no database answers, as when the network is down.
    /// </summary>
    private const string UnreachableDatabase = "Data Source=127.0.0.1,1;Initial Catalog=DigPilotOffice;User ID=digpilot;Password=digpilot;Connect Timeout=2";

    /// <summary>
    /// Reads the user back by name and password, which gives the stored record with its ID.
    /// </summary>
    private UserClass NewUser(long companyID)
    {
        UserClass user = new UserClass { Username = "user" + Guid.NewGuid().ToString("N"), Password = "Secret1", FirstName = "First", FamilyName = "Family", CompanyID = companyID, UserType = UserType.User, AccessRightsInOwnCompany = new AccessRightsClass() };
        UserOperations.CreateNewUser(user);
        return UserOperations.GetUserFromUsernameAndPassword(user.Username, "Secret1");
    }

    private long Scalar(string sql, params object[] values)
    {
        using (SqlConnection connection = new SqlConnection(fixture.ConnectionString))
        using (SqlCommand command = new SqlCommand(sql, connection))
        {
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            connection.Open();
            return (long)command.ExecuteScalar();
        }
    }

    /// <summary>
    /// An active site in the administrator's company at the top level of the folder structure. The
    /// tests use site.ID afterwards, which CreateNewSite is relied on to set.
    /// </summary>
    private SiteClass NewSite()
    {
        SiteClass site = new SiteClass();
        site.CompanyID = admin.CompanyID;
        site.Name = "Site " + Guid.NewGuid().ToString("N");
        site.SiteStatus = SiteStatus.Active;
        site.NorthIsX = true;
        site.FolderStructureID = FolderStructureClass.TopLevelID;
        SiteOperations.CreateNewSite(site);
        return site;
    }

    /// <summary>
    /// Each file gets its own GUID folder, so files with the same name, such as two copies of
    /// Guide.pdf, can exist side by side and keep their names.
    /// </summary>
    private string NewFile(string relativePath, string content)
    {
        string path = Path.Combine(folder, Guid.NewGuid().ToString("N"), relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void J11_BenchmarksOfTheSiteAreListedFromSiteFormAndAddOpensBenchmarkForm()
    {
        SiteClass site = NewSite();
        DocumentationOperations.InsertBenchMark(new BenchmarkClass { SiteID = site.ID, Name = "BM1", Northing = 1, Easting = 2, Height = 3, Official = true, CreatedByUserID = admin.ID });
        DocumentationOperations.InsertBenchMark(new BenchmarkClass { SiteID = site.ID, Name = "BM2", Northing = 4, Easting = 5, Height = 6, Official = true, CreatedByUserID = admin.ID });
        // The form is built with the administrator's rights on the site and made visible without a
        // message loop; later forms are found through OpenForms.
        SiteForm siteForm = new SiteForm(admin, null, position, site, AccessOperations.GetAccessRightsOfUserOnParticularSite(admin, site));
        siteForm.Visible = true;

        Press(siteForm, "mBenchmarksButton");

        BenchmarksForm benchmarksForm = Opened<BenchmarksForm>();
        ListViewDP list = Field<ListViewDP>(benchmarksForm, "_itemListView");
        // Sorted, because the order of the list isn't what is checked.
        Assert.Equal(new[] { "BM1", "BM2" }, list.Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(name => name));
        Press(benchmarksForm, "_addButton");
        // Add must open a benchmark form for the same site.
        Assert.Equal(site.ID, Opened<BenchmarkForm>().SiteClass.ID);
    }

    [Fact]
    public void J24_BackupFilterNarrowsTheCompanyBackupsToThePickedSerial()
    {
        // A fresh company, so its backup list holds only the three taken below.
        CompanyClass company = new CompanyClass(0) { Name = "Company " + Guid.NewGuid().ToString("N"), Country = "NO", CompanyType = CompanyType.Customer };
        CompanyOperations.CreateNewCompany(company);
        company = CompanyOperations.GetCompaniesFromName(company.Name).Single();
        int picked = new Random().Next(1000000, 9999999);
        // Two backups carry the picked serial and one the next serial, so the filter should offer
        // two distinct serials and leave two rows after the choice.
        foreach (int serialNumber in new[] { picked, picked + 1, picked })
        {
            string file = NewFile(Path.Combine("sub", "data.bin"), "data");
            BackupOperations.TakeBackup(company.ID, admin.ID, serialNumber, new[] { file }, new[] { Path.Combine("sub", "data.bin") },
                new SqlConnection(fixture.ConnectionString), true);
        }
        CompanyBackupsForm backupsForm = new CompanyBackupsForm(admin, null, position, company);
        backupsForm.Visible = true;
        ListViewDP list = Field<ListViewDP>(backupsForm, "Backuplistview");
        Assert.Equal(3, list.Items.Count);

        // Set up before Search, which shows the filter modally. Selecting the picked serial and
        // pressing OK must narrow the list to that serial's two backups.
        Action done = WhenShown<BackupFilterForm>(filter =>
        {
            ListViewDP serials = Field<ListViewDP>(filter, "listViewDPSerialNumbers");
            Assert.Equal(2, serials.Items.Count);
            serials.Items.Cast<ListViewItem>().Single(item => item.Text == picked.ToString()).Selected = true;
            Press(filter, "buttonDPOk");
        });
        Press(backupsForm, "SearchButton");
        done();

        Assert.Equal(2, list.Items.Count);
        Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.Equal(picked.ToString(), item.Text));
    }

    [Fact]
    public void J8_MessageFromTheBenchmarkTestIsStoredForItsUnit()
    {
        SiteClass site = NewSite();
        BenchmarkClass benchmark = new BenchmarkClass { SiteID = site.ID, Name = "BM1", Official = true, CreatedByUserID = admin.ID };
        DocumentationOperations.InsertBenchMark(benchmark);
        // A random unit, written as the test's last unit, so the recipient of the message can be
        // checked against it.
        long unitID = new Random().Next(100000, 999999);
        // The test result is inserted by SQL as approved; the form lists it, and its first row is
        // selected before Message is pressed.
        Scalar("INSERT INTO BenchmarkTests (SiteID, BenchmarkID, AccuracyResult, LastUnitID, UserID, MachineControlMachineName, OffsetHorisontalInMeters, OffsetVerticalInMeters, TimeTaken) " +
            "OUTPUT INSERTED.ID VALUES (@p0, @p1, @p2, @p3, @p4, N'Excavator', 0.01, 0.01, GETUTCDATE())",
            site.ID, benchmark.ID, (int)BenchmarkTestClass.AccuracyResultEnum.Approved, unitID, admin.ID);
        BenchmarkTestsForm testsForm = new BenchmarkTestsForm(admin, null, position, site, AccessOperations.GetAccessRightsOfUserOnParticularSite(admin, site));
        testsForm.Visible = true;
        Field<ListViewDP>(testsForm, "ls").Items[0].Selected = true;
        string subject = "Check " + Guid.NewGuid().ToString("N");

        Action done = WhenShown<MessageForm>(messageForm =>
        {
            messageForm.textBoxDPSubject.Text = subject;
            messageForm.textBoxDPBody.Text = "Please check the rover.";
            Press(messageForm, "buttonDPSend");
        });
        Press(testsForm, "buttonMessage");
        done();

        // The subject is unique, so the join finds the one message this test sent and the unit it
        // went to.
        Assert.Equal(unitID, Scalar("SELECT MessageUnitRecipients.UnitID FROM MessageUnitRecipients JOIN Messages ON Messages.ID = MessageUnitRecipients.MessageID " +
            "WHERE Messages.Subject = @p0 AND Messages.UserIDUploadeder = @p1", subject, admin.ID));
    }

    /// <summary>
    /// Uploads D.txt and D.csv in one go, answers Yes when D.csv is taken to exist, and returns the
    /// extension of the site's plan D then.
    /// </summary>
    private string UploadOneNameTwice(Form plansForm, string addButton, SiteClass site)
    {
        // Registered before the press, because the overwrite question appears during the upload.
        Action answered = WhenShown<MessageBoxDP>(messageBox => Press(messageBox, "buttonYesMessageBoxDP"));
        // The two files share the name D, so the second is taken as already existing; answering
        // Yes leaves one plan D with the second file's extension.
        using (AnswerDialogs(typeof(FileDialog), "fileNames", new[] { NewFile("D.txt", "d"), NewFile("D.csv", "d2") }))
        {
            Press(plansForm, addButton);
        }
        answered();
        // Single fails if both files had made a plan D.
        return SiteOperations.GetAllPlans(site.ID, true).Single(plan => plan.Name == "D").FileExtension;
    }

    [Fact]
    public void J5_PlansUploadedWithNoForAllKeepTheExistingOnesAndAPlanCommentIsSaved()
    {
        SiteClass site = NewSite();
        PlanClass[] plans = { new PlanClass { SiteID = site.ID, Name = "A", FileExtension = ".dxf" }, new PlanClass { SiteID = site.ID, Name = "B", FileExtension = ".dxf" } };
        // Plans A and B are stored as dxf files before the form opens.
        SiteOperations.UpdateAndInsertPlans(plans, new[] { NewFile("A.dxf", "a"), NewFile("B.dxf", "b") }, new[] { false, false }, new[] { true, true }, admin.ID);
        PlansWithoutFoldersForm plansForm = new PlansWithoutFoldersForm(admin, null, position, site, AccessOperations.GetAccessRightsOfUserOnParticularSite(admin, site));
        plansForm.Visible = true;

        // Ticking the for-all box and pressing No answers every overwrite question with No, so A
        // and B keep their dxf files and only C is added.
        Action answered = WhenShown<MessageBoxDP>(messageBox =>
        {
            Field<CheckBoxDP>(messageBox, "checkBoxDP").Checked = true;
            Press(messageBox, "buttonNoMessageBoxDP");
        });
        using (AnswerDialogs(typeof(FileDialog), "fileNames", new[] { NewFile("A.pdf", "a2"), NewFile("B.pdf", "b2"), NewFile("C.pdf", "c") }))
        {
            Press(plansForm, "buttonAdd");
        }
        answered();
        // Checked in list order: A.dxf, B.dxf, C.pdf.
        Assert.Equal(new[] { "A.dxf", "B.dxf", "C.pdf" }, SiteOperations.GetAllPlans(site.ID, false).Select(plan => plan.Name + plan.FileExtension));

        // The first row is selected, so the comment form opens for that plan, and the first stored
        // plan must then carry the comment.
        Field<ListViewDP>(plansForm, "ls").Items[0].Selected = true;
        Action done = WhenShown<PlanCommentForm>(commentForm =>
        {
            Field<TextBoxDP>(commentForm, "textBoxComment").Text = "Use revision B";
            Press(commentForm, "buttonDPSave");
        });
        Press(plansForm, "buttonComment");
        done();

        Assert.Equal("Use revision B", SiteOperations.GetAllPlans(site.ID, false).First().Comment);

        // With rows but none selected, Comment does nothing.
        Field<ListViewDP>(plansForm, "ls").SelectedItems.Clear();
        Press(plansForm, "buttonComment");

        // A name repeated within one upload, answered Yes, replaces the plan its first file makes.
        Assert.Equal(".csv", UploadOneNameTwice(plansForm, "buttonAdd", site));

        Field<ListViewDP>(plansForm, "ls").Items[0].Selected = true;
        // A row is selected, so the export has a plan to write.
        AssertAnExportIntoAFileShowsItsError(plansForm, "buttonExport");
    }

    [Fact]
    public void J5_PlansOfAFolderAreDeletedOnlyWithSiteAdministrationAndANameRepeatedInOneUploadReplacesItsFirstFile()
    {
        // A structure with one folder, ID 1, under the top level; the plans form is opened on that
        // folder.
        FolderStructureClass structure = new FolderStructureClass(FolderStructureClass.TopLevelID) { Name = "Structure " + Guid.NewGuid().ToString("N"), UserIdChanged = admin.ID };
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 1, ParentID = FolderStructureClass.TopLevelID, Name = "Drawings" });
        SiteOperations.SaveNewFolderStruct(structure, admin.CompanyID);
        SiteClass site = NewSite();
        PlansForm plansForm = new PlansForm(admin, null, position, site, new AccessRightsClass { SiteAdministration = true }, structure, 1);
        plansForm.Visible = true;

        // The same repeated-name upload as in the form without folders, through that form's own
        // upload button.
        Assert.Equal(".csv", UploadOneNameTwice(plansForm, "_uploadButtons", site));
        Field<ListViewDP>(plansForm, "_itemListView").Items[0].Selected = true;
        // Every message box during this export is answered No.
        AssertAnExportIntoAFileShowsItsError(plansForm, "_exportButton", "buttonNoMessageBoxDP");

        // For each case a fresh form is opened with a row selected. The delete button is enabled
        // with site administration and disabled without it.
        foreach (bool siteAdministration in new[] { true, false })
        {
            PlansForm form = new PlansForm(admin, null, position, site, new AccessRightsClass { SiteAdministration = siteAdministration }, structure, 1);
            form.Visible = true;
            Field<ListViewDP>(form, "_itemListView").Items[0].Selected = true;
            Assert.Equal(siteAdministration, Field<ButtonDP>(form, "_deleteButton").Enabled);
        }
    }

    [Fact]
    public void J13_EditedCodeIsShownInItsRowOfTheCodeList()
    {
        // An unsaved code list with one code, G1.
        CodeListClass codeList = new CodeListClass(CodeListClass.IdWhenNotSet) { Name = "Codes " + Guid.NewGuid().ToString("N") };
        codeList.Add(new[] { new CodeListClass.SingleCodeList { Category = "Roads", Description = "Gravel", Code = "G1" } });
        CodeListEntryForm entryForm = new CodeListEntryForm(admin, null, position, new DocumentationSetupsForm(admin, null, position), codeList, admin.CompanyID, false);
        entryForm.Visible = true;
        ListView list = entryForm.listViewDPCodeList;
        list.Items[0].Selected = true;

        Action done = WhenShown<EditCodeForm>(editForm =>
        {
            Field<TextBoxDP>(editForm, "textBoxDPCode").Text = "G2";
            Press(editForm, "buttonDPSave");
        });
        // OnDoubleClick is invoked, so the list's double-click handler opens the edit form as a
        // real double-click would; the code is changed to G2 there and saved.
        typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
        done();

        // The code sits in the row's third cell.
        Assert.Equal("G2", list.Items[0].SubItems[2].Text);
    }

    [Theory]
    [InlineData("buttonDPAccuracies", typeof(BenchmarkAccuraciesForm))]
    [InlineData("buttonDPFolderSetups", typeof(FolderSetupsForm))]
    [InlineData("buttonDPDocumentationSetups", typeof(DocumentationSetupsForm))]
    public void J12_PreferencesOfTheCloudMenuOpenTheMenuOfTheCompanySetups(string button, Type setupsForm)
    {
        // Each row presses one button of the preferences menu opened from the cloud menu, and
        // expects exactly one live form of the given setups type.
        CloudMenuForm cloudMenuForm = new CloudMenuForm(admin, null, position);
        cloudMenuForm.Visible = true;

        Press(cloudMenuForm, "ButtonPreferences");
        Press(Opened<PreferencesMenuForm>(), button);

        Assert.Single(Application.OpenForms.Cast<Form>(), form => form.GetType() == setupsForm && !form.IsDisposed);
    }

    [Fact]
    public void J40_KitsAreListedFromTheCloudMenuAndDetailsOpensTheKit()
    {
        int serialNumber = new Random().Next(1000000, 9999999);
        // A kit with a random serial and the comment "Rental". Its row is found by the serial in
        // the second cell, and Details must open the kit showing that comment.
        BackupOperations.InsertDigPilotKitIfNeeded(new KitStruct { CoordinatorSerialNumber = serialNumber, CompanyID = admin.CompanyID, Comments = "Rental" });
        CloudMenuForm cloudMenuForm = new CloudMenuForm(admin, null, position);
        cloudMenuForm.Visible = true;

        Press(cloudMenuForm, "ButtonKits");
        KitsForm kitsForm = Opened<KitsForm>();
        Select(Field<ListViewDP>(kitsForm, "listViewDPKits"), item => item.SubItems[1].Text == serialNumber.ToString());
        Press(kitsForm, "buttonDPDetails");

        Assert.Equal("Rental", Field<TextBoxDP>(Opened<KitEditForm>(), "commentsTextBox").Text);
    }

    [Fact]
    public void J38_ErrorLogsAreListedFromTheAdministratorMenuAndDetailsOpensTheLog()
    {
        string message = "Error " + Guid.NewGuid().ToString("N");
        // An error log inserted by SQL with a unique message. Its row is found by the message in
        // the third cell, and Details must show that message.
        Scalar("INSERT INTO ErrorLogs (CoordinatorSerial, Version, Message, StackTrace, TimeUploaded) OUTPUT INSERTED.ID VALUES (1234567, N'2.1', @p0, N'at Rover.Read()', GETUTCDATE())", message);
        SoftwareMenuForm softwareMenuForm = new SoftwareMenuForm(admin, null, position);
        softwareMenuForm.Visible = true;

        Press(softwareMenuForm, "buttonError");
        ErrorForm errorForm = Opened<ErrorForm>();
        Select(Field<ListViewDP>(errorForm, "listViewDPErrorLogs"), item => item.SubItems[2].Text == message);
        Press(errorForm, "buttonDPDetails");

        Assert.Equal(message, Field<LabelDPText>(Opened<ErrorLogForm>(), "labelMessage").Text);
    }

    [Fact]
    public void J40_HardwareSetupsAreListedFromTheInventoryMenuAndDetailsOpensTheSetup()
    {
        string name = "Setup " + Guid.NewGuid().ToString("N");
        // A setup named under the current UI culture, with one part number for the administrator's
        // company; the list finds its row by that name.
        HardwareSetupClass setup = new HardwareSetupClass();
        setup.CompanyOwner = new CompanyClass(admin.CompanyID);
        setup.CreatedByUserID = admin.ID;
        setup.NameCulture.Add(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, name);
        setup.PartNumbers.Add(admin.CompanyID, "P-1");
        HardwareOperations.InsertOrUpdateHardwareSetup(setup);
        InventoryMenuForm inventoryMenuForm = new InventoryMenuForm(admin, null, position);
        inventoryMenuForm.Visible = true;

        Press(inventoryMenuForm, "mHårdvaruButton");
        HardwareSetupListForm listForm = Opened<HardwareSetupListForm>();
        Select(Field<ListViewDP>(listForm, "listViewDPHardwareSetups"), item => item.Text == name);
        Press(listForm, "buttonDPDetails");

        // A click on the value of the name takes the typing into its edit box.
        HardwareSetupEditForm editForm = Opened<HardwareSetupEditForm>();
        ListViewDP productList = Field<ListViewDP>(editForm, "lvProductInformation");
        // The product row tagged NameInCulture; the click point is two pixels inside its value
        // cell.
        Rectangle cell = productList.Items.Cast<ListViewItem>().First(item => item.Tag.ToString() == "NameInCulture").SubItems[1].Bounds;
        // The private handler is called directly, with the list as sender and a left click inside
        // the cell, so the edit box must have the focus afterwards.
        editForm.GetType().GetMethod("lvProductInformation_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(MouseEventArgs) }, null)
            .Invoke(editForm, new object[] { productList, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0) });
        Assert.True(Field<TextBoxDP>(editForm, "TextBoxDP").Focused);
    }

    [Fact]
    public void J15_DetailsOfTheMessagesListShowTheBodyOfTheMessage()
    {
        string subject = "Hello " + Guid.NewGuid().ToString("N");
        // A message to the administrator. Its row is found by the unique subject in the second
        // cell, and Details must show its subject and body.
        MessageOperations.StoreNewMessageToUsers(new MessageClass { MessageType = TypeOfMessage.Grade, Subject = subject, Body = "See the new plan.", UserIDUploader = admin.ID }, new[] { admin });
        MessagesForm messagesForm = new MessagesForm(admin, null, position);
        messagesForm.Visible = true;

        Select(Field<ListViewDP>(messagesForm, "listViewDPDigPilotAntennaMessages"), item => item.SubItems[1].Text == subject);
        Press(messagesForm, "buttonDPDetails");

        MessageDetailsForm detailsForm = Opened<MessageDetailsForm>();
        Assert.Equal(subject, Field<LabelDPText>(detailsForm, "labelDPSubject").Text);
        Assert.Equal("See the new plan.", Field<LabelDPText>(detailsForm, "labelDPBody").Text);
    }

    [Fact]
    public void CompaniesOfTheAdministratorSoftwareMenuAreListedAndDetailsOpensTheCompanyMenu()
    {
        // Created by the administrator's company, so it is in the company list. Details must open
        // a company menu whose title ends with the name.
        CompanyClass company = new CompanyClass(0) { Name = "Company " + Guid.NewGuid().ToString("N"), Country = "NO", CompanyType = CompanyType.Customer, CreatedByCompanyID = admin.CompanyID };
        CompanyOperations.CreateNewCompany(company);
        SoftwareUpdateMenuForm mainMenuForm = new SoftwareUpdateMenuForm(admin, null, position);
        mainMenuForm.Visible = true;

        Press(mainMenuForm, "CompanyButton");
        CompanyForm companyForm = Opened<CompanyForm>();
        Select(Field<ListViewDP>(companyForm, "listViewDPCompanies"), item => item.SubItems[1].Text == company.Name);
        Press(companyForm, "buttonDPDetails");

        Assert.EndsWith(company.Name, Opened<CompanyMenuForm>().Text);
    }

    /// <summary>
    /// Fills in the new user's form, saves it and returns the user name.
    /// </summary>
    private static string SaveNewUser(UserEditForm editForm)
    {
        string username = "user" + Guid.NewGuid().ToString("N");
        // Fills the five fields with a unique user name and matching passwords.
        Field<TextBoxDP>(editForm, "_userNameTxt").Text = username;
        Field<TextBoxDP>(editForm, "_passwordTxt").Text = "Secret1";
        Field<TextBoxDP>(editForm, "_repeatPasswordTxt").Text = "Secret1";
        Field<TextBoxDP>(editForm, "_firstNameTxt").Text = "First";
        Field<TextBoxDP>(editForm, "_familyNameTxt").Text = "Family";
        Press(editForm, "_saveButton");
        // A save that fails leaves the form open, which this check catches.
        Assert.True(editForm.IsDisposed);
        return username;
    }

    [Fact]
    public void J21_J23_ANewUserIsStoredInTheCompanyOfTheListItWasAddedFromAndSaveAndBackReturnToThatList()
    {
        UserManagementForm usersForm = new UserManagementForm(admin, null, position);
        usersForm.Visible = true;
        // First from the user management list: the new user must be stored and shown in the list
        // that is open after the save.
        Press(usersForm, "addUserButton");
        string username = SaveNewUser(Opened<UserEditForm>());
        Assert.True(UserOperations.IsUserNamePresent(username));
        Assert.Contains(Field<ListViewDP>(Opened<UserManagementForm>(), "usersListView").Items.Cast<ListViewItem>(), item => ((UserClass)item.Tag).Username == username);

        CompanyClass company = new CompanyClass(0) { Name = "Company " + Guid.NewGuid().ToString("N"), Country = "SE", CompanyType = CompanyType.Customer, CreatedByCompanyID = admin.CompanyID };
        CompanyOperations.CreateNewCompany(company);
        company = CompanyOperations.GetCompaniesFromName(company.Name).Single();
        // Then from a company's user list: the user must be stored in that company, and the list
        // open afterwards must be for the same company.
        CompanyUsersForm companyUsersForm = new CompanyUsersForm(admin, null, position, company);
        companyUsersForm.Visible = true;
        Press(companyUsersForm, "ButtonDPAdd");
        username = SaveNewUser(Opened<UserEditForm>());
        Assert.Equal(company.ID, UserOperations.GetUserFromUsernameAndPassword(username, "Secret1").CompanyID);
        Assert.Equal(company.ID, Field<CompanyClass>(Opened<CompanyUsersForm>(), "SelectedCompany").ID);

        // Back without saving must also return to that company's list.
        Press(Opened<CompanyUsersForm>(), "ButtonDPAdd");
        Press(Opened<UserEditForm>(), "_backButton");
        Assert.Equal(company.ID, Field<CompanyClass>(Opened<CompanyUsersForm>(), "SelectedCompany").ID);
    }

    [Fact]
    public void J25_BackupOpenedFromAMachinesBackupListShowsItsMachinesSensorsAndChecksAndBackReturnsToThatList()
    {
        int serialNumber = new Random().Next(1000000, 9999999);
        // Two bucket definitions, a machine copy and a coordinate control with its residual. The
        // view must list them as Excavator, Loader, an empty row, Other, an empty row, Excavator.
        string xml = "<Backup><BucketDefinition><BucketDefinitionName>Excavator</BucketDefinitionName><BucketDefinitionType>Tracked</BucketDefinitionType></BucketDefinition>" +
            "<BucketDefinition><BucketDefinitionName>Loader</BucketDefinitionName><BucketDefinitionType>Wheeled</BucketDefinitionType></BucketDefinition>" +
            "<MachineCopyData><BucketDefinitionName>Other</BucketDefinitionName><BucketDefinitionType>Tilt</BucketDefinitionType><MachineTypeCopy>Sensor</MachineTypeCopy></MachineCopyData>" +
            "<CoordinateControlClass><MachineName>Excavator</MachineName><Time>" + DateTime.UtcNow.ToFileTimeUtc() + "</Time><Username>anna</Username><ID>42</ID>" +
            "<MeasuredResidual><XDifference>0.01</XDifference><YDifference>-0.02</YDifference><ZDifference>0.5</ZDifference></MeasuredResidual></CoordinateControlClass></Backup>";
        BackupOperations.TakeBackup(admin.CompanyID, admin.ID, serialNumber, new[] { NewFile("export.xml", xml) }, new[] { "export.xml" },
            new SqlConnection(fixture.ConnectionString), true);
        BackupMachinesForm machinesForm = new BackupMachinesForm(admin, null, position);
        machinesForm.Visible = true;
        Select(Field<ListViewDP>(machinesForm, "ListViewBackups"), item => item.Text == serialNumber.ToString());
        Press(machinesForm, "ButtonDetails");
        BackupListForm backupListForm = Opened<BackupListForm>();
        Field<ListViewDP>(backupListForm, "_listViewDP").Items[0].Selected = true;
        // The export error is checked first, with the first backup selected.
        AssertAnExportIntoAFileShowsItsError(backupListForm, "_buttonDPExport");
        Press(backupListForm, "_buttonDPDetails");

        ViewDataBackupForm viewForm = Opened<ViewDataBackupForm>();
        ListViewDP view = Field<ListViewDP>(viewForm, "listViewDPBackupCode");
        Assert.Equal(new[] { "Excavator", "Loader", "", "Other", "", "Excavator" }, view.Items.Cast<ListViewItem>().Select(item => item.Text));
        // The sixth row is the coordinate control; Details on it must show a row with the user
        // name anna.
        view.Items[5].Selected = true;
        Press(viewForm, "buttonDPDetails");
        Assert.Contains(view.Items.Cast<ListViewItem>(), item => item.SubItems[1].Text == "anna");

        Press(viewForm, "buttonDPBack");
        // Back must return to the backup list of the same machine serial.
        Assert.Equal(serialNumber.ToString(), Field<string>(Opened<BackupListForm>(), "_MachineSerialNumber"));
    }

    [Fact]
    public void J24_ExportOfACompanyBackupWritesItsFilesIntoTheBackupFolderOfTheChosenFolder()
    {
        int serialNumber = new Random().Next(1000000, 9999999);
        // One file, data.bin, backed up under a random serial in the administrator's company.
        BackupOperations.TakeBackup(admin.CompanyID, admin.ID, serialNumber, new[] { NewFile("data.bin", "data") }, new[] { "data.bin" },
            new SqlConnection(fixture.ConnectionString), true);
        CompanyBackupsForm backupsForm = new CompanyBackupsForm(admin, null, position, CompanyOperations.GetCompanyFromID(admin.CompanyID));
        backupsForm.Visible = true;
        Select(Field<ListViewDP>(backupsForm, "Backuplistview"), item => item.Text == serialNumber.ToString());

        using (AnswerDialogs(typeof(FolderBrowserDialog), "selectedPath", folder))
        {
            Press(backupsForm, "ExportButton");
        }

        // The export writes into a folder named from a fixed prefix and the serial, inside the
        // chosen folder.
        Assert.Equal("data", File.ReadAllText(Path.Combine(folder, "DigPilot_Backup_" + serialNumber, "data.bin")));

        // A folder that can't be written to shows its error, here and in the backups of the
        // user's own scope, and the wait box ends by itself.
        AssertAnExportIntoAFileShowsItsError(backupsForm, "ExportButton");
        BackupsForm ownBackupsForm = new BackupsForm(admin, null, position);
        ownBackupsForm.Visible = true;
        Select(Field<ListViewDP>(ownBackupsForm, "listViewBackUps"), item => item.Text == serialNumber.ToString());
        AssertAnExportIntoAFileShowsItsError(ownBackupsForm, "_ButtonExport");
    }

    [Fact]
    public void J11_AnEditedBenchmarkKeepsItsDecimalsUnderACommaCultureAndCantTakeTheNameOfAnother()
    {
        SiteClass site = NewSite();
        // BM1 has an Easting of 1234.5, which under de-DE is shown with a comma and must be read
        // back as the same number.
        DocumentationOperations.InsertBenchMark(new BenchmarkClass { SiteID = site.ID, Name = "BM1", Northing = 1, Easting = 1234.5, Height = 3, Official = true, CreatedByUserID = admin.ID });
        DocumentationOperations.InsertBenchMark(new BenchmarkClass { SiteID = site.ID, Name = "BM2", Northing = 4, Easting = 5, Height = 6, Official = true, CreatedByUserID = admin.ID });
        BenchmarkClass[] benchmarks = DocumentationOperations.GetAllBenchmarks(site.ID);
        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // The current culture is changed for the form and restored in finally.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            BenchmarkForm editForm = new BenchmarkForm(admin, null, position, site, new AccessRightsClass(), benchmarks.Single(b => b.Name == "BM1"), benchmarks);
            editForm.Visible = true;

            // Renaming to BM2, the other benchmark's name, must be refused and keep the form open;
            // saving as BM1 then closes it.
            Field<TextBoxDP>(editForm, "nameTextBox").Text = "BM2";
            Press(editForm, "saveButton");
            Assert.False(editForm.IsDisposed);

            Field<TextBoxDP>(editForm, "nameTextBox").Text = "BM1";
            Press(editForm, "saveButton");
            Assert.True(editForm.IsDisposed);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
        Assert.Equal(new[] { "BM1", "BM2" }, DocumentationOperations.GetAllBenchmarks(site.ID).Select(b => b.Name).OrderBy(name => name));
        // Both names are unchanged in the database, and the Easting keeps its decimals.
        Assert.Equal(1234.5, DocumentationOperations.GetAllBenchmarks(site.ID).Single(b => b.Name == "BM1").Easting);
    }

    [Fact]
    public void J22_ACompanySavedFromItsDetailsFormIsNotStoredAsDeleted()
    {
        // Only the name is filled in; the stored company must not be flagged as deleted.
        string name = "Company " + Guid.NewGuid().ToString("N");
        CompanyDetailForm detailForm = new CompanyDetailForm(admin, null, position);
        detailForm.Visible = true;
        Field<TextBoxDP>(detailForm, "NameControl").Text = name;

        Press(detailForm, "SaveButton");

        Assert.False(CompanyOperations.GetCompaniesFromName(name).Single().Deleted);
    }

    [Fact]
    public void J26_ACompanyPickedAmongSeveralOfTheNameGetsTheRightsAndNextWithoutAGivingCompanyAsksForOne()
    {
        string name = "Twin " + Guid.NewGuid().ToString("N");
        // The two companies share a name, one in NO and one in SE, so the entry form has to ask
        // which one is meant.
        foreach (string country in new[] { "NO", "SE" })
        {
            CompanyOperations.CreateNewCompany(new CompanyClass(0) { Name = name, Country = country, CompanyType = CompanyType.Customer, CreatedByCompanyID = admin.CompanyID });
        }
        CompanyClass swedish = CompanyOperations.GetCompaniesFromName(name).Single(company => company.Country == "SE");
        SetAccessRightsForm.AccessParameters parameters = new SetAccessRightsForm.AccessParameters { AccessUserOrCompany = SetAccessRightsForm.AccessParameters.AccessTargetType.Company, AccessRights = new AccessRightsClass() };
        AccessEntryKeyboardForm entryForm = new AccessEntryKeyboardForm(admin, null, position, parameters);
        entryForm.Visible = true;
        entryForm.KeyBoardText = name;

        // Registered before Next, which shows the choice modally; the SE company is picked by the
        // ID in the row's tag, and other message boxes are answered OK.
        Action picked = WhenShown<SelectFromListInCurrentWindowForm>(selectForm =>
        {
            Select(selectForm.listViewDP, item => ((CompanyClass)item.Tag).ID == swedish.ID);
            Press(selectForm, "buttonDPUseButton");
        });
        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            Press(entryForm, "buttonDPNextButton");
        }
        picked();

        // The rights form opened next holds exactly the picked company in its parameters.
        Assert.Equal(swedish.ID, Field<SetAccessRightsForm.AccessParameters>(Opened<SetAccessRightsForm>(), "_accessUserAndCompanyRegistry").Companies.Single().ID);

        // A second form gets the receiving companies but no giving company; Next must show a
        // message and the form must stay open.
        parameters.SetCompanies(new[] { swedish });
        AccessCompanyForm companyForm = new AccessCompanyForm(admin, null, position, parameters);
        companyForm.Visible = true;
        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            Press(companyForm, "buttonDPNextButton");
        }
        Assert.False(companyForm.IsDisposed);
    }

    [Fact]
    public void J38_DetailsOfTheCorrectionLogListWithNothingSelectedDoesNothingAndAnExportThatFailsIsShown()
    {
        // A serial from 100000 up. The log is found by that serial through the row's tag, after
        // Details with nothing selected has left the list open.
        int serial = new Random().Next(100000, int.MaxValue);
        Scalar("INSERT INTO CorrectionLogs (CompanyID, CoordinatorSerial, TimeTaken, FileName, PhysicalFile) OUTPUT INSERTED.ID VALUES (@p0, @p1, GETUTCDATE(), N'coordinator.log', @p2)",
            admin.CompanyID, serial, new byte[] { 1 });
        CorrectionLogListForm listForm = new CorrectionLogListForm(admin, null, position);
        listForm.Visible = true;

        Press(listForm, "buttonDPDetails");
        Assert.False(listForm.IsDisposed);

        Select(Field<ListViewDP>(listForm, "listViewDP"), item => ((CorrectionLogClass)item.Tag).CoordinatorSerial == serial);
        AssertAnExportIntoAFileShowsItsError(listForm, "buttonDPExport");
    }

    [Fact]
    public void J28_AManualSavedWithoutALanguageAsksForOneAndAnExportThatFailsIsShown()
    {
        string fileName = Guid.NewGuid().ToString("N");
        // A Swedish quick guide is stored, so the list has a row for the export check.
        ManualOperations.StoreManual(new ManualClass { FileName = fileName, FileType = ".pdf", CultureName = "sv-SE", ManualType = ManualClass.TypeOfManual.QuickGuide, UserIDOfUploader = admin.ID }, NewFile("Guide.pdf", "guide"));
        ManualsForm manualsForm = new ManualsForm(admin, null, position);
        manualsForm.Visible = true;
        Select(Field<ListViewDP>(manualsForm, "listViewDPManuals"), item => ((ManualClass)item.Tag).FileName == fileName);
        AssertAnExportIntoAFileShowsItsError(manualsForm, "buttonDPExport");

        System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
        // With the invariant UI culture the new manual has no language. Saving must show a message
        // and keep the form open; the culture is restored in finally.
        System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            NewManualForm manualForm = new NewManualForm(admin, null, position, NewFile("Guide.pdf", "guide"));
            manualForm.Visible = true;
            using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
            {
                Press(manualForm, "buttonSave");
            }
            Assert.False(manualForm.IsDisposed);
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void J16_AUserWithoutSitesGetsTheSiteMessageFormWithSendOff()
    {
        CompanyClass company = new CompanyClass(0) { Name = "Company " + Guid.NewGuid().ToString("N"), Country = "NO", CompanyType = CompanyType.Customer, CreatedByCompanyID = admin.CompanyID };
        CompanyOperations.CreateNewCompany(company);
        // A new company with one user and no sites.
        UserClass user = NewUser(CompanyOperations.GetCompaniesFromName(company.Name).Single().ID);

        SendMessageToSiteForm messageForm = new SendMessageToSiteForm(user, null, position);

        // The form is built but never shown; the send button must already be disabled.
        Assert.False(Field<ButtonDP>(messageForm, "buttonDPSend").Enabled);
    }

    [Fact]
    public void J33_TheOfficeDownloadExportsTheOfficeInstallationFileAndDownloadsThatFailAreShown()
    {
        // A user guide and an office installer. The office download must export only the
        // installer, so the chosen folder holds setup.msi alone.
        Scalar("INSERT INTO InstallationFiles (FileType, FileName, FileData, TimeUploaded) OUTPUT INSERTED.ID VALUES (@p0, N'guide.pdf', @p1, GETUTCDATE())", (int)InstallationFileType.UserGuide, new byte[] { 1 });
        Scalar("INSERT INTO InstallationFiles (FileType, FileName, FileData, TimeUploaded) OUTPUT INSERTED.ID VALUES (@p0, N'setup.msi', @p1, GETUTCDATE())", (int)InstallationFileType.DigPilotOffice, new byte[] { 2 });
        SoftwareUpdateExportForm exportForm = new SoftwareUpdateExportForm(admin, null, position);
        exportForm.Visible = true;

        using (AnswerDialogs(typeof(FolderBrowserDialog), "selectedPath", folder))
        {
            Press(exportForm, "buttonDPExport");
        }

        Assert.Equal(new[] { "setup.msi" }, Directory.GetFiles(folder).Select(Path.GetFileName));

        AssertAnExportIntoAFileShowsItsError(exportForm, "buttonDPExport");
        // A demonstration version is added, so that form has a file to export.
        Scalar("INSERT INTO InstallationFiles (FileType, FileName, FileData, TimeUploaded) OUTPUT INSERTED.ID VALUES (@p0, N'demo.msi', @p1, GETUTCDATE())", (int)InstallationFileType.DemonstrationVersion, new byte[] { 3 });
        DemonstrationVersionExportForm demonstrationForm = new DemonstrationVersionExportForm(admin, null, position);
        demonstrationForm.Visible = true;
        AssertAnExportIntoAFileShowsItsError(demonstrationForm, "buttonDPExport");
    }

    [Fact]
    public void J21_SelectedUsersAreAllDeletedAndAUserCantBeRenamedToTheNameOfAnother()
    {
        UserClass[] users = { NewUser(admin.CompanyID), NewUser(admin.CompanyID), NewUser(admin.CompanyID) };
        // The third user is edited to take the first user's name. The save must be refused,
        // keeping the form open and the third user's name stored.
        UserEditForm editForm = new UserEditForm(admin, null, position, UserEditForm.ReturnSource.UserManagementForm, users[2], new CompanyClass(admin.CompanyID));
        editForm.Visible = true;
        Field<TextBoxDP>(editForm, "_userNameTxt").Text = users[0].Username;
        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            Press(editForm, "_saveButton");
        }
        Assert.False(editForm.IsDisposed);
        Assert.True(UserOperations.IsUserNamePresent(users[2].Username));

        UserManagementForm usersForm = new UserManagementForm(admin, null, position);
        usersForm.Visible = true;
        // Selects exactly the rows of the first two users and deletes them, answering Yes to the
        // confirmation.
        foreach (ListViewItem item in Field<ListViewDP>(usersForm, "usersListView").Items)
        {
            item.Selected = users.Take(2).Any(user => user.ID == ((UserClass)item.Tag).ID);
        }
        using (AnswerMessageBoxes("buttonYesMessageBoxDP"))
        {
            Press(usersForm, "deleteUserButton");
        }

        Assert.False(UserOperations.IsUserNamePresent(users[0].Username));
        Assert.False(UserOperations.IsUserNamePresent(users[1].Username));
    }

    [Fact]
    public void J21_UserFormsStayOpenWhenTheDatabaseCantBeReached()
    {
        // This form opens while the database is reachable. The string is then pointed at a closed
        // port, so both building a second form and saving in the first fail.
        UserEditForm editForm = new UserEditForm(admin, null, position, UserEditForm.ReturnSource.UserManagementForm, new CompanyClass(admin.CompanyID));
        editForm.Visible = true;
        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase = UnreachableDatabase;
            try
            {
                new UserEditForm(admin, null, position, UserEditForm.ReturnSource.UserManagementForm, new CompanyClass(admin.CompanyID)).Dispose();
                Field<TextBoxDP>(editForm, "_userNameTxt").Text = "user" + Guid.NewGuid().ToString("N");
                Field<TextBoxDP>(editForm, "_passwordTxt").Text = "Secret1";
                Field<TextBoxDP>(editForm, "_repeatPasswordTxt").Text = "Secret1";
                Field<TextBoxDP>(editForm, "_firstNameTxt").Text = "First";
                Field<TextBoxDP>(editForm, "_familyNameTxt").Text = "Family";
                Press(editForm, "_saveButton");
            }
            finally
            {
                // Restored in finally, because the string is static and every later test uses it.
                RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase = fixture.ConnectionString;
            }
        }
        Assert.False(editForm.IsDisposed);
        // After the failed save the form must be open and enabled again.
        Assert.True(editForm.Enabled);
    }

    [Fact]
    public void J12_ARenamedAccuracyClassStoredAsNewKeepsTheOldOne()
    {
        string name = "Accuracy " + Guid.NewGuid().ToString("N");
        // A stored accuracy class is opened and given a new name; saving must store it as a new
        // class, so both names exist.
        BenchmarkAccuracyClass accuracy = new BenchmarkAccuracyClass(name) { CompanyID = admin.CompanyID, ApprovedHorisontal = 0.02, ApprovedVertical = 0.03, QuestionableHorisontal = 0.05, QuestionableVertical = 0.06 };
        DocumentationOperations.InsertBenchMarkAccuracy(accuracy);
        EnterBenchmarkAccuracyForm accuracyForm = new EnterBenchmarkAccuracyForm(admin, null, position, accuracy, EnterBenchmarkAccuracyForm.CallerForm.AddFromBenchmarkAccuracyForm);
        accuracyForm.Visible = true;
        Field<TextBoxDP>(accuracyForm, "textBoxDPName").Text = name + " 2";

        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            Press(accuracyForm, "buttonDPSave");
        }

        // Both names begin with the unique name, so the filter picks out exactly these two.
        Assert.Equal(new[] { name, name + " 2" }, DocumentationOperations.GetBenchmarkAccuracies(admin.CompanyID).Select(a => a.Name).Where(n => n.StartsWith(name)).OrderBy(n => n));
    }

    [Fact]
    public void J13_ACodeListCantBeRenamedToTheNameOfAnotherAndAFileThatCantBeReadIsAFailedImport()
    {
        // Two code lists are stored, with codes G0 and G1.
        CodeListClass[] codeLists = new CodeListClass[2];
        for (int i = 0; i < codeLists.Length; i++)
        {
            codeLists[i] = new CodeListClass(CodeListClass.IdWhenNotSet) { Name = "Codes " + Guid.NewGuid().ToString("N") };
            codeLists[i].Add(new[] { new CodeListClass.SingleCodeList { Category = "Roads", Description = "Gravel", Code = "G" + i } });
            DocumentationOperations.InsertOrUpdateCodeList(admin.CompanyID, codeLists[i], true);
        }
        CodeListEntryForm entryForm = new CodeListEntryForm(admin, null, position, new DocumentationSetupsForm(admin, null, position), codeLists[0], admin.CompanyID, false);
        entryForm.Visible = true;

        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            // Importing a file that doesn't exist must count as a failed import, leaving the code
            // G0 in place.
            using (AnswerDialogs(typeof(FileDialog), "fileNames", new[] { Path.Combine(folder, "missing.csv") }))
            {
                Press(entryForm, "buttonDPImport");
            }
            Assert.Equal("G0", entryForm.listViewDPCodeList.Items[0].SubItems[2].Text);

            // Renaming the first list to the second's name must be refused, so the form stays open
            // and the name stays unique.
            entryForm.textBoxDPName.Text = codeLists[1].Name;
            Press(entryForm, "buttonDPSave");
        }

        Assert.False(entryForm.IsDisposed);
        Assert.Single(DocumentationOperations.GetAllCodeLists(admin.CompanyID), list => list.Name == codeLists[1].Name);
    }

    [Fact]
    public void J6_ADocumentThatCantBeReadLeavesTheDocumentsScreenUsableAndAnExportThatFailsIsShown()
    {
        SiteClass site = NewSite();
        // One documentation file is stored, so the list has a row for the export check after the
        // failed import.
        SiteOperations.CreateDocumentation(new[] { NewFile("report.pdf", "report") }, site, admin);
        DocumentationsForm documentationsForm = new DocumentationsForm(admin, null, position, site, AccessOperations.GetAccessRightsOfUserOnParticularSite(admin, site));
        documentationsForm.Visible = true;

        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        using (AnswerDialogs(typeof(FileDialog), "fileNames", new[] { Path.Combine(folder, "missing.pdf") }))
        {
            // Importing a missing file; the screen must be enabled afterwards.
            Press(documentationsForm, "_importButton");
        }

        Assert.True(documentationsForm.Enabled);

        Field<ListViewDP>(documentationsForm, "_itemListView").Items[0].Selected = true;
        AssertAnExportIntoAFileShowsItsError(documentationsForm, "_exportButton");
    }

    [Fact]
    public void J4_J9_J36_ScreensKeepTheirDataWhenTheDatabaseCantBeReached()
    {
        // Three screens act while the string points at a closed port. Messages are answered OK,
        // and the string is restored in finally.
        SiteClass site = NewSite();
        SitePreferencesForm preferencesForm = new SitePreferencesForm(admin, null, position);
        preferencesForm.Visible = true;
        Field<TextBoxDP>(preferencesForm, "tbName").Text = "Site " + Guid.NewGuid().ToString("N");
        SoftwareUpdateForm updateForm = new SoftwareUpdateForm(admin, null, position);
        updateForm.Visible = true;
        SendReportToUsersForm reportForm;
        using (AnswerMessageBoxes("buttonOKMessageBoxDP"))
        {
            RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase = UnreachableDatabase;
            try
            {
                Press(preferencesForm, "btnSave");
                Press(updateForm, "btnSaveNewArticles");
                reportForm = new SendReportToUsersForm(admin, null, position, site, new AccessRightsClass());
            }
            finally
            {
                RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase = fixture.ConnectionString;
            }
        }

        Assert.False(preferencesForm.IsDisposed);
        Assert.True(preferencesForm.Enabled);
        // Built without the database, the report form must have its save button disabled.
        Assert.False(Field<ButtonDP>(reportForm, "buttonDPSave").Enabled);
    }

    [Fact]
    public void J10_TheAccuracyMenuOfANavigationSystemOpensAtTheClickedCell()
    {
        SiteClass site = NewSite();
        // One position system for the site; its fifth cell is where the accuracy menu opens.
        Scalar("INSERT INTO PositionSystems (SiteID, CurrentDeviceOnUnitName, TypeOfPositionSystem, LastUnitID, LastUserID) OUTPUT INSERTED.ID VALUES (@p0, N'Rover', 0, 4711, 1)", site.ID);
        SitePositionSystemsForm systemsForm = new SitePositionSystemsForm(admin, null, position, site, new AccessRightsClass());
        systemsForm.Visible = true;
        ListViewDP list = Field<ListViewDP>(systemsForm, "ItemsControl");
        ListViewItem row = list.Items[0];
        Point cell = new Point(row.SubItems[4].Bounds.X + 2, row.SubItems[4].Bounds.Y + 2);

        // The private handler takes the row, the mouse arguments, the column index and the cell,
        // so it is called directly with column 4.
        systemsForm.GetType().GetMethod("ItemsControl_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic, null,
            new[] { typeof(ListViewItem), typeof(MouseEventArgs), typeof(int), typeof(ListViewItem.ListViewSubItem) }, null)
            .Invoke(systemsForm, new object[] { row, new MouseEventArgs(MouseButtons.Left, 1, cell.X, cell.Y, 0), 4, row.SubItems[4] });

        // The menu may be pushed left to fit the screen, but it opens at the height of the cell.
        Assert.Equal(list.PointToScreen(cell).Y, systemsForm.ContextMenuStrip.Bounds.Y);
    }

    [Fact]
    public void J30_ARightClickOnALicenceCopiesTheIDOfThatLicence()
    {
        // Two licence computers with random 12-character IDs. A right click on the first cell of
        // the last row must put that cell's text on the clipboard.
        string[] ids = { Guid.NewGuid().ToString("N").Substring(0, 12), Guid.NewGuid().ToString("N").Substring(0, 12) };
        foreach (string id in ids)
        {
            Scalar("INSERT INTO PositionSystemComputers (Uniqueidentifier, CompanyOwner, CompanyRenter, DealerCompanyID, CurrentLicense) OUTPUT INSERTED.ID VALUES (@p0, @p1, @p1, @p1, 0)", id, admin.CompanyID);
        }
        LicenseListForm licensesForm = new LicenseListForm(admin, null, position);
        licensesForm.Visible = true;
        ListViewDP list = Field<ListViewDP>(licensesForm, "listViewLicenses");
        ListViewItem row = list.Items.Cast<ListViewItem>().Last();
        Point cell = new Point(row.SubItems[0].Bounds.X + 2, row.SubItems[0].Bounds.Y + 2);

        typeof(LicenseListForm).GetMethod("listViewLicenses_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(licensesForm, new object[] { list, new MouseEventArgs(MouseButtons.Right, 1, cell.X, cell.Y, 0) });

        Assert.Equal(row.SubItems[0].Text, Clipboard.GetText());
    }
}
