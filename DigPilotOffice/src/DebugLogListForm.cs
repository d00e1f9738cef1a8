/*
 * Lists debug log entries fetched from the office database on a pool thread while a modal wait box
 * is shown, then fills a list view from them. The constructor queues ThreadMethod with the wait
 * box's ProgressWatcher, and ThreadMethod opens a connection, gathers and sorts the entries into
 * the shared debugLogs list, and reports success or failure through that watcher. Details opens a
 * details form for the first selected entry and closes this one, while Back and the window cross
 * both return to the software menu.
 */
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.FormExtensions;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage.Properties;
using JalvaVel;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class DebugLogListForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;
    private ObsaLin.Controls.ListViewDP listViewDebugLogs;
    private ObsaLin.Controls.ButtonDP buttonBack;
    private ObsaLin.Controls.ButtonDP buttonDetails;
    /// <summary>
    /// Written by the worker thread and read by the UI thread only after the wait box closes; if
    /// the fetch throws before AddRange, it stays empty and the view shows no rows.
    /// </summary>
    private List<DebugLogStruct> debugLogs = new List<DebugLogStruct>();

    public DebugLogListForm(UserClass loggedInUser, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize) : base(loggedInUser, mainMenuForm, positionAndSize)
    {
        this.buttonBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.buttonBack.Click += new EventHandler(this.buttonBack_Click);

        this.buttonDetails = ObsaLin.Controls.Buttons.GetDetailsButton(this);
        this.buttonDetails.Click += new EventHandler(this.buttonDetails_Click);

        this.listViewDebugLogs = new ObsaLin.Controls.ListViewDP(this, false);

        // ShowDialog blocks until the worker reports through ProgressWatcher. Only then is
        // debugLogs read, so AddItems sees the finished and sorted list.
        SQLWaitMessageBoxDP swmb = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1);
        ThreadPool.QueueUserWorkItem(this.ThreadMethod, swmb.ProgressWatcher);
        swmb.ShowDialog();
        this.listViewDebugLogs.AddItems(debugLogs.ToArray());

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateMenuForm));
        this.SuspendLayout();
        base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ClientSize = new System.Drawing.Size(1325, 741);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65833714);
        base.ShowIcon = false;
        this.Text = StringDecoder.GetString(65833714);
        this.ResumeLayout(false);
    }

    private void ThreadMethod(object o)
    {
        // The state argument is the watcher handed over when the work item was queued.
        ProgressWatcher pw = (ProgressWatcher)o;

        try
        {
            using (SqlConnection sqlc = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                sqlc.Open();
                
                // The open connection and the watcher are both passed to the harvester.
                this.debugLogs.AddRange(AdministratorOperations.GetDebugLogsHarvester(pw,sqlc));
            // Sorting happens here on the worker, so the order shown follows DebugLogStruct's own
            // comparison.
            this.debugLogs.Sort();
          }
            // Reporting to the watcher is what lets the blocked ShowDialog in the constructor
            // return.
            pw.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
  }
        catch (SqlException ex)
        {
            // Only SqlException is caught; failure is still reported so the wait box closes and
            // the list stays as far as it got.
            DatabaseExceptionHandling.HandleSqlException(ex);
            pw.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }
    #region EventHandlers
    private void buttonDetails_Click(object sender, EventArgs e)
    {
        // With nothing selected the click is silently ignored.
        if (listViewDebugLogs.SelectedIndices.Count == 0)
        {
            return;
        }
        // Only the first selected row is used, and its Tag must hold a DebugLogStruct for the cast
        // to succeed.
        DebugLogDetailsForm debugLogDetailsForm = new DebugLogDetailsForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), (DebugLogStruct)listViewDebugLogs.Items[listViewDebugLogs.SelectedIndices[0]].Tag);
        debugLogDetailsForm.Visible = true;
        debugLogDetailsForm.Activate();
        // The details form replaces this one, so this form closes after showing it.
        this.Close();

    }
    #endregion

    #region FormHeader
    private void buttonBack_Click(object sender, EventArgs e)
    {
        // The menu is opened before closing so the user always has a visible form.
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm softwareMenuForm = new SoftwareMenuForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());
        softwareMenuForm.Visible = true;
        softwareMenuForm.Activate();
    }
    #endregion

    /// <summary>
    /// The form is already closing here, so only the navigation is needed, with no Close call.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

}
