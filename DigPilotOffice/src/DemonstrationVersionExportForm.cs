/*
 * Lets the user pick a folder and then exports the demonstration installation file there on a
 * thread-pool thread, while a modal wait box tracks progress through its ProgressWatcher. The
 * click handler queues the work and then blocks in the wait box. The worker reads the folder
 * chosen in the dialog that just closed and reports its result back through that same watcher.
 * Back and the window cross both open the tools menu.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotTimeAndPlace.TimeDP;
using JalvaVel;
using DigPilotLanguage.Properties;
using System.Data.SqlClient;
using ClassDefinitions;
using DigPilotIOMethods.ProgressbarHelper;
using System.Threading;

public sealed class DemonstrationVersionExportForm : ExportSingleFileStandardForm
{
    IContainer components;

    public DemonstrationVersionExportForm(UserClass TUserClass, DorneLiaStandardForm TDigPilotMainMenuForm, FormSizeAndLocationInformation TFormSizeAndLocationInformation)
        : base(TUserClass, TDigPilotMainMenuForm, TFormSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_SoftwareUpdate;
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
        buttonDPExport.Click += new EventHandler(buttonDPExport_Click);
        labelDPMessage.Text = WordsDP.DownloadDigPilotDemonstrationInstallationFile;
    }

    private void buttonDPExport_Click(object sender, EventArgs e)
    {
        // Only OK or Yes starts the export; Cancel or any other result leaves the form as it is.
        switch (folderBrowserDialog.ShowDialog())
        {
            case DialogResult.OK:
            case DialogResult.Yes:
                SQLWaitMessageBoxDP SQLWaitMessageBoxDP = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1);
                // The work must be queued before ShowDialog, because ShowDialog blocks this thread
                // until the wait box closes; queued afterwards, it would not start while the box
                // is open.
                ThreadPool.QueueUserWorkItem(Export, SQLWaitMessageBoxDP.ProgressWatcher);
                SQLWaitMessageBoxDP.ShowDialog();
                break;
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread. Success, an SqlException and any other error all end with
    /// OnOperationFinished, so the wait dialog is told that the operation ended.
    /// </summary>
    private void Export(object TProgress)
    {
        // The state object is the ProgressWatcher of the wait box, handed over by
        // QueueUserWorkItem.
        ProgressWatcher Progressbar = (ProgressWatcher)TProgress;
        try
        {
            SoftwareUpdateOperationsDigPilotOffice.ExportInstallationFile(folderBrowserDialog.SelectedPath, InstallationFileType.DemonstrationVersion, Progressbar);
            Progressbar.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Success));
        }
        catch (SqlException ParameterSqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(ParameterSqlException);
            Progressbar.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
        catch (Exception ParameterException)
        {
            // On the window's thread it opens above the wait box and takes the clicks.
            Invoke(new Action(() => new MessageBoxDP(ParameterException.Message, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog()));
            Progressbar.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    private void buttonDPBack_Click(object sender, EventArgs e)
    {
        // The tools menu opens before Close, so a menu is already on screen when this form goes.
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        ToolsMenuForm toolsMenuForm = new ToolsMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        toolsMenuForm.Visible = true;
        toolsMenuForm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Closing by the cross only opens the tools menu; Close is not called because the form is
        // already closing.
        ToGoWhenBackButtonPressed();
    }

    #region Windows-Vom Form generierter Code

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateFilesForm));
        this.SuspendLayout();
        //
        // DemonstrationVersionExportForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1325, 741);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Name = "DigPilotSoftwareUpdateForm";
        ShowIcon = false;
        Text = "DigPilotSoftwareUpdateForm";
        this.ResumeLayout(false);
    }

    #endregion
}
