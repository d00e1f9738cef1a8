using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;

using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot;
using DigPilot.GnssPositioning;

using ClassDefinitions;

using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;


using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using Buttons = ObsaLin.Controls.Buttons;

using DigPilotLanguage.Properties;

/// <summary>
/// This form is used to display the plans.
/// </summary>
public sealed class PlansWithoutFoldersForm : SitesStandardForm
{
    #region Constructor

    /// <summary>
    /// Set up all the buttons and call <see cref="Initialize"/> to get the plan info. from the database.
    /// </summary>    
    /// <param name="userClass"></param>
    /// <param name="mainMenuForm"></param>
    /// <param name="positionAndSize"></param>
    /// <param name="siteClass"></param>
    /// <param name="accessRights"></param>
    public PlansWithoutFoldersForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRights)
        : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRights)
    {
        // The title comes from the plans-form resource.
        this.Text = DigPilotLanguage.Properties.WordsDP.FormNames_PlansForm;

        ls = new ListViewDP(this, false);

        buttonBack = Buttons.GetBackButton(this);
        buttonBack.Click += new EventHandler(this.buttonBack_Click);

        buttonAdd = Buttons.GetAddButton(this);
        buttonAdd.Click += new EventHandler(this.buttonAdd_Click);

        buttonDelete = Buttons.GetDeleteButton(this);
        buttonDelete.Click += new EventHandler(this.buttonDelete_Click);

        buttonComment = Buttons.GetCommentButton(this);
        buttonComment.Click += new EventHandler(this.buttonComment_Click);

        buttonExport = Buttons.GetExportButton(this);
        buttonExport.Click += new EventHandler(this.buttonExport_Click);

        Initialize();
    }
    #endregion

    #region Misc events

    /// <summary>
    /// Called when a plan comment button is pressed.
    /// </summary>
    private void buttonComment_Click(object obj, EventArgs ea)
    {        
        // The button follows the row count, so the click does nothing with no row selected. Only
        // the first selected plan is commented.
        if (ls.SelectedItems.Count > 0)
        {
            PlanCommentForm commentWindow = new PlanCommentForm(UserClass, MainMenuForm, GetPositionAndSize(), (PlanClass)ls.SelectedItems[0].Tag);
            commentWindow.ShowDialog();
        }
    }

    /// <summary>
    /// Enables/disables buttons
    /// </summary>
    private void ButtonEnabler()
    {       
        // Export, delete and comment follow whether the list has rows, not the current selection.
        if (ls.Items.Count < 1)
        {
            buttonExport.Enabled = false;
            buttonDelete.Enabled = false;
            buttonComment.Enabled = false;
        }
        else
        {
            buttonComment.Enabled = true;
            buttonExport.Enabled = true;
            buttonDelete.Enabled = true;
        }

        // adminstrator instellingen
        if (!AccessRightsOfUserOnParticularSite.SiteAdministration)
        {
            // This check runs last, so without site administration rights delete stays disabled
            // even when plans exist.
            buttonDelete.Enabled = false;
        }
    }

   

    /// <summary>
    /// Called when the export button is pressed.
    /// </summary>
    private void buttonExport_Click(object obj, EventArgs ea)
    {
        if (ls.SelectedIndices.Count > 0)
        {
            FolderBrowserDialog openFolder = new FolderBrowserDialog();
            openFolder.Description = DigPilotLanguage.Properties.WordsDP.ChooseFolderToExportTo;
            // Yes is accepted as well as OK.
            switch (openFolder.ShowDialog())
            {
                case DialogResult.OK:
                case DialogResult.Yes:
                    {
                        // Selected plans and folder are stored in fields because the worker thread
                        // reads them after this handler returns.
                        planClasses = ls.GetSelectedPlanClasses();
                        selFolder = openFolder.SelectedPath;
                        SQLWaitMessageBoxDP downloadWindow = new SQLWaitMessageBoxDP(DigPilotLanguage.Properties.WordsDP.Downloading, planClasses.Length, PlanClass.GetStringArray(planClasses));
                        ProgressbarHelper.ProgressWatcher progressWatcher = downloadWindow.ProgressWatcher;
                        // The work is queued before ShowDialog, because ShowDialog blocks this
                        // handler while the download runs on a thread-pool thread.
                        System.Threading.ThreadPool.QueueUserWorkItem(o => Download(progressWatcher));
                        downloadWindow.ShowDialog();
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Runs off the UI thread and reports its outcome through progressWatcher. The success path,
    /// the SqlException path and the path of any other error all signal a finished result.
    /// </summary>
    void Download(ProgressbarHelper.ProgressWatcher progressWatcher)
    {
        try
        {
            SiteOperations.ExportPlan(planClasses, selFolder, progressWatcher);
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
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }

    /// <summary>
    /// Get plans and display them in the list.
    /// </summary>
    private void Initialize()
    {
        try
        {
            // allPlanClasses is the cache that CheckPlanExistence compares against, so it must be
            // reloaded after every add or delete.
            allPlanClasses = SiteOperations.GetAllPlans(SiteClass.ID, false);
            ls.AddItems(allPlanClasses);           
            ButtonEnabler();
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex); 
        }
    }

    /// <summary>
    /// Called when the delete button is pressed.
    /// 
    /// Confirmation form is opened, if the result is "Yes" then selected plans are deleted from server.
    /// </summary>
    private void buttonDelete_Click(object obj, EventArgs ea)
    {
        // Every selected plan is deleted after one confirmation.
        MessageBoxDP confirmation = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.AreYouSureYouWantToDelete + StringDecoder.GetString(65832968), MessageBoxDP.MessageBoxDPButtons.YesNo);

        if (confirmation.ShowDialog() == DialogResult.Yes)
        {
            try
            {
                SiteOperations.DeletePlan(ls.GetSelectedPlanClasses());
                // The list is emptied before reloading so its rows come only from the fresh query.
                ls.Items.Clear();
                Initialize();
            }
            catch (SqlException ex)
            {
                DatabaseExceptionHandling.HandleSqlException(ex); 
            }
        }
    }

    /// <summary>
    /// Called when the back button is pressed.
    /// </summary>
    private void buttonBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// <see cref="ObsaLin.Controls.Forms.StandardForm.ToGoWhenBackButtonPressed()"/>
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm siteForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        siteForm.Visible = true;
        siteForm.Activate();
    }

    /// <summary>
    /// Called when the `add` button button is pressed.
    /// </summary>
    private void buttonAdd_Click(object sender, EventArgs e)
    {
        try
        {
            // Several files can be imported at once. All arrays below are indexed in FileNames
            // order.
            openFile.Multiselect = true;
            DialogResult openResult = openFile.ShowDialog();
            if (openResult == DialogResult.OK || openResult == DialogResult.Yes)
            {

                bool[] existBoolArray = new bool[openFile.FileNames.Length];
                bool[] overwriteBoolArray = new bool[openFile.FileNames.Length];
                for (int j = 0; j < openFile.FileNames.Length; j++)
                {
                    PlanClass exists = new PlanClass();
                    // Names are compared without extension and case-sensitively. "plan.dxf"
                    // matches an existing plan named "plan".
                    existBoolArray[j] = CheckPlanExistence(ref exists, Path.GetFileNameWithoutExtension(openFile.FileNames[j]));
                }

                for (int j = 0; j < openFile.FileNames.Length; j++)
                {
                    for (int k = j; k < openFile.FileNames.Length; k++)
                    {
                        // A base name that repeats within the selection marks every later copy as
                        // existing. For A.txt, B.txt, A.csv with no A on the site, the flags
                        // become [false, false, true].
                        if (Path.GetFileNameWithoutExtension(openFile.FileNames[j]) == Path.GetFileNameWithoutExtension(openFile.FileNames[k]) && j != k)
                        {
                            existBoolArray[k] = true;
                        }
                    }
                }

                bool overwriteExist = false;
                // Ignore is the starting value, so an import with no clashes passes the Cancel
                // check below.
                DialogResult result = DialogResult.Ignore;
                for (int j = 0; j < existBoolArray.Length; j++)
                {
                    // Once a to-all answer is given, no further prompts are shown.
                    if (existBoolArray[j] && !overwriteExist)
                    {
                        MessageBoxDP overwriteWindow = new MessageBoxDP(Path.GetFileNameWithoutExtension(openFile.FileNames[j]) + DigPilotLanguage.Properties.WordsDP.AlreadyExistOverwrite + StringDecoder.GetString(65832968), MessageBoxDP.MessageBoxDPButtons.YesNoAllAbortCancel, MessageBoxDP.CheckBoxDPTypes.ShowCheckBox);
                        result = overwriteWindow.ShowDialog();
                        switch (result)
                        {
                            case DialogResult.Yes:
                                overwriteBoolArray[j] = true;
                                break;
                            case DialogResult.No:
                                overwriteBoolArray[j] = false;
                                break;
                            case DialogResult.OK: // -> dialogbox presented "no" and "yes to all" was pressed
                                overwriteExist = true;
                                // Yes-to-all marks this file and every later one for overwrite.
                                for (int k = j; k < overwriteBoolArray.Length; k++)
                                {
                                    overwriteBoolArray[k] = true;
                                }
                                break;
                            case DialogResult.Abort: // -> dialogbox presented "no" and "none to all" was pressed
                                overwriteExist = true;
                                // None-to-all clears overwrite only for the later files flagged as
                                // existing.
                                for (int k = j; k < overwriteBoolArray.Length; k++)
                                {
                                    if (existBoolArray[k])
                                    {
                                        overwriteBoolArray[k] = false;
                                    }
                                }
                                break;
                            case DialogResult.Cancel: // -> cancel was chosen, no file will be imported
                                MessageBoxDP cancelWindow = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.NoFilesWillBeImported, MessageBoxDP.MessageBoxDPButtons.NoYes);
                                cancelWindow.ShowDialog();
                                // Setting j to the length ends the loop. result stays Cancel, so
                                // nothing is sent below.
                                j = existBoolArray.Length;
                                break;
                        }
                    }
                    else if (!existBoolArray[j])
                    {
                        // Reached for files without a clash; after a to-all answer the later
                        // files that clash keep that answer.
                        overwriteBoolArray[j] = true;
                    }
                }
                if (result != DialogResult.Cancel)
                {
                    PlanClass[] sitePlanClasses = new PlanClass[overwriteBoolArray.Length];                    
                    for (int j = 0; j < sitePlanClasses.Length; j++)
                    {
                        if (existBoolArray[j])
                        {
                            PlanClass planClass = new PlanClass();
                            // An existing plan reuses its cached PlanClass so the update targets
                            // that record; a file that only repeats the name of an earlier file
                            // of the selection shares that file's plan, which its insert gives an
                            // ID. New files get site, name and extension from the path.
                            if (!CheckPlanExistence(ref planClass, Path.GetFileNameWithoutExtension(openFile.FileNames[j])))
                                planClass = sitePlanClasses[Array.FindIndex(openFile.FileNames, file => Path.GetFileNameWithoutExtension(file) == Path.GetFileNameWithoutExtension(openFile.FileNames[j]))];
                            sitePlanClasses[j] = planClass;
                        }
                        else
                        {
                            sitePlanClasses[j] = new PlanClass();
                            sitePlanClasses[j].SiteID = SiteClass.ID;
                            sitePlanClasses[j].Name = Path.GetFileNameWithoutExtension(openFile.FileNames[j]);
                            sitePlanClasses[j].FileExtension = Path.GetExtension(openFile.FileNames[j]);
                        }
                    }
                    // The plans, file names, existence flags and overwrite flags are parallel
                    // arrays of the same length.
                    SiteOperations.UpdateAndInsertPlans(sitePlanClasses, openFile.FileNames, existBoolArray, overwriteBoolArray, UserClass.ID);
                }
            }
            // The list is reloaded even when the dialog or the import was cancelled.
            ls.Items.Clear();
            Initialize();
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex); 
        }
    }

    /// <summary>
    /// Check if the plan already exist.
    /// </summary>  
    /// <param name="planName">Name of the plan.</param>
    /// <param name="exists">Reference to the plan.</param>
    /// <returns>True if exist; false otherwise.</returns>
    private bool CheckPlanExistence(ref PlanClass exists, string planName)
    {
        // The first plan with an exact name match wins. On a miss, exists is left unchanged.
        foreach (PlanClass plan in allPlanClasses) 
        {
            if (plan.Name == planName)
            {
                exists = plan;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// <see cref="SitesStandardForm.OnCrossPressed"/>
    /// </summary>   
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
    #endregion

    #region Templates methods
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlansWithoutFoldersForm));
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65834754);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65833634);
        this.ResumeLayout(false);
    }
    #endregion

    #region Graphical elements
    private ListViewDP ls;

    private ButtonDP buttonBack;
    private ButtonDP buttonAdd;
    private ButtonDP buttonDelete;
    private ButtonDP buttonComment;
    private ButtonDP buttonExport;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Used to select the plan files to import.
    /// </summary>
    private OpenFileDialog openFile = new OpenFileDialog();
    #endregion

    #region Variables
    private PlanClass[] allPlanClasses;
    private PlanClass[] planClasses;
    private string selFolder;
    #endregion
}
