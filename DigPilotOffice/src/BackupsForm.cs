/*
 * Lists the backups that the logged-in user's company has access rights to, and lets the user view
 * one, export one to a folder, filter the list by coordinator serial number, or upload a new
 * backup from a local folder. The constructor builds the buttons and the list, then fills the list
 * through FillWindowWithBackups, which also keeps backupsForCompany as the unfiltered source for
 * the search filter. Export stores the target path and the chosen backup in fields, then queues
 * ExportBackupSaga on the thread pool while a modal wait box is shown; the worker reports its
 * outcome through that box's progress watcher. Back, the details view and the window cross open
 * another form in place of this one.
 */
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.Collections.Generic;
using System.Windows.Forms;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using System.Data.SqlClient;
using DigPilotLanguage.Properties;
using System.Threading;
using DigPilotIOMethods;
using DigPilotStringMethods;
using System.IO;

public sealed partial class BackupsForm : DorneLiaStandardForm
{
    #region non public fields

    private System.ComponentModel.IContainer components;
    private ListViewDP listViewBackUps;
    private ButtonDP _ButtonBack;
    private ButtonDP _ButtonBackUp;
    private ButtonDP _ButtonDetails;
    private ButtonDP _ButtonExport;
    private ButtonDP buttonSearch;
    /// <summary>
    /// One dialog instance is reused for every upload, so the SelectedPath picked last time is
    /// still set when the dialog opens again; export creates a fresh dialog each time instead.
    /// </summary>
    private FolderBrowserDialog folderBrowserForBackup = new FolderBrowserDialog();
    /// <summary>
    /// Written by ButtonExport_Click just before queuing the export job and read by
    /// ExportBackupSaga on the pool thread.
    /// </summary>
    private string directoryToExportTo;
    /// <summary>
    /// Set from the Tag of the first selected list item by both the details and the export
    /// handlers.
    /// </summary>
    private BackupStruct selectedBackup;
    /// <summary>
    /// Full result of the last database fill; the search filter always narrows from this set, never
    /// from what the list currently shows.
    /// </summary>
    private BackupStruct[] backupsForCompany;

    #endregion

    #region public properties

    #endregion

    #region public constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="userClass"></param>
    public BackupsForm(UserClass userClass, DorneLiaStandardForm mainMenu, FormSizeAndLocationInformation location)
        : base(userClass, mainMenu, location)
    {
        this.Text = WordsDP.FormNames_BackupsForm;

        listViewBackUps = new ListViewDP(this, false);
        _ButtonBack = Buttons.GetBackButton(this);
        _ButtonBack.Click += new EventHandler(ButtonBack_Click);
        _ButtonBackUp = Buttons.GetAddButton(this);
        _ButtonBackUp.Click += new EventHandler(ButtonBackUp_Click);
        _ButtonExport = Buttons.GetExportButton(this);
        _ButtonExport.Click += new EventHandler(ButtonExport_Click);
        buttonSearch = Buttons.GetSearchButton(this);
        buttonSearch.Click += new EventHandler(ButtonSearch_Click);
        _ButtonDetails = Buttons.GetDetailsButton(this);
        // Placed relative to the export button, so this line must run after _ButtonExport has been
        // created.
        _ButtonDetails.Location = LocationAndSizeMethods.GetLocationLeftOfControl(_ButtonExport);
        _ButtonDetails.Click += new EventHandler(ButtonDetails_Click);

        // The database is queried here, before the form is shown; a SqlException is handled inside
        // FillWindowWithBackups and leaves the list empty.
        FillWindowWithBackups();

        listViewBackUps.DoubleClick += new EventHandler(listViewBackUps_DoubleClick);
    }

    void listViewBackUps_DoubleClick(object sender, EventArgs e)
    {
        // The details handler ignores sender and reads the current selection, so a double-click
        // behaves exactly like pressing Details.
        ButtonDetails_Click(this, new EventArgs());
    }

    #endregion

    #region non public methods

