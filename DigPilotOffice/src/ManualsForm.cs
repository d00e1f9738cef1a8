/*
 * Lists all manuals stored in the cloud, lets the user export the selected ones to a folder and,
 * when permitted, start adding a new one. Export runs on a thread-pool thread. The click handler
 * stores the selection in selectedManuals, queues ExportManualsWork with the wait box's
 * ProgressWatcher, and then shows the wait box modally. The worker reports Success or Failed
 * through OnOperationFinished. The worker reads only folderBrowserDialog.SelectedPath and
 * selectedManuals, and both are set on the window's thread before the work is queued. Add and Back
 * each replace this window with another form placed at the same position and size.
 */
using ClassDefinitions;
using DatabaseOperationsDigPilotCloud = DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public sealed class ManualsForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;
    private ListViewDP listViewDPManuals;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPExport;
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPDelete;
    /// <summary>
    /// One dialog instance is kept for the form's lifetime, so the worker reads the folder that was
    /// chosen last.
    /// </summary>
    private FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
    private ManualClass[] selectedManuals = new ManualClass[0];

    public ManualsForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation sizeAndLocation)
        : base(user, mainMenuForm, sizeAndLocation)
    {
        Text = WordsDP.FormNames_ManualsForms;

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPExport = Buttons.GetExportButton(this);
        buttonDPExport.Click += new EventHandler(ButtonDPExport_Click);

        listViewDPManuals = new ListViewDP(this, true);
        listViewDPManuals.AddItems(DatabaseOperationsDigPilotCloud.ManualOperations.GetAllManuals());

        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);

        buttonDPDelete = Buttons.GetDeleteButton(this);
        buttonDPDelete.Click += new EventHandler(ButtonDPDelete_Click);

        // Users who may not add manuals see neither Add nor Delete. Export stays available to
        // everyone.
        if (!DatabaseOperationsDigPilotCloud.ManualOperations.CanUserAddManual(UserClass))
        {
            buttonDPAdd.Visible = false;
            buttonDPDelete.Visible = false;
        }

        // Export starts disabled because no row is selected yet. The SelectedIndexChanged handler
        // wired on the next line turns it on.
        buttonDPExport.Enabled = false;
        listViewDPManuals.SelectedIndexChanged += new EventHandler(ListViewDPManuals_SelectedIndexChanged);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void ListViewDPManuals_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Export and Delete are toggled together. Both are enabled while at least one row is
        // selected and both are disabled when the selection becomes empty.
        if (listViewDPManuals.SelectedIndices.Count > 0)
        {
            buttonDPExport.Enabled = true;
            buttonDPDelete.Enabled = true;
            return;
        }
        buttonDPExport.Enabled = false;
        buttonDPDelete.Enabled = false;
    }

    private void ButtonDPDelete_Click(object sender, EventArgs e)
    {
    }

    private void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Multiselect = false;
        DialogResult result = openFileDialog.ShowDialog();
        if (result == DialogResult.OK || result == DialogResult.Yes)
        {
            // The file must exist before NewManualForm receives its path. Otherwise this form
            // stays open.
            if (File.Exists(openFileDialog.FileName))
            {
                NewManualForm newManualForm = new NewManualForm(UserClass, MainMenuForm, GetPositionAndSize(), openFileDialog.FileName);
                newManualForm.Visible = true;
                newManualForm.Activate();
                Close();
            }
        }
    }

    private void ButtonDPExport_Click(object sender, EventArgs e)
    {
        DialogResult result = folderBrowserDialog.ShowDialog();
        if (result == DialogResult.OK || result == DialogResult.Yes)
        {
            // Copied into a field before the work is queued, so the worker thread reads this array
            // and not the list view control.
            selectedManuals = listViewDPManuals.GetSelectedManuals();
            // The wait box is created before queuing so that its ProgressWatcher exists when the
            // worker starts. ShowDialog then keeps this handler waiting while the export runs.
            SQLWaitMessageBoxDP waitMessageBox = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1, new string[0]);
            ThreadPool.QueueUserWorkItem(new WaitCallback(ExportManualsWork), waitMessageBox.ProgressWatcher);
            waitMessageBox.ShowDialog();
        }
    }

    private void ExportManualsWork(object state)
    {
        // state is the ProgressWatcher passed by ButtonDPExport_Click, the only place this method
        // is queued.
        ProgressbarHelper.ProgressWatcher progressWatcher = (ProgressbarHelper.ProgressWatcher)state;
        try
        {
            DatabaseOperationsDigPilotCloud.ManualOperations.ExportManuals(folderBrowserDialog.SelectedPath, selectedManuals, progressWatcher);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException ex)
        {
            // SQL errors go to the shared database handler, and any other exception is shown by
            // the branch below. Each branch then reports Failed.
            DatabaseOperationsDigPilotCloud.DatabaseExceptionHandling.HandleSqlException(ex);
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception ex)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(ex.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        // Opens the cloud menu, then closes this form. The close cross leads to the same menu.
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
