/*
 * Lists one company's stored backups and lets the user open one, export it to a folder, filter the
 * list by coordinator serial number, or import a folder as a new backup. The constructor builds
 * the buttons and calls PopulateList, which loads the full Backups array and fills the list view.
 * Opening and exporting both read the selected row's Tag as a BackupStruct into RequestedBackup.
 * Export also builds exportbackupat and then runs ExportBackup on a thread pool thread while a
 * modal wait box is shown, so both fields must be set before the work is queued. Opening a backup
 * and going back both open another form and close this one.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObsaLin;
using ObsaLin.Controls;
using System.Drawing;
using ClassDefinitions;
using DigPilotStringMethods;
using DigPilotLanguage.Properties;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using System.Data.SqlClient;
using System.Threading;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;

public sealed class CompanyBackupsForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components = null;

    private ListViewDP Backuplistview;

    private CompanyClass MyCompany;

    private ObsaLin.Controls.ButtonDP BackButton;
    private ObsaLin.Controls.ButtonDP AddButton;
    private ObsaLin.Controls.ButtonDP ExportButton;
    private ObsaLin.Controls.ButtonDP SearchButton;
    private ObsaLin.Controls.ButtonDP DetailsButton;
    /// <summary>
    /// Target folder for an export. It is built on the window's thread in ExportButton_Click and
    /// read by ExportBackup on the pool thread.
    /// </summary>
    string exportbackupat;
    /// <summary>
    /// The backup chosen by the last details or export action. It is always read from the selected
    /// row's Tag just before use.
    /// </summary>
    ClassDefinitions.CommonStructs.BackupStruct RequestedBackup;
    /// <summary>
    /// Every backup of the company as loaded by PopulateList. SearchButton_Click filters from this
    /// array rather than from the rows on screen, so each new search starts again from all backups.
    /// </summary>
    ClassDefinitions.CommonStructs.BackupStruct[] Backups;

    /// <summary>
    /// One dialog object is reused for every import, so its SelectedPath carries over from one
    /// click to the next.
    /// </summary>
    System.Windows.Forms.FolderBrowserDialog addbackup = new System.Windows.Forms.FolderBrowserDialog();

    public CompanyBackupsForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm,
        FormSizeAndLocationInformation FormSizeAndLocationInformation, CompanyClass MyCompany)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        this.Text = WordsDP.FormNames_BackupsForm;
        this.MyCompany = MyCompany;

        this.Backuplistview = new ListViewDP(this, false);

        this.BackButton = Buttons.GetBackButton(this);
        this.BackButton.Click += new EventHandler(BackButton_Click);
        this.AddButton = Buttons.GetAddButton(this);
        this.AddButton.Click += new EventHandler(AddButton_Click);
        this.ExportButton = Buttons.GetExportButton(this);
        this.ExportButton.Click += new EventHandler(ExportButton_Click);
        this.SearchButton = Buttons.GetSearchButton(this);
        this.SearchButton.Click += new EventHandler(SearchButton_Click);

        DetailsButton = Buttons.GetDetailsButton(this);
        // The Details button is placed relative to the Export button, so the Export button has to
        // be created first.
        DetailsButton.Location = LocationAndSizeMethods.GetLocationLeftOfControl(ExportButton);
        DetailsButton.Click += new EventHandler(DetailsButton_Click);
        // PopulateList must run after ExportButton exists, because UpdateExportButtonState sets
        // its Enabled state.
        PopulateList();

        // A double-click on a row goes through the same path as the Details button.
        Backuplistview.DoubleClick += new EventHandler(Backuplistview_DoubleClick);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyBackupsForm));
        this.SuspendLayout();
        // 
        // CompanyBackupsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CorrespondenceForm";
        this.ShowIcon = false;
        this.Text = "CorrespondenceForm";
        this.ResumeLayout(false);

    }

    void Backuplistview_DoubleClick(object sender, EventArgs e)
    {
        DetailsButton_Click(this, new EventArgs());
    }

    #region DetailCode
    /// <summary>
    /// Does nothing when no row is selected, and uses only the first selected row. When the backup
    /// holds at least one XML export, this opens ViewDataBackupForm in ShowBackup mode and closes
    /// this form; otherwise a message is shown and this form stays open.
    /// </summary>
    private void DetailsButton_Click(object sender, EventArgs e)
    {
        if (this.Backuplistview.SelectedIndices.Count < 1)
        {
            return;
        }
        this.RequestedBackup = (ClassDefinitions.CommonStructs.BackupStruct)this.Backuplistview.Items[this.Backuplistview.SelectedIndices[0]].Tag;
        byte[][] toshow = BackupOperations.GetXMLFromBackUp(this.RequestedBackup);
        // GetLength(0) of the jagged array is the number of exported byte arrays; zero means there
        // is nothing to show.
        if (toshow.GetLength(0) > 0)
        {
            ViewDataBackupForm _Form = new ViewDataBackupForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), toshow,
                ViewDataBackupForm.BackupOpenMode.ShowBackup, this.MyCompany, ViewDataBackupForm.BackupSource.Import, string.Empty);
            _Form.Visible = true;
            _Form.Activate();
            this.Close();
        }
        else
        {
            MessageBoxDP _Form = new MessageBoxDP( WordsDP.ContainsNoXMLExport, MessageBoxDP.MessageBoxDPButtons.OK);
            _Form.ShowDialog();
        }
    }
    #endregion

    #region BackupmanagementCode

    /// <summary>
    /// Turns Export on only when the list has rows, regardless of selection; ExportButton_Click
    /// checks the selection itself. It is called only from PopulateList, so a search that leaves no
    /// rows does not change the button.
    /// </summary>
    private void UpdateExportButtonState()
    {
        if (this.Backuplistview.Items.Count < 1)
        {
            this.ExportButton.Enabled = false;
            return;
        }
        this.ExportButton.Enabled = true;
    }

    private void ExportButton_Click(object sender, EventArgs e)
    {
        // With no row selected the click does nothing.
        if (this.Backuplistview.SelectedIndices.Count > 0)
        {
            System.Windows.Forms.FolderBrowserDialog ExportFolder = new System.Windows.Forms.FolderBrowserDialog();
            ExportFolder.Description = WordsDP.ChooseFolderToExportTo;
            // Both OK and Yes count as a chosen folder; any other result returns without
            // exporting.
            switch (ExportFolder.ShowDialog())
            {
                case DialogResult.OK:
                case DialogResult.Yes:
                        {
                            this.RequestedBackup = (ClassDefinitions.CommonStructs.BackupStruct)this.Backuplistview.Items[Backuplistview.SelectedIndices[0]].Tag;
                            // The folder name is prefix plus serial, the same pattern
                            // AddButton_Click parses on import. For example, serial 1234567 gives
                            // the chosen folder, then a separator, the DigPilot_Backup_ prefix and
                            // 1234567.
                            this.exportbackupat = ExportFolder.SelectedPath + ConstantStrings.DirectorySeparator  + ConstantStrings.DigPilot_Backup_ + this.RequestedBackup.CoordinatorSerialNumber.ToString();
                            SQLWaitMessageBoxDP _Form = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1, new string[] { });
                            // The work is queued before ShowDialog because ShowDialog blocks this
                            // handler. Every path through ExportBackup ends by calling
                            // OnOperationFinished on this watcher.
                            ThreadPool.QueueUserWorkItem(ExportBackup, _Form.ProgressWatcher);
                            _Form.ShowDialog();
                        }
                        break;
                default:
                    return;

            }
        }

    }

    /// <summary>
    /// Passes the full Backups array to BackupFilterForm. On OK it clears the rows and keeps only
    /// backups whose CoordinatorSerialNumber equals the chosen number. For example, backups with
    /// serials 1234567, 7654321 and 1234567 and a chosen 1234567 leave two rows. Any other dialog
    /// result leaves the list unchanged.
    /// </summary>
    private void SearchButton_Click(object sender, EventArgs e)
    {
        BackupFilterForm _Form = new BackupFilterForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), this.Backups);

        if (_Form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return;

        List<ClassDefinitions.CommonStructs.BackupStruct> PassedItems;
        this.Backuplistview.Items.Clear();
        PassedItems = new List<ClassDefinitions.CommonStructs.BackupStruct>();
        for (int i = 0; i < this.Backups.Length; i++)
        {
            if (_Form.GetCoordinatorSerialNumber() == this.Backups[i].CoordinatorSerialNumber)
            {
                PassedItems.Add(this.Backups[i]);
            }
        }
        this.Backuplistview.AddItems(PassedItems.ToArray());
    }

    /// <summary>
    /// Runs on a thread pool thread. It reads exportbackupat and RequestedBackup.ID, which
    /// ExportButton_Click sets before queuing.
    /// </summary>
    private void ExportBackup(object ProgressWatcher)
    {
        DigPilotIOMethods.ProgressbarHelper.ProgressWatcher _ProgressWatcher = (DigPilotIOMethods.ProgressbarHelper.ProgressWatcher)ProgressWatcher;

        try
        {

            BackupOperations.ExportBackup(exportbackupat, this.RequestedBackup.ID, _ProgressWatcher);
            _ProgressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException e)
        {
            // Database errors go to the shared handler, and the watcher is then marked Failed so
            // the wait box ends.
            DatabaseExceptionHandling.HandleSqlException(e);
            _ProgressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
            return;
        }
        catch (Exception e)
        {
            // A file error, such as a folder that can't be written, is shown and ends the wait
            // box the same way; on this pool thread it would otherwise end the program. On the
            // window's thread the message opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(e.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            _ProgressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    /// <summary>
    /// Loads the company's backups into Backups and adds them to the list view. AddButton_Click
    /// clears the rows before calling this again. On a SqlException, Backups keeps its previous
    /// value and the Export state is not updated.
    /// </summary>
    private void PopulateList()
    {
        try
        {
            this.Backups = BackupOperations.GetAllBackupsForCompany(this.MyCompany.ID);
            this.Backuplistview.AddItems(this.Backups);
            this.UpdateExportButtonState();
            
        }
        catch (SqlException e)
        {
            DatabaseExceptionHandling.HandleSqlException(e);
        }
    }
    #endregion

    #region EventHandlerFunctions
    private void BackButton_Click(object sender, EventArgs e)
    {
        // The next menu is opened before this form closes.
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Only opens the company menu. The Back button closes this form itself, and OnCrossPressed
    /// runs while the form is already closing.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        CompanyMenuForm _Form = new CompanyMenuForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), this.MyCompany);
        _Form.Visible = true;
        _Form.Activate();
    }

    /// <summary>
    /// Disables the form while an import is chosen and stored. Every handled outcome turns it back
    /// on: a successful import, TokenIncorrect, the missing-word message, a cancelled dialog, a
    /// database error and a file error.
    /// </summary>
    private void AddButton_Click(object sender, EventArgs e)
    {
        this.Enabled = false;
        try
        {
            DialogResult FolderDialogResult = this.addbackup.ShowDialog();
            if (FolderDialogResult == DialogResult.OK || FolderDialogResult == DialogResult.Yes)
            {
                // A case-insensitive test for the word without the trailing underscore. The split
                // below needs the underscore form.
                if (this.addbackup.SelectedPath.ToLower().Contains(ConstantStrings.DigPilot_Backup.ToLower()))
                {
                    // Splits the lowercased path on the lowercased prefix; index 1 should hold the
                    // serial. For example, a folder that ends in the prefix followed by 1234567
                    // splits into the leading path and "1234567".
                    string[] SplittedStrings = this.addbackup.SelectedPath.ToLower().Split(new string[] { ConstantStrings.DigPilot_Backup_.ToLower() }, StringSplitOptions.None);
                    // Fewer than two parts means the word was present but not followed by the
                    // underscore form of the prefix.
                    if (SplittedStrings.Length < 2)
                    {
                        TokenIncorrect();
                    }
                    else
                    {
                        int SerialNumber = 0;
                        // The whole remainder after the prefix must parse as an int, so a
                        // subfolder or any trailing text is rejected.
                        if (int.TryParse(SplittedStrings[1], out SerialNumber))
                        {
                            // Only 7 or 8 characters are accepted. For example, "123456" parses as
                            // a number but is refused here.
                            if (SplittedStrings[1].Length == 7 || SplittedStrings[1].Length == 8)
                            {
                                List<string> AbsolutePaths = new List<string>();
                                List<string> RelativePaths = new List<string>();
                                // Scans the files in the root of the chosen folder's drive. The
                                // first file whose path contains a backslash followed by the
                                // serial becomes the database file and goes first in both lists,
                                // with the root removed for its relative path. The break keeps it
                                // to at most one such file.
                                string[] DrivePath = System.IO.Directory.GetFiles(System.IO.Path.GetPathRoot(this.addbackup.SelectedPath));
                                int NumberOfDBFile = 0;
                                for (int i = 0; i < DrivePath.Length; i++)
                                {
                                    if (DrivePath[i].Contains(@"\" + SplittedStrings[1]))
                                    {
                                        AbsolutePaths.Add(DrivePath[i]);
                                        RelativePaths.Add(DrivePath[i].Replace(System.IO.Path.GetPathRoot(this.addbackup.SelectedPath), string.Empty));
                                        NumberOfDBFile++;
                                        break;
                                    }
                                }
                                // Next come the files directly inside the chosen folder; GetFiles
                                // with no option does not include subfolders.
                                AbsolutePaths.AddRange(System.IO.Directory.GetFiles(this.addbackup.SelectedPath));
                                // The loop starts at NumberOfDBFile (0 or 1) because the root file
                                // already has its relative path. This keeps both lists aligned
                                // index by index, and each folder file's relative path is its
                                // name.
                                for (int i = NumberOfDBFile; i < AbsolutePaths.Count; i++)
                                {
                                    RelativePaths.Add(AbsolutePaths[i].Replace(this.addbackup.SelectedPath + ConstantStrings.DirectorySeparator, string.Empty));
                                }

                                // The connection is opened here and handed to TakeBackup. The
                                // using block disposes it even if TakeBackup throws.
                                using (SqlConnection RemoteConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
                                {
                                    RemoteConnection.Open();
                                    BackupOperations.TakeBackup(this.MyCompany.ID, base.UserClass.ID, SerialNumber, AbsolutePaths.ToArray(), RelativePaths.ToArray(), RemoteConnection, true);
                                }
                                // The rows are cleared before reloading so that the new backup
                                // appears without duplicating existing ones.
                                this.Backuplistview.Items.Clear();
                                PopulateList();
                                this.Enabled = true;
                            }
                            else
                            {
                                TokenIncorrect();
                            }

                        }
                        else
                        {
                            TokenIncorrect();
                        }
                    }
                }
                else
                {

                    // Shown when the chosen path lacks the word entirely. TokenIncorrect covers a
                    // bad or missing serial after the prefix.
                    MessageBoxDP ExceptionForm = new MessageBoxDP(WordsDP.FolderNameMustStartWith + "\r\n"
                        + ConstantStrings.DigPilot_Backup, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
                    ExceptionForm.ShowDialog();
                    this.Enabled = true;
                }
                // Returning here skips the re-enable below, which is only for a cancelled dialog.
                return;
            }

            this.Enabled = true;
        }
        catch (SqlException E)
        {
            DatabaseExceptionHandling.HandleSqlException(E);
            this.Enabled = true;
            return;
        }
        catch (Exception E) when (E is System.IO.IOException || E is UnauthorizedAccessException)
        {
            new MessageBoxDP(E.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
            this.Enabled = true;
        }
    }

    /// <summary>
    /// Re-enables the form after the message, and each failed name check in AddButton_Click relies
    /// on that.
    /// </summary>
    private void TokenIncorrect()
    {
        MessageBoxDP ExceptionForm = new MessageBoxDP(WordsDP.FolderNameMustStartWith + "\r\n" +
            ConstantStrings.DigPilot_Backup_ + WordsDP.MachineControID, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
        ExceptionForm.ShowDialog();
        this.Enabled = true;
    }
    #endregion

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The form is already closing here, so this only opens the company menu.
        this.ToGoWhenBackButtonPressed();
    }
}
