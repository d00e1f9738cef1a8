/*
 * Lists the documentation files stored for one site and lets the user import files, export a
 * selection to a folder or delete a selection, then returns to the site form. After each change
 * through SiteOperations the list is cleared and reloaded, and VerifyListContents sets the export
 * and delete buttons from the new item count and the user's rights. Export runs on a thread-pool
 * thread. The selection and target folder are stored in fields before the work item is queued, and
 * the worker reports its outcome through the wait box's ProgressWatcher. Database errors go to
 * DatabaseExceptionHandling and are not rethrown.
 */
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;

using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;

public sealed class DocumentationsForm : SitesStandardForm
{
    #region Private fields
    private ListViewDP _itemListView;

    private ButtonDP _backButton;
    private ButtonDP _exportButton;
    private ButtonDP _importButton;
    private ButtonDP _deleteButton;

    /// <summary>
    /// Written on the window's thread just before the export work item is queued and read by
    /// ExportDocumentations on the worker. Together with _exportPath it carries the job's input,
    /// because the work item receives only the ProgressWatcher.
    /// </summary>
    private DocumentationClass[] _documentationsToExport;
    private string _exportPath;

    private IContainer components;
    #endregion

    #region Constructor
    public DocumentationsForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formLocationAndSize, SiteClass site, AccessRightsClass accessRights)
        : base(user, mainMenuForm, formLocationAndSize, site, accessRights)
    {
        Text = WordsDP.FormNames_DocumentationsForm;

        _itemListView = new ListViewDP(this, false);

        _backButton = Buttons.GetBackButton(this);
        _backButton.Click += GoBackToSiteForm;

        _exportButton = Buttons.GetExportButton(this);
        _exportButton.Click += ExportSelectedDocumentations;

        _importButton = Buttons.GetImportButton(this);
        _importButton.Click += ImportDocumentations;

        _deleteButton = Buttons.GetDeleteButton(this);
        _deleteButton.Click += DeleteSelectedDocumentations;

        // Fills the list at construction, which also sets the button states through
        // VerifyListContents.
        LoadAndFormatListView();
    }
    #endregion

    #region Private methods
    private void VerifyListContents()
    {
        // An empty list leaves nothing to export or delete, so both buttons go off; otherwise both
        // go on. The rights check below must come last so it can switch delete off again for users
        // without site administration rights in their own company.
        if (_itemListView.Items.Count < 1)
        {
            _deleteButton.Enabled = false;
            _exportButton.Enabled = false;
        }
        else
        {
            _deleteButton.Enabled = true;
            _exportButton.Enabled = true;
        }

        if (!UserClass.AccessRightsInOwnCompany.SiteAdministration)
        {
            _deleteButton.Enabled = false;
        }
    }

    private void DeleteSelectedDocumentations(object sender, EventArgs e)
    {
        MessageBoxDP deleteWarning = new MessageBoxDP(WordsDP.AreYouSureYouWantToDelete + "?", MessageBoxDP.MessageBoxDPButtons.YesNo);
        if (deleteWarning.ShowDialog() == DialogResult.Yes)
        {
            try
            {
                // Only runs after Yes. The list is cleared first so the reload starts from an
                // empty list.
                SiteOperations.DeleteDocumentation(_itemListView.GetSelectedDocumentationClasses());
                _itemListView.Items.Clear();
                LoadAndFormatListView();
            }
            catch (SqlException ex)
            {
                DatabaseExceptionHandling.HandleSqlException(ex);
            }
        }
    }

    private void LoadAndFormatListView()
    {
        try
        {
            // Fetches every documentation of the current site. On a SqlException the list is left
            // as it was and the buttons are not updated.
            _itemListView.AddItems(SiteOperations.GetAllDocumentations(SiteClass.ID));
            VerifyListContents();
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
        }
    }

    private void GoBackToSiteForm(object sender, EventArgs e)
    {
        // Opens the site form first, then closes this one.
        ToGoWhenBackButtonPressed();
        Close();
    }
    #endregion

    #region Public methods
    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm siteForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        siteForm.Visible = true;
        siteForm.Activate();
    }

    private void ImportDocumentations(object sender, EventArgs e)
    {
        // The form is disabled while the file dialog and import run, so no other button can start
        // work. It is enabled again at the end whatever the dialog returned.
        Enabled = false;
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Multiselect = true;
        DialogResult result = dialog.ShowDialog();
        if (result == DialogResult.OK || result == DialogResult.Yes)
        {
            try
            {
                string[] filepaths = dialog.FileNames;
                // All chosen paths are sent for the site in one call.
                SiteOperations.CreateDocumentation(filepaths, SiteClass, UserClass);
            }
            catch (SqlException ex)
            {
                DatabaseExceptionHandling.HandleSqlException(ex);
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                // A locked or unreadable file is shown, and the form is enabled again below.
                new MessageBoxDP(ex.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
            }
        }

        // Reloads even after a cancelled dialog or a caught error, so the list shows what the
        // database now holds.
        _itemListView.Items.Clear();
        LoadAndFormatListView();
        Enabled = true;
    }

    private void ExportSelectedDocumentations(object sender, EventArgs e)
    {
        // Without a selection only a notice is shown and no folder is asked for.
        if (_itemListView.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.Description = WordsDP.ChooseFolderToExportTo;
            DialogResult result = folderDialog.ShowDialog();
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                _exportPath = folderDialog.SelectedPath;

                // Both fields are set before the work item is queued, because ExportDocumentations
                // reads them on the pool thread.
                _documentationsToExport = _itemListView.GetSelectedDocumentationClasses();
                SQLWaitMessageBoxDP waitMessages = new SQLWaitMessageBoxDP(WordsDP.Downloading, _documentationsToExport.Length, DocumentationClass.GetStringArray(_documentationsToExport));
                // The wait box is sized and labelled from the selected items. It is shown modally
                // on the window's thread while the worker reports into its ProgressWatcher.
                ThreadPool.QueueUserWorkItem(ExportDocumentations, waitMessages.ProgressWatcher);
                DialogResult waitDialog = waitMessages.ShowDialog();
                if (waitDialog != DialogResult.OK) return;
            }
        }
        else
        {
            MessageBoxDP noSelection = new MessageBoxDP(WordsDP.NoFilesSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            noSelection.ShowDialog();
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread. It reports Success after the export call returns, and Failed
    /// after a SqlException or any other exception has been handled.
    /// </summary>
    private void ExportDocumentations(object arg)
    {
        ProgressbarHelper.ProgressWatcher progressWatcher = (ProgressbarHelper.ProgressWatcher)arg;

        try
        {
            SiteOperations.ExportDocumentation(_documentationsToExport, _exportPath, progressWatcher);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception ex)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(ex.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            // Invoke waits until the message box is dismissed, so Failed is reported only after
            // the user has seen the error.
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Only opens the site form. Unlike the back button, it does not call Close.
        ToGoWhenBackButtonPressed();
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        // Releases the container only when called from Dispose and one exists, then lets the base
        // form clean up.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
