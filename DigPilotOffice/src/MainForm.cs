/*
 * Main menu window and the program's first screen. The constructor shows a splash box, maintains
 * the local database, applies the stored UI culture, and lays out the sites, setup, messages and
 * news buttons on a hidden, full-screen form. Load then runs the login loop, puts unread counts on
 * the messages and news buttons, and checks for a newer program version. Each menu button opens
 * its form at this window's place and only hides this one. The VisibleChanged handler refreshes
 * the counts whenever the form is shown again. MainMenuForm is set to this form and handed to
 * every form it opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

using ClassDefinitions;

using ObsaLin;
using ObsaLin.Controls.Forms;

using ObsaLin.Controls;

using System.Reflection;
using DigPilot.LocalDatabaseOperations;


using DigPilotLanguage.Properties;

using DigPilot.DatabaseOperationsDigPilotCloud;

using System.Globalization;

using DigPilotStringMethods;

using DigPilotIOMethods.ProgressbarHelper;

using System.Text;
using DigPilotIOMethods;
using OperatingSystemMethodsDP;

public sealed class MainForm : DorneLiaStandardForm
    {
    private ButtonDP _ButtonSetup;
    private ButtonDP _ButtonMessages;
    private ButtonDP _ButtonNews;
    /// <summary>
    /// Created only after a successful login, and refilled whenever the culture changes.
    /// </summary>
    private ListViewDPInfoWindow _InfoWindow;
    private ButtonDP _ButtonSites;

    private System.ComponentModel.IContainer components;


    public MainForm()
        {
        // Shown modally, so the database upkeep below starts only after the splash box has closed.
        MessageBoxDP startupMessageBox = new MessageBoxDP(MessageBoxDP.MessageBoxTypes.Splash);
        startupMessageBox.ShowDialog();
        ProgramSettingsCreationAndMaintenance.MaintainDatabase();
        // Set before any WordsDP text is read, so the title and the button captions set below
        // follow the stored culture.
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(ProgramSettingsOperations.GetNameCultureToUse());
        SetFormTitle();
        // Covers the whole primary screen, starting at its top-left corner.
        this.Size = Screen.PrimaryScreen.Bounds.Size;
        this.Location = new System.Drawing.Point(0, 0);
        MainMenuForm = this;
        FormMethods.SetFormControlsWithBorders(this);

        _ButtonSites = Buttons.GetMainButton(LocationAndSizeMethods.LocationFirstControl, JalvaVel.ZalriViaPictures.Sites(), WordsDP.Sites, this);
        _ButtonSites.Click += new EventHandler(_ButtonSites_Click);

        _ButtonSetup = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(_ButtonSites), JalvaVel.ZalriViaPictures.Setup(), WordsDP.Setup, this);
        _ButtonSetup.Click += new EventHandler(_ButtonSetup_Click);

        _ButtonMessages = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(_ButtonSetup), JalvaVel.ZalriViaPictures.Messages(), WordsDP.Messages, this);
        _ButtonMessages.Click += new EventHandler(_ButtonMessages_Click);

        _ButtonNews = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(_ButtonSetup), JalvaVel.ZalriViaPictures.News(), WordsDP.News, this);
        _ButtonNews.Click += new EventHandler(_ButtonNews_Click);

        // Stays hidden until login succeeds; ShowLoginForm is what makes it visible.
        this.Visible = false;
        this.Load += new EventHandler(MainForm_Load);
        }

    private void SetFormTitle()
        {
        // The title joins the main-form name, the product name and the file version without its
        // counter, with fixed separators between them.
        this.Text = WordsDP.FormNames_MainForm + StringDecoder.GetString(65831438) + this.ProductName + StringDecoder.GetString(65831551) + StringDP.GetFileVersionWithoutCounter(this.ProductVersion);
        }

    #region Events

    private void _ButtonNews_Click(object sender, EventArgs e)
        {
        NewsForm newsForm = new NewsForm(UserClass, MainMenuForm, GetPositionAndSize());
        newsForm.Visible = true;
        newsForm.Activate();
        // The main form is only hidden, not closed, so it stays alive as the main menu. Showing it
        // again triggers the count refresh in MainForm_VisibleChanged.
        this.Visible = false;
        }

    private void _ButtonMessages_Click(object sender, EventArgs e)
        {
        MessagesForm messagesForm = new MessagesForm(UserClass, MainMenuForm, GetPositionAndSize());
        messagesForm.Visible = true;
        messagesForm.Activate();
        this.Visible = false;
        }

    private void _ButtonSetup_Click(object sender, EventArgs e)
        {
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
        this.Visible = false;
        }

    private void _ButtonSites_Click(object sender, EventArgs e)
        {
        // Passes this instead of MainMenuForm; both refer to the same form, because the
        // constructor set MainMenuForm to this.
        SitesForm sitesForm = new SitesForm(UserClass, this, GetPositionAndSize());
        sitesForm.Visible = true;
        sitesForm.Activate();
        this.Visible = false;
        }

    private void MainForm_Load(object sender, EventArgs e)
        {
        this.Visible = false;
        // A failed or cancelled login returns early, so no counts are read and the VisibleChanged
        // handler is never attached.
        DialogResult loginResult = ShowLoginForm();
        if (loginResult != DialogResult.OK)
            {
            return;
            }
        // Here only a positive count changes the button; with zero it keeps its default picture
        // and shows no number.
        int numberOfNewMessages = MessageOperations.GetNumberOfNewMessagesForUsers(UserClass);
        if (numberOfNewMessages > 0)
            {
            _ButtonMessages.ForeGroundBitmap = JalvaVel.ZalriViaPictures.NewMessage();
            _ButtonMessages.SetMessageNumber(numberOfNewMessages);
            }
        int numberOfNewNews = NewsOperations.GetNumberOfNewNewsForUsers(UserClass);
        if (numberOfNewNews > 0)
            {
            _ButtonNews.SetMessageNumber(numberOfNewNews);
            }
        // Attached after the first counts are set, so the refresh runs only on later changes of
        // visibility.
        this.VisibleChanged += new EventHandler(MainForm_VisibleChanged);
        CheckForNewVersion();
        }

    private void MainForm_VisibleChanged(object sender, EventArgs e)
        {
        // Counts are read again each time the form becomes visible. Unlike at load, a zero count
        // resets the picture and removes the number, so a count from an earlier showing does not
        // linger.
        if (this.Visible)
            {
            int numberOfNewMessages = MessageOperations.GetNumberOfNewMessagesForUsers(UserClass);
            if (numberOfNewMessages > 0)
                {
                _ButtonMessages.ForeGroundBitmap = JalvaVel.ZalriViaPictures.NewMessage();
                _ButtonMessages.SetMessageNumber(numberOfNewMessages);
                }
            else
                {
                _ButtonMessages.ForeGroundBitmap = JalvaVel.ZalriViaPictures.Messages();
                _ButtonMessages.DiscardMessageNumber();
                }
            int numberOfNewNews = NewsOperations.GetNumberOfNewNewsForUsers(UserClass);
            if (numberOfNewNews > 0)
                {
                _ButtonNews.SetMessageNumber(numberOfNewNews);
                }
            else
                {
                _ButtonNews.DiscardMessageNumber();
                }
            }
        // Checked on every visibility change, whether shown or hidden, so manufacturer users lose
        // the news button the first time the handler runs.
        if (UserClass.CompanyType == CompanyType.Manufacturer)
            {
            _ButtonNews.Visible = false;
            }
        }

    #endregion

    /// <summary>
    /// Shows the login dialog with a fresh UserClass and calls itself again until the result is OK
    /// or Cancel, showing a wrong-login message before each retry. Cancel exits the application. On
    /// OK it reads the company type into UserClass from its CompanyID, builds and fills the info
    /// window, and makes this form visible.
    /// </summary>
    private DialogResult ShowLoginForm()
        {
        LoginForm loginForm = new LoginForm(new UserClass(), this, GetPositionAndSize());
        loginForm.BringToFront();
        DialogResult loginResult = loginForm.ShowDialog();
        if (loginResult == DialogResult.Cancel)
            {
            Application.Exit();
            this.Close();
            return loginResult;
            }
        if (loginResult != DialogResult.OK)
            {
            MessageBoxDP wrongLoginMessageBox = new MessageBoxDP(WordsDP.UsernameOrPasswordWrong, MessageBoxDP.MessageBoxDPButtons.OK);
            wrongLoginMessageBox.ShowDialog();
            return ShowLoginForm();
            }
        UserClass.CompanyType = CompanyOperations.GetCompanyTypeFromID(UserClass.CompanyID);
        _InfoWindow = new ListViewDPInfoWindow(this, ListViewDPInfoWindow.ListViewDPInfoType.UserInformation);
        PopulateInfoWindow(_InfoWindow);
        this.Visible = true;
        return loginResult;
        }

    /// <summary>
    /// Compares the running assembly's version with the newest version the update operations
    /// report. Only administrators are asked whether to update; other users get a message telling
    /// them to log in with administrator rights. The update folder is removed first, so an
    /// installer found there after the download must come from this download.
    /// </summary>
    private void CheckForNewVersion()
        {
        UpdateMethods.DeleteUpdateFolder();
        if (SoftwareUpdateOperationsDigPilotOffice.IsThereANewerVersion(Assembly.GetExecutingAssembly().GetName().Version))
            {
            if (OperatingSystemMethods.IsAdministrator())
                {
                MessageBoxDP updateQuestionMessageBox = new MessageBoxDP(WordsDP.NewVersionAvailable + StringDecoder.GetString(65831542) + WordsDP.UpdateNow, MessageBoxDP.MessageBoxDPButtons.OKCancel);
                switch (updateQuestionMessageBox.ShowDialog())
                    {
                    case DialogResult.OK:
                    case DialogResult.Yes:
                        {
                        SQLWaitMessageBoxDP waitMessageBox = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1, new string[0]);
                        // The download runs on a thread-pool thread while the modal wait box shows
                        // its progress.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DownloadUpdate), waitMessageBox.ProgressWatcher);
                        // Returns once the worker reports a result. Success is then judged by
                        // whether the installer is in the update folder, not by that reported
                        // result.
                        waitMessageBox.ShowDialog();
                        if (UpdateMethods.IsMSIInUpdateFolder())
                            {
                            // The update time is stored from the system clock before the installer
                            // starts and the main form closes.
                            ProgramSettingsOperations.StoreUTCTimeLastUpdate(GeneralOperations.GetSystemUTCTime());
                            UpdateMethods.RunMSI();
                            this.Close();
                            return;
                            }
                        MessageBoxDP updateFailedMessageBox = new MessageBoxDP(StringDecoder.GetString(65831534), MessageBoxDP.MessageBoxDPButtons.OK);
                        updateFailedMessageBox.ShowDialog();
                        }
                        break;
                    }
                }
            else
                {
                MessageBoxDP administratorMessageBox = new MessageBoxDP(WordsDP.NewVersionAvailable + StringDecoder.GetString(65831542) + WordsDP.LogInWithAdministratorRightsToUpdate, MessageBoxDP.MessageBoxDPButtons.OK);
                administratorMessageBox.ShowDialog();
                }
            }
        }

    /// <summary>
    /// Thread-pool worker for CheckForNewVersion. Every path through it ends by reporting a result
    /// to the watcher, so the wait box always gets a finished signal.
    /// </summary>
    private void DownloadUpdate(object state)
        {
        ProgressWatcher progressWatcher = (ProgressWatcher)state;
        try
            {
            SoftwareUpdateOperationsDigPilotOffice.DownloadMSIUpdater(progressWatcher);
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
            }
        catch (SqlException sqlException)
            {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
            }
        catch (Exception)
            {
            // A network or file error ends the wait box too; the missing installer then brings
            // the update-failed message.
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
            }
        }

    /// <summary>
    /// SQL errors are handled here and leave the list as it was; any other exception goes up to the
    /// caller.
    /// </summary>
    private void PopulateInfoWindow(ListViewDPInfoWindow infoWindow)
        {
        try
            {
            infoWindow.PopulateListView(UserClass, CompanyOperations.GetCompanyNameFromID(UserClass.CompanyID));
            }
        catch (SqlException sqlException)
            {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
            }
        }

    #region Form Events
    /// <summary>
    /// Only Yes lets the close go ahead; any other answer sets Cancel and keeps the program open.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
        {
        MessageBoxDP closeQuestionMessageBox = new MessageBoxDP(WordsDP.AreYouSureYouWantToCloseTheProgram, MessageBoxDP.MessageBoxDPButtons.YesNo);
        if (closeQuestionMessageBox.ShowDialog() == DialogResult.Yes)
            {
            return;
            }
        e.Cancel = true;
        }

    /// <summary>
    /// Empty, because the main menu has no screen behind it to return to.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
        {
        }

    /// <summary>
    /// Reads every caption, the info window content and the title again, so they follow the new UI
    /// culture.
    /// </summary>
    public override void CultureChanged()
        {
        _ButtonMessages.ChangeText(WordsDP.Messages);
        _ButtonSetup.ChangeText(WordsDP.Setup);
        _ButtonSites.ChangeText(WordsDP.Sites);
        _ButtonNews.ChangeText(WordsDP.News);
        PopulateInfoWindow(_InfoWindow);
        SetFormTitle();
        }
    #endregion

    protected override void Dispose(bool disposing)
        {
        if (disposing)
            {
            if (components != null)
                {
                components.Dispose();
                }
            }
        base.Dispose(disposing);
        }

    #region Windows Form Designer

    private void InitializeComponent()
        {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.SuspendLayout();

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65831514);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65831514);
        this.ResumeLayout(false);
        }
    #endregion
    }