    /// <summary>
    /// Show the content of the selected backup
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonDetails_Click(object sender, EventArgs e)
    {
        // Exactly one selected item is required; both zero and several selected items show the
        // NothingSelected message.
        if (listViewBackUps.SelectedIndices.Count == 1)
        {
            selectedBackup = (BackupStruct)listViewBackUps.Items[listViewBackUps.SelectedIndices[0]].Tag;
            byte[][] exportedFile = BackupOperations.GetXMLFromBackUp(selectedBackup);
            // GetLength(0) counts the outer entries of the returned arrays; zero means the backup
            // holds no XML export, and a message is shown in place of the viewer.
            if (exportedFile.GetLength(0) > 0)
            {
                // The backup is opened read-only for viewing (ShowBackup, OnlyBackup), and this
                // form closes so the viewer takes its place.
                ViewDataBackupForm importFromXMLForm = new ViewDataBackupForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(),
                    exportedFile, ViewDataBackupForm.BackupOpenMode.ShowBackup, new CompanyClass(this.UserClass.CompanyID), ViewDataBackupForm.BackupSource.OnlyBackup,
                    string.Empty);
                importFromXMLForm.Visible = true;
                importFromXMLForm.Activate();
                this.Close();
            }
            else
            {
                MessageBoxDP messageBoxDP = new MessageBoxDP(WordsDP.ContainsNoXMLExport, MessageBoxDP.MessageBoxDPButtons.OK);
                messageBoxDP.ShowDialog();
            }
        }
        else
        {
            MessageBoxDP messageBoxDP = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBoxDP.ShowDialog();
        }
    }

    /// <summary>
    /// Kontrollera att man kan exportera.
    /// </summary>
    private void ExporterCheck()
    {
        // Export is enabled only while the list holds at least one item; a company with zero
        // backups gets a disabled export button.
        if (listViewBackUps.Items.Count < 1)
        {
            _ButtonExport.Enabled = false;
        }
        else
        {
            _ButtonExport.Enabled = true;
        }
    }

    /// <summary>
    /// Exportera
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonExport_Click(object sender, EventArgs e)
    {
        // At least one item must be selected; with several, only the first selected backup is
        // exported. With no selection nothing happens and no message is shown.
        if (listViewBackUps.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = WordsDP.ChooseFolderToExportTo;
            DialogResult dialogResult = folderBrowserDialog.ShowDialog();
            // Yes is accepted as a confirmation alongside OK.
            if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
            {
                selectedBackup = (BackupStruct)listViewBackUps.Items[listViewBackUps.SelectedIndices[0]].Tag;
                // The target is SelectedPath, the directory separator, the DigPilot_Backup_ prefix and the
                // serial number. Both fields are set here, before queuing, because the worker
                // reads them on a pool thread.
                directoryToExportTo = folderBrowserDialog.SelectedPath + ConstantStrings.DirectorySeparator + ConstantStrings.DigPilot_Backup_ + selectedBackup.CoordinatorSerialNumber;
                // The job is queued before ShowDialog, which blocks this handler while the wait
                // box is open; the worker gets the box's ProgressWatcher as its state object.
                SQLWaitMessageBoxDP waitMessageBox = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExportBackupSaga), waitMessageBox.ProgressWatcher);
                waitMessageBox.ShowDialog();
            }
        }
    }

    /// <summary>
    /// Sök
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonSearch_Click(object sender, EventArgs e)
    {
        // The filter form receives the full company list, not the current view.
        BackupFilterForm backupSearchForm = new BackupFilterForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), backupsForCompany);
        if (backupSearchForm.ShowDialog() == DialogResult.OK)
        {
            // On OK the list is rebuilt from backupsForCompany, keeping only entries whose
            // CoordinatorSerialNumber equals the chosen one; e.g. three backups with serials
            // 1234567, 7654321 and 1234567 filtered on 1234567 leave two rows. Cancel leaves the
            // list unchanged.
            listViewBackUps.Items.Clear();
            List<BackupStruct> backupStructList = new List<BackupStruct>();
            for (int i = 0; i < backupsForCompany.Length; i++)
            {
                if (backupSearchForm.GetCoordinatorSerialNumber() == backupsForCompany[i].CoordinatorSerialNumber)
                {
                    backupStructList.Add(backupsForCompany[i]);
                }
            }
            listViewBackUps.AddItems(backupStructList.ToArray());
        }
    }

    /// <summary>
    /// Export backup
    /// </summary>
    /// <param name="progressWatcherAsObject"></param>
    private void ExportBackupSaga(object progressWatcherAsObject)
    {
        // Runs on a thread-pool thread. A SqlException or any other error, such as a folder that
        // can't be written, is shown and reported as Failed.
        ProgressbarHelper.ProgressWatcher progressWatcher = (ProgressbarHelper.ProgressWatcher)progressWatcherAsObject;
        try
        {
            // Success is reported only when ExportBackup returns without throwing; the watcher is
            // passed in so the export can report progress while it runs.
            BackupOperations.ExportBackup(directoryToExportTo, selectedBackup.ID, progressWatcher);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception exception)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(exception.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            // Invoke waits until the message box is closed, so Failed is reported only after the
            // user has dismissed the error.
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    /// <summary>
    /// Visa backupper
    /// </summary>
    private void FillWindowWithBackups()
    {
        // AddItems appends to the list, so callers that refill an existing list clear it first.
        try
        {
            backupsForCompany = BackupOperations.GetAllBackupsWhereCompanyHaveAccessRights(this.UserClass.CompanyID);
            listViewBackUps.AddItems(backupsForCompany);
            ExporterCheck();
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
        }
    }

    /// <summary>
    /// Gå bakåt.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonBack_Click(object sender, EventArgs e)
    {
        // Opens the cloud menu before closing this form.
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Cross pressed when form open
    /// </summary>
    /// <param name="e"></param>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The form is already closing, so only the cloud menu is opened here.
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// To go when back button pressewd or cross pressed
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // The cloud menu reuses this form's user, main menu, position and size.
        CloudMenuForm cloudMenuForm = new CloudMenuForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
    }

    /// <summary>
    /// Backup knapp
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonBackUp_Click(object sender, EventArgs e)
    {
        // The form stays disabled for the whole upload, and every handled exit path re-enables it;
        // the wrong-serial message method does so itself.
        this.Enabled = false;
        try
        {
            DialogResult dialogResult = folderBrowserForBackup.ShowDialog();
            if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
            {
                // Case-insensitive check that the chosen path contains the DigPilot_Backup marker;
                // paths without it get the FolderNameMustStartWith message.
                if (folderBrowserForBackup.SelectedPath.ToLower().Contains(ConstantStrings.DigPilot_Backup.ToLower()))
                {
                    // Splits the lowercased path on the lowercased DigPilot_Backup_ prefix, and
                    // the text after its first occurrence is taken as the serial. A path holding
                    // the marker without this prefix gives fewer than two parts.
                    string[] foldersAndFiles = folderBrowserForBackup.SelectedPath.ToLower().Split(new string[] { ConstantStrings.DigPilot_Backup_.ToLower() }, StringSplitOptions.None);
                    if (foldersAndFiles.Length < 2)
                    {
                        ShowMessageAboutWrongSerialNumberInBackup();
                    }
                    else
                    {
                        int coordinatorSerialNumber = 0;
                        // The whole remainder must parse as an int and be 7 or 8 characters long,
                        // so a folder whose name ends in 1234567 passes, while 123456 or a
                        // subfolder below the named folder is rejected.
                        if (int.TryParse(foldersAndFiles[1], out coordinatorSerialNumber))
                        {
                            if (foldersAndFiles[1].Length == 7 || foldersAndFiles[1].Length == 8)
                            {
                                List<string> fullPathFileList = new List<string>();
                                List<string> relativePathFileList = new List<string>();
                                // Only files at the top level of the chosen folder are collected.
                                string[] allFiles = Directory.GetFiles(folderBrowserForBackup.SelectedPath);
                                int indexToStart = 0;
                                // The first file whose path contains the prefix plus the serial is
                                // put at index 0 with a path relative to the drive root, and
                                // indexToStart becomes 1.
                                for (int i = 0; i < allFiles.Length; i++)
                                {
                                    if (allFiles[i].Contains(ConstantStrings.DigPilot_Backup_ + foldersAndFiles[1]))
                                    {
                                        fullPathFileList.Add(allFiles[i]);
                                        relativePathFileList.Add(allFiles[i].Replace(Path.GetPathRoot(folderBrowserForBackup.SelectedPath), string.Empty));
                                        indexToStart++;
                                        break;
                                    }
                                }
                                // All top-level files are appended after that, including any match
                                // already added. The loop below gives each appended file a path
                                // relative to the chosen folder, so both lists keep the same
                                // length: with a match and n files that is n + 1 entries, without
                                // one it is n.
                                fullPathFileList.AddRange(Directory.GetFiles(folderBrowserForBackup.SelectedPath));
                                for (int i = indexToStart; i < fullPathFileList.Count; i++)
                                {
                                    relativePathFileList.Add(fullPathFileList[i].Replace(folderBrowserForBackup.SelectedPath + ConstantStrings.DirectorySeparator, string.Empty));
                                }
                                // A connection is opened for this single call and disposed
                                // afterwards; TakeBackup receives the parallel full-path and
                                // relative-path arrays.
                                using (SqlConnection DatabaseConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
                                {
                                    DatabaseConnection.Open();
                                    BackupOperations.TakeBackup(this.UserClass.CompanyID, this.UserClass.ID, coordinatorSerialNumber, fullPathFileList.ToArray(),
                                        relativePathFileList.ToArray(), DatabaseConnection, true);
                                }
                                // Clearing before the refill keeps the new backup from appearing
                                // next to duplicated rows.
                                listViewBackUps.Items.Clear();
                                FillWindowWithBackups();
                                this.Enabled = true;
                            }
                            else
                            {
                                ShowMessageAboutWrongSerialNumberInBackup();
                            }
                        }
                        else
                        {
                            ShowMessageAboutWrongSerialNumberInBackup();
                        }
                    }
                }
                else
                {
                    MessageBoxDP messageBoxDP = new MessageBoxDP(WordsDP.FolderNameMustStartWith + ConstantStrings.SpacedColon + ConstantStrings.DigPilot_Backup, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
                    messageBoxDP.ShowDialog();
                    this.Enabled = true;
                }
            }
            else
            {
                this.Enabled = true;
            }
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
            this.Enabled = true;
        }
        catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
        {
            new MessageBoxDP(exception.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
            this.Enabled = true;
        }
    }

    /// <summary>
    /// Visa meddelande om fel serienummer i backup.
    /// </summary>
    private void ShowMessageAboutWrongSerialNumberInBackup()
    {
        // Re-enables the form after the message, so callers reaching it need not do so themselves.
        MessageBoxDP messageBoxDP = new MessageBoxDP(WordsDP.FolderNameMustStartWith + ConstantStrings.SpacedColon + ConstantStrings.DigPilot_Backup_ + WordsDP.MachineControID, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
        messageBoxDP.ShowDialog();
        this.Enabled = true;
    }

    #region ComponentsDP detaljer

    /// <summary>
    /// Huvudkonfigurationsproceduren
    /// </summary>
    private void InitializeForm()
    {
        // Sets the form's base look: font-based scaling, a fixed 1325 by 741 client area with a
        // non-resizable border, and no icon.
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupsForm));
        this.SuspendLayout();
        // 
        // ListBackupForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ListAllBackUpsForm";
        this.ShowIcon = false;
        this.Text = "ListBackupForm";
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Clean up any ressources uses.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // components is disposed only when it has been created.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
    #endregion
}
