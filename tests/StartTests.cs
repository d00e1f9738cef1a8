/*
 * Runs the login and language-selection forms headlessly, against the shared cloud-database
 * collection fixture. Each test instance gets its own program-settings database in a random temp
 * folder. The constructor points the settings path there and calls MaintainDatabase, and Dispose
 * restores the UI culture, disposes every form still open and deletes the folder. Private controls
 * are reached through reflection: Field reads a non-public instance field and Click raises the
 * protected OnClick. LogIn shows a modal LoginForm and fills it from its Shown event, so
 * ShowDialog returns whatever result the form itself sets.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.LocalDatabaseOperations;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using Xunit;

/// <summary>
/// J1 (start and log in) and J27 (change the language), on the first administrator of the schema.
/// </summary>
[Collection("CloudDatabase")]
public class StartTests : IDisposable
{
    /// <summary>
    /// A random folder name gives each test instance a separate settings file, so tests never read
    /// each other's stored settings.
    /// </summary>
    private readonly string settingsFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// Captured at construction so that Dispose can undo the culture change the language test may
    /// leave on the thread.
    /// </summary>
    private readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

    public StartTests(CloudDatabaseFixture fixture)
    {
        Directory.CreateDirectory(settingsFolder);
        LocalDatabaseStrings.DigPilotProgramSettingsPath = Path.Combine(settingsFolder, "DigPilotProgramSettings.sdf");
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
    }

    public void Dispose()
    {
        Thread.CurrentThread.CurrentUICulture = culture;
        // ToArray snapshots the collection first, because disposing a form removes it from
        // OpenForms and would break a live enumeration.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
        {
            form.Dispose();
        }
        // The recursive flag is needed because the folder still holds the settings file.
        Directory.Delete(settingsFolder, true);
    }

    /// <summary>
    /// A minimal concrete host passed to LoginForm as its owner; both overrides are empty, so the
    /// cross and back buttons do nothing here.
    /// </summary>
    private sealed class HostForm : DorneLiaStandardForm
    {
        public override void OnCrossPressed(FormClosingEventArgs e)
        {
        }

        public override void ToGoWhenBackButtonPressed()
        {
        }
    }

    private static T Field<T>(object form, string name)
    {
        // GetField returns null for a missing or renamed field, so such a test fails with a
        // NullReferenceException rather than an assertion.
        return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }

    private static void Click(Control button)
    {
        // Invoking OnClick raises Click without needing a visible control or mouse input.
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
    }

    private static void FillIn(LoginForm loginForm, string username, string password)
    {
        Field<TextBoxDP>(loginForm, "textBoxUsername").Text = username;
        Field<TextBoxDP>(loginForm, "textBoxPassword").Text = password;
        // A null password selects the cancel button instead of OK, e.g. FillIn(form, "admin",
        // null) clicks buttonDPCancel.
        Click(Field<ButtonDP>(loginForm, password == null ? "buttonDPCancel" : "buttonDPOk"));
    }

    private static DialogResult LogIn(DorneLiaStandardForm mainMenuForm, string username, string password)
    {
        using (LoginForm loginForm = new LoginForm(new UserClass(), mainMenuForm, mainMenuForm.GetPositionAndSize()))
        {
            // Filling happens in Shown because ShowDialog blocks until the dialog closes; the
            // handler runs inside the modal message loop.
            loginForm.Shown += (sender, e) => FillIn(loginForm, username, password);
            return loginForm.ShowDialog();
        }
    }

    [Fact]
    public void TheRightPasswordHandsTheUserToTheMainMenu()
    {
        using (HostForm mainMenuForm = new HostForm())
        {
            Assert.Equal(DialogResult.OK, LogIn(mainMenuForm, "admin", "admin"));
            // The host's UserClass is only checked after the dialog closes, so login must have
            // stored the user on the form passed in.
            Assert.Equal(1L, mainMenuForm.UserClass.ID);
            Assert.Equal(1L, mainMenuForm.UserClass.CompanyID);
        }
    }

    [Fact]
    public void AWrongPasswordIsAWrongLoginAndCancelIsCancel()
    {
        using (HostForm mainMenuForm = new HostForm())
        {
            DialogResult wrong = LogIn(mainMenuForm, "admin", "wrong");

            Assert.NotEqual(DialogResult.OK, wrong);
            // Requiring a result that is neither OK nor Cancel keeps a failed login
            // distinguishable from the user cancelling.
            Assert.NotEqual(DialogResult.Cancel, wrong);
            Assert.Null(mainMenuForm.UserClass);
            Assert.Equal(DialogResult.Cancel, LogIn(mainMenuForm, "admin", null));
        }
    }

    [Fact]
    public void ChoosingTheOtherLanguageStoresItAndRelabelsTheMainWindow()
    {
        MainForm mainForm = new MainForm();
        // While mainForm.Show runs, modal dialogs pump messages, so these ticks fire every 100 ms,
        // fill any visible modal LoginForm with the admin login and cancel any other modal dialog.
        System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer();
        dialogs.Interval = 100;
        dialogs.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Visible && form.Modal).ToArray())
            {
                if (form is LoginForm)
                {
                    FillIn((LoginForm)form, "admin", "admin");
                }
                else
                {
                    form.DialogResult = DialogResult.Cancel;
                }
            }
        };
        dialogs.Start();
        mainForm.Show();
        // Stopped once Show returns, so dialogs opened later in the test are left alone.
        dialogs.Stop();
        Assert.Equal(1L, mainForm.UserClass.ID);

        LanguageSettingsForm languageSettingsForm = new LanguageSettingsForm(mainForm.UserClass, mainForm, mainForm.GetPositionAndSize());
        CultureInfo norwegian = LanguageMethods.GetAllCulturesInProgram().Single(c => c.Name == "nb-NO");
        // The index comes from the array GetAllCulturesInProgram returns, so the combo box is
        // expected to list cultures in that order.
        Field<ComboBoxDP>(languageSettingsForm, "cb").SelectedIndex = Array.IndexOf(LanguageMethods.GetAllCulturesInProgram(), norwegian);
        Click(Field<ButtonDP>(languageSettingsForm, "ButtonDPBack"));

        Assert.Equal("nb-NO", ProgramSettingsOperations.GetNameCultureToUse());
        string norwegianSites = WordsDP.ResourceManager.GetString("Sites", norwegian);
        // Checks that the nb-NO text really differs from the invariant one, so the label
        // assertions below can't pass on unchanged text.
        Assert.NotEqual(WordsDP.ResourceManager.GetString("Sites", CultureInfo.InvariantCulture), norwegianSites);
        Assert.Equal(norwegianSites, Field<ButtonDP>(mainForm, "_ButtonSites").ButtonText);
        Assert.Equal(WordsDP.ResourceManager.GetString("News", norwegian), Field<ButtonDP>(mainForm, "_ButtonNews").ButtonText);
    }
}
