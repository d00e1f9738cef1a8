/*
 * Screen for exporting a machine-control software update to a folder the user picks. The version
 * label is filled once, when the form is built, from the version number the update operations
 * report for USB updates. An export first clears or creates a target folder below the chosen path.
 * It then runs the copy on a thread-pool thread while a modal wait box shows progress through a
 * shared ProgressWatcher, and the path reaches the worker through the _ExportPath field. The back
 * button and the close cross both lead to the tools menu.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

using ClassDefinitions;

using ObsaLin.Controls.Forms;

using ObsaLin.Controls;
using ObsaLin.Controls.Labels;

using DigPilot.LocalDatabaseOperations;



using DigPilotLanguage.Properties;

using DigPilot.DatabaseOperationsDigPilotCloud;


using DigPilotStringMethods;

using DigPilotIOMethods.ProgressbarHelper;

using System.Text;
using DigPilotIOMethods;
using OperatingSystemMethodsDP;

public sealed class MachineUpdateForm : DorneLiaStandardForm
    {
    private ButtonDP _ButtonBack;
    private ButtonDP _ButtonExport;
    private LabelDP _LabelVersion;
    /// <summary>
    /// Written on the UI thread before the work item is queued, and then read by the worker.
    /// </summary>
    private string _ExportPath;


    private System.ComponentModel.IContainer components;
    /// <summary>
    /// A single dialog instance is created with the form and shown again on each export click.
    /// </summary>
    private System.Windows.Forms.FolderBrowserDialog _FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
    public MachineUpdateForm(UserClass userClass, ObsaLin.Controls.Forms.DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSaLInformation)
        : base(userClass, mainMenuForm, formSaLInformation)
        {
        this.Text = WordsDP.FormNames_SoftwareUpdate;
        _ButtonBack = Buttons.GetBackButton(this);
        _ButtonBack.Click += new EventHandler(_ButtonBack_Click);

        _ButtonExport = Buttons.GetExportButton(this);
        _ButtonExport.Click += new EventHandler(_ButtonExport_Click);

        _LabelVersion = LabelMethods.GetLabelMessageWindow(this);
        // Read once here, so the label does not change while the form stays open.
        _LabelVersion.Text = WordsDP.VersionNumberZalriViaMachineControl + StringDP.EndSentenceWithColonForScreen + SoftwareUpdateOperationsDigPilotMachines.GetVersionNumberForUsbUpdate().ToString();
        }

    private void _ButtonExport_Click(object sender, EventArgs e)
        {
        // OK and Yes both start the export. Cancel or any other result leaves the disk and the
        // form unchanged.
        switch (_FolderBrowserDialog.ShowDialog())
            {
            case DialogResult.OK:
            case DialogResult.Yes:
                {
                _ExportPath = _FolderBrowserDialog.SelectedPath;
                // A fixed subfolder name is appended, so the export goes into its own folder
                // inside the chosen one.
                _ExportPath += StringDecoder.GetString(65833690);
                // An existing export folder is deleted with all its contents first, so files from
                // an earlier export never mix with the new ones.
                if (Directory.Exists(_ExportPath))
                    {
                    Directory.Delete(_ExportPath, true);
                    }
                Directory.CreateDirectory(_ExportPath);
                // One progress step and no extra texts. The wait box owns the ProgressWatcher that
                // the worker reports to.
                SQLWaitMessageBoxDP waitMessageBox = new SQLWaitMessageBoxDP(WordsDP.Downloading, 1, new string[0]);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExportMachineControlUpdate), waitMessageBox.ProgressWatcher);
                // ShowDialog blocks this handler and the form until the worker reports a finished
                // result through the watcher.
                waitMessageBox.ShowDialog();
                }
                break;
            }
        }

    /// <summary>
    /// Runs on the thread pool. It reads _ExportPath, which is set before the work item is queued.
    /// A SqlException or any other error, such as a full disk, is shown and turned into a Failed
    /// result.
    /// </summary>
    private void ExportMachineControlUpdate(object state)
        {
        ProgressWatcher progressWatcher = (ProgressWatcher)state;
        try
            {
            SoftwareUpdateOperationsDigPilotMachines.ExportMachineControlUpdate(_ExportPath, progressWatcher);
            // Success is reported only when the whole export has returned without throwing.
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
            progressWatcher.OnOperationFinished(new OperationFinishedEventArgs(OperationFinishedEventArgs.ResultEnum.Failed));
            }
        }

    private void _ButtonBack_Click(object sender, EventArgs e)
        {
        ToGoWhenBackButtonPressed();
        this.Close();
        }

    /// <summary>
    /// Opens the tools menu at this window's position; the caller closes this form.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
        {
        ToolsMenuForm toolsMenuForm = new ToolsMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        toolsMenuForm.Visible = true;
        toolsMenuForm.Activate();
        }

    /// <summary>
    /// The close cross leads to the tools menu, just as the back button does.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
        {
        ToGoWhenBackButtonPressed();
        }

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateFilesForm));
        this.SuspendLayout();

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDP.EditCompaniesForm;
        this.ShowIcon = false;
        this.Text = StringDP.EditCompaniesForm;
        this.ResumeLayout(false);
        }
    #endregion
    }
