/*
 * Lists the backups stored for one machine serial number and lets the user open one in the backup
 * viewer or export it to a chosen folder. The constructor fills the list once, and the Export
 * button is enabled only while the list holds at least one row. Details and double-click read the
 * BackupStruct kept in the selected row's Tag, fetch its XML and hand it to ViewDataBackupForm,
 * then close this form. Export asks for a folder and stores the target path and the chosen backup
 * in fields. It then runs the download on a pool thread while a wait box shown with ShowDialog
 * follows its ProgressWatcher.
 */
using System.Windows.Forms;
using ObsaLin.Controls;
using ObsaLin;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using DigPilotIOMethods.ProgressbarHelper;
using System;
using ClassDefinitions.CommonStructs;
using System.Data.SqlClient;
using DigPilotStringMethods;

public sealed class BackupListForm : DorneLiaStandardForm
{
    #region Fields

    private ListViewDP _listViewDP;
    private ButtonDP _buttonDPExport;
    private ButtonDP _buttonDPBack;
    private ButtonDP _buttonDPDetails;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Serial number given by the caller; it selects which backups are loaded and is passed on to
    /// the viewer.
    /// </summary>
    private string _MachineSerialNumber;
    private string _PathToExportTo;
    /// <summary>
    /// Backup taken from the most recently used selected row; the export handler sets it before
    /// queuing the pool work, which reads it from this field.
    /// </summary>
    private BackupStruct backupStruct;
    private FolderBrowserDialog _folderBrowserDialog = new FolderBrowserDialog();

    #endregion

    #region Constructors & Destructors

    public BackupListForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation, string MachineSerialNumberInput)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        // Must be set before LoadBackups runs below, because the backup query uses it.
        _MachineSerialNumber = MachineSerialNumberInput;

        _listViewDP = new ListViewDP(this, false);

        _buttonDPBack = Buttons.GetBackButton(this);
        _buttonDPBack.Click += new System.EventHandler(this._buttonDPBack_Click);

        _buttonDPExport = Buttons.GetExportButton(this);
        _buttonDPExport.Click += new System.EventHandler(this._buttonDPExport_Click);

        _buttonDPDetails = Buttons.GetDetailsButton(this);
        // Placed to the left of the Export button, so Export has to be created first.
        _buttonDPDetails.Location = LocationAndSizeMethods.GetLocationLeftOfControl(_buttonDPExport);
        _buttonDPDetails.Click += new System.EventHandler(this._buttonDPDetails_Click);

        // Loads the backup list and sets the Export button state.
        LoadBackups();

        _listViewDP.DoubleClick += new System.EventHandler(this._listViewDP_DoubleClick);
    }

    #endregion
    #region EventHandler

    void _listViewDP_DoubleClick(object sender, EventArgs e)
    {
        // Takes the same path as the Details button.
        _buttonDPDetails_Click(this, new EventArgs());
    }

    private void _buttonDPDetails_Click(object sender, System.EventArgs e)
    {
        // Acts only when exactly one row is selected; with none or several selected nothing
        // happens and no message is shown.
        if (_listViewDP.SelectedIndices.Count == 1)
        {
            backupStruct = (BackupStruct)_listViewDP.Items[_listViewDP.SelectedIndices[0]].Tag;

            // The XML comes back as an array of byte arrays, which is passed unchanged to the
            // viewer.
            byte[][] exportedFile = BackupOperations.GetXMLFromBackUp(this.backupStruct);

            ViewDataBackupForm _ViewDataBackupForm = new ViewDataBackupForm(UserClass, MainMenuForm, GetPositionAndSize(),
                exportedFile, ViewDataBackupForm.BackupOpenMode.ShowBackup, new CompanyClass(UserClass.CompanyID), ViewDataBackupForm.BackupSource.GenerateAndSendViaMail, _MachineSerialNumber);
            _ViewDataBackupForm.Visible = true;
            _ViewDataBackupForm.Activate();

            // This form closes after the viewer is shown.
            Close();
        }
    }

    private void UpdateExportButtonState()
    {
        // Depends only on the row count, not on the selection: with 3 rows and none selected,
        // Export stays enabled and the click handler then does nothing.
        if (_listViewDP.Items.Count < 1)
        {
            _buttonDPExport.Enabled = false;
        }
        else
        {
            _buttonDPExport.Enabled = true;
        }
    }

    private void _buttonDPExport_Click(object sender, System.EventArgs e)
    {

        // With no selection the click is ignored; with several rows selected, only the first
        // selected row is exported.
        if (_listViewDP.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog _folderBrowserDialog = new FolderBrowserDialog();
            _folderBrowserDialog.Description = WordsDP.ChooseFolderToExportTo;

            // Yes and OK both go on; Cancel or any other result returns before any field is
            // changed.
            switch (_folderBrowserDialog.ShowDialog())
            {
                case DialogResult.Yes:
                case DialogResult.OK:
                    break;
                default:
                    return;
            }

            backupStruct = (BackupStruct)_listViewDP.Items[_listViewDP.SelectedIndices[0]].Tag;
            // The target is the chosen folder, a separator, a fixed prefix and the coordinator
            // serial number, so a backup with serial 1234 is written under a name ending in 1234.
            _PathToExportTo = _folderBrowserDialog.SelectedPath + ConstantStrings.DirectorySeparator + ConstantStrings.DigPilot_Backup_ + backupStruct.CoordinatorSerialNumber.ToString();

            // Wait box set up with a count of 1; its ProgressWatcher is the object handed to the
            // pool thread.
            SQLWaitMessageBoxDP _SQLWaitMessageBoxDP = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1, new string[0]);

            // Queued before ShowDialog, so the work starts while the wait box blocks this handler
            // until the box is closed.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.ExportBackupInThreadPool), _SQLWaitMessageBoxDP.ProgressWatcher);

            _SQLWaitMessageBoxDP.ShowDialog();
        }
    }

    /// <summary>
    /// Runs on a pool thread and reads _PathToExportTo and backupStruct as set by the click
    /// handler; the success path, the SQL error path and the path of any other error all report
    /// through OnOperationFinished so the wait box learns the outcome.
    /// </summary>
    void ExportBackupInThreadPool(Object state)
    {
        ProgressWatcher progressWatcher = (ProgressWatcher)state;

        try
        {
            BackupOperations.ExportBackup(_PathToExportTo, backupStruct.ID, progressWatcher);
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception exception)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(exception.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            // Invoke blocks the pool thread until the message box is dismissed, so the failure is
            // reported to the wait box only after that.
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    private void LoadBackups()
    {
        // Adds every backup returned for the serial number, then sets the Export state from the
        // new row count.
        this._listViewDP.AddItems(BackupOperations.GetAllBackupsForMachine(this._MachineSerialNumber));
        UpdateExportButtonState();
    }

    private void _buttonDPBack_Click(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();

    }
    public override void ToGoWhenBackButtonPressed()
    {
        // A new cloud menu is built at this form's position and size on each call.
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross hands over closing arguments, so this only opens the cloud menu and does not
        // call Close.
        ToGoWhenBackButtonPressed();
    }
    #endregion
    #region Visual Studio Generated

    protected override void Dispose(bool disposing)
    {
        // components is disposed only when disposing is true and the container exists.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupListForm));

        this.SuspendLayout();


        //
        // ExportBackupForm
        //       
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Name = "ExportBackupForm";
        this.ShowIcon = false;
        this.Text = "ExportBackupForm";

        this.ResumeLayout(false);

    }

    #endregion
}
