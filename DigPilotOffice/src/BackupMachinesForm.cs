/*
 * Lists the machines that have backups and lets the user open one machine's backup list, filter
 * the list, or export a selected backup to a folder. The constructor scans for new machines, keeps
 * the full item array and fills the list view, and search refills the view from a filtered subset
 * of that array. Export runs on a thread-pool worker that reads the chosen backup and target path
 * from fields, and it reports its outcome through a ProgressWatcher shown in a modal wait box.
 * Back, the close cross and opening details each lead to another form.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ClassDefinitions;
using ClassDefinitions.CommonStructs;

using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using DigPilot.DatabaseOperationsDigPilotCloud;

#endregion

/// <summary>
/// This form lists the machines that have backups in the database.
/// </summary>
public sealed class BackupMachinesForm : DorneLiaStandardForm
{
    private FolderBrowserDialog FolderBrowserSelectFolder = new FolderBrowserDialog();

    IContainer components;

    private ListViewDP ListViewBackups;
    private ButtonDP ButtonSearch;
    private ButtonDP ButtonDetails;
    private ButtonDP ButtonBack;
    /// <summary>
    /// Full set of machine items from the database. The search form filters from this array, so it
    /// is kept even while the view shows only a subset.
    /// </summary>
    private ListViewItem[] MachineInformationArray;
    /// <summary>
    /// Export destination: the chosen folder followed by a name built from the backup prefix and
    /// the coordinator serial number.
    /// </summary>
    private string TargetPath;
    /// <summary>
    /// The BackupStruct stored in the selected list item's Tag. Its ID picks the backup to export.
    /// </summary>
    private BackupStruct BackupSelected;

    /// <summary>
    /// Creates an instance of BackupMachinesForm.
    /// </summary>
    /// <param name="pUserClass">The user that is logged in.</param>
    public BackupMachinesForm(UserClass pUserClass, DorneLiaStandardForm pMainMenuForm, FormSizeAndLocationInformation aFormSizeAndLocation)
        : base(pUserClass, pMainMenuForm, aFormSizeAndLocation)
    {
        ListViewBackups = new ListViewDP(this, false);

        ButtonBack = Buttons.GetBackButton(this);
        ButtonBack.Click += new EventHandler(ButtonBack_Click);
        ButtonSearch = Buttons.GetSearchButton(this);
        ButtonSearch.Click += new EventHandler(ButtonSearch_Click);
        ButtonDetails = Buttons.GetDetailsButton(this);
        ButtonDetails.Click += new EventHandler(ButtonDetails_Click);

        // Scanning runs before the query so that machines found by the scan are already in the
        // array returned below.
        BackupOperations.ScanForNewMachines();
        MachineInformationArray = BackupOperations.GetAllMachines();
        AddItemsToListView(MachineInformationArray);

        // A double-click goes through the same path as the Details button, so it also needs
        // exactly one selected item.
        ListViewBackups.DoubleClick += new EventHandler(ListViewBackups_DoubleClick);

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupMachinesForm));
        this.SuspendLayout();
        // 
        // BackupMachinesForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "";
        this.ShowIcon = false;
        this.Text = "";
        this.ResumeLayout(false);

    }
    void ListViewBackups_DoubleClick(object sender, EventArgs e)
    {
        ButtonDetails_Click(this, new EventArgs());
    }
    private void ButtonDetails_Click(object sender, EventArgs e)
    {
        // Details opens only when exactly one row is selected, and with none nothing happens. The
        // first sub-item text (the Name column) identifies the machine for BackupListForm, which
        // is created at this form's position and size before this form closes.
        if (ListViewBackups.SelectedIndices.Count == 1)
        {
            BackupListForm wBackupDetailsForm = new BackupListForm(UserClass, MainMenuForm, GetPositionAndSize(), ListViewBackups.Items[ListViewBackups.SelectedIndices[0]].SubItems[0].Text);
            wBackupDetailsForm.Visible = true;
            wBackupDetailsForm.Activate();
            this.Close();
        }
    }
    private void UpdateButtonStates()
    {

    }
    private void ButtonExport_Click(object sender, EventArgs e)
    {
        if (ListViewBackups.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog wFolderBrowserDialog = new FolderBrowserDialog();
            wFolderBrowserDialog.Description = WordsDP.ChooseFolderToExportTo;

            // Only OK or Yes continue. Cancelling the folder dialog abandons the export without
            // touching the fields.
            switch (wFolderBrowserDialog.ShowDialog())
            {
                case DialogResult.OK:
                case System.Windows.Forms.DialogResult.Yes:
                    break;
                default:
                    return;
            }

            // These fields are written before the worker is queued and are read by DoExportMethod
            // on a pool thread.
            BackupSelected = (BackupStruct)(ListViewBackups.Items[ListViewBackups.SelectedIndices[0]].Tag);
            TargetPath = wFolderBrowserDialog.SelectedPath +
                @"\\" + ConstantStrings.DigPilot_Backup_ + BackupSelected.CoordinatorSerialNumber.ToString();

            SQLWaitMessageBoxDP WSQLWaitMessageBoxDP = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1);
            // The worker gets the wait box's ProgressWatcher so it can report from the pool
            // thread. The box is then shown modally, keeping the user on it while the export runs.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoExportMethod),
                WSQLWaitMessageBoxDP.ProgressWatcher);
            WSQLWaitMessageBoxDP.ShowDialog();
        }
    }
    private void ButtonSearch_Click(object sender, EventArgs e)
    {
        SearchItemsForm wSearchMachines = new SearchItemsForm(UserClass, MainMenuForm, GetPositionAndSize(), MachineInformationArray);
        DialogResult wDialogResult = wSearchMachines.ShowDialog();

        // Cancelling the search leaves the current list untouched.
        if (wDialogResult != DialogResult.OK)
        {
            return;
        }
        // The view is cleared before refilling because AddItemsToListView adds its two columns and
        // the items on every call.
        ListViewBackups.Clear();
        AddItemsToListView(wSearchMachines.filteredItems.ToArray());
    }
    /// <summary>
    /// Reports Succeeded once the export returns, and Failed after a SqlException or any other
    /// error has been shown.
    /// </summary>
    private void DoExportMethod(object pProgressWatcher)
    {
        ProgressWatcher pPwSQLOperations = (ProgressWatcher)pProgressWatcher;

        try
        {
            BackupOperations.ExportBackup(TargetPath, BackupSelected.ID, pPwSQLOperations);
            pPwSQLOperations.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException Ex)
        {
            // A SqlException goes to the shared database handler before Failed is reported, while
            // other errors are shown in a message box instead.
            DatabaseExceptionHandling.HandleSqlException(Ex);
            pPwSQLOperations.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception Ex)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(Ex.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            pPwSQLOperations.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }
    private void AddItemsToListView(ListViewItem[] pItems)
    {
        ListViewBackups.MultiSelect = false;
        // Each of the two columns gets half the list width, rounded. A width of 1003 gives 501.5,
        // which rounds to the even 502, and 1001 gives 500.5, which rounds to 500.
        int wSubItemWidth = (int)Math.Round(ListViewBackups.Width / 2.0, 0);
        ListViewBackups.Columns.Add(WordsDP.Name, wSubItemWidth, HorizontalAlignment.Left);
        ListViewBackups.Columns.Add(WordsDP.Type, wSubItemWidth, HorizontalAlignment.Left);
        ListViewBackups.Items.AddRange(pItems);

        UpdateButtonStates();
    }
    private void ButtonBack_Click(object sender, EventArgs e)
    {
        // The cloud menu is opened before this form closes, so the user lands on it.
        ToGoWhenBackButtonPressed();
        Close();
    }
    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm WMenu = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        WMenu.Visible = true;
        WMenu.Activate();
    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Closing by the cross only opens the menu, because the form is already closing and needs
        // no Close call.
        ToGoWhenBackButtonPressed();
    }
}
