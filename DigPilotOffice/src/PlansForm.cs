/*
 * Browses one folder of a site's plan folder structure. The user can open subfolders, go back up,
 * upload plan files into the folder, delete or comment on selected plans, and export plans to
 * disk. Moving to another folder opens a new PlansForm with the same folder structure and closes
 * the current one. LoadAndFormatListView keeps _plans as the site's full plan list, which both the
 * upload duplicate check and the exports read. Selection changes drive the details, delete and
 * comments buttons. Exports run on a thread-pool thread that reads fields set before it is queued,
 * while uploads run on the window's thread.
 */
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;

public sealed class PlansForm : SitesStandardForm
{
    #region Private fields
    private ListViewDP _itemListView;

    private ButtonDP _backButton;
    private ButtonDP _exportButton;
    private ButtonDP _uploadButtons;
    private ButtonDP _commentsButton;
    private ButtonDP _deleteButton;
    private ButtonDP _detailsButton;

    /// <summary>
    /// All plans of the site from the last load, not only this folder's; the array is replaced on
    /// each reload.
    /// </summary>
    private PlanClass[] _plans;
    private FolderStructureClass _folderStructureClass;
    /// <summary>
    /// The folder this form shows. It is compared with FolderStructureClass.TopLevelID to block
    /// uploads and to decide where Back leads.
    /// </summary>
    private Int64 _folderID;
    /// <summary>
    /// Filled for a selection export. It holds the plans picked directly, while _allPlans holds the
    /// plans found under the picked folders and _selectedFoldersToExport the picked folders
    /// themselves.
    /// </summary>
    private PlanClass[] _plansSelectedToExport;
    private PlanClass[] _allPlans;
    private string _exportPath;
    /// <summary>
    /// Chooses which SiteOperations export ExportPlans calls; set before the work item is queued.
    /// </summary>
    private bool _exportACompleteFolderStructure;
    private FolderStructureClass.FolderStructure[] _selectedFoldersToExport;
    private IContainer components;
    /// <summary>
    /// Kept as a field, so every upload in this form reuses the same file dialog instance.
    /// </summary>
    private OpenFileDialog _openPlansDialog = new OpenFileDialog();
	#endregion
    #region Constructor
    public PlansForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formLocationAndSize, SiteClass site, AccessRightsClass accessRights, FolderStructureClass folderStr, Int64 folderID)
        : base(user, mainMenuForm, formLocationAndSize, site, accessRights)
    {
        _folderID = folderID;
        _folderStructureClass = folderStr;
        Text = WordsDP.FormNames_PlansForm;

        _itemListView = new ListViewDP(this, false);

        _backButton = Buttons.GetBackButton(this);
        _backButton.Click += GoBackToManageSitesForm;

        _uploadButtons = Buttons.GetAddButton(this);
        _uploadButtons.Click += UploadPlans;

        _deleteButton = Buttons.GetDeleteButton(this);
        _deleteButton.Click += DeleteSelectedPlans;

        _exportButton = Buttons.GetExportButton(this);
        _exportButton.Click += ExportSelectedPlans;

        _detailsButton = Buttons.GetDetailsButton(this);
        _detailsButton.Click += OpenDetails;
        // Placed left of the export button and kept off until exactly one folder is selected.
        _detailsButton.Location = LocationAndSizeMethods.GetLocationLeftOfControl(_exportButton);
        _detailsButton.Enabled = false;

        _commentsButton = Buttons.GetCommentButton(this);
        _commentsButton.Click += OpenComments;
        _commentsButton.Enabled = false;

        // The load runs before delete is forced off, because VerifyListContents enables delete for
        // any non-empty list. After that, only a selection made up of plans turns it back on.
        LoadAndFormatListView();

        // At the top level nothing can be uploaded, so the add button stays off.
        if (_folderID == FolderStructureClass.TopLevelID)
        {
            _uploadButtons.Enabled = false;
        }
        _deleteButton.Enabled = false; //first off
        _itemListView.SelectedIndexChanged += _listView_SelectedIndexChanged;
        _itemListView.MouseDoubleClick += _listView_MouseDoubleClick;
    }

    private void OpenComments(object sender, EventArgs e)
    {
        // Uses the first selected item. The button is only enabled when all selected items are
        // plans, so with several selected only the first one's comments open.
        PlanCommentForm commentForm = new PlanCommentForm(UserClass, MainMenuForm, GetPositionAndSize(), (PlanClass)_itemListView.SelectedItems[0].Tag);
        commentForm.ShowDialog();
    }

    private void _listView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        // Double-clicking acts only where the details button would, which means on a single
        // selected folder.
        if (_detailsButton.Enabled)
            OpenDetails(sender, new EventArgs());
    }

    private void _listView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // All three button states are recomputed from the current selection on every change.
        SetDetailsButtonEnabled();
        SetDeleteButtonEnabled();
        SetCommentsButtonEnabled();
    }

    /// <summary>
    /// Enabled only when at least one item is selected, every selected item is a plan and the user
    /// has site administration rights. Any selected folder disables it. With nothing selected the
    /// loop does not run and the result is false.
    /// </summary>
    private void SetDeleteButtonEnabled()
    {
        bool deleteEnabled = false;

        for (int i = 0; i < _itemListView.SelectedIndices.Count; i++)
        {
            if (_itemListView.Items[_itemListView.SelectedIndices[i]].Tag is PlanClass)
            {
                deleteEnabled = true;
            }
            else
            {
                deleteEnabled = false;
                break;
            }
        }
        // The rights check is applied after the selection loop, so a user without site
        // administration rights never gets delete from any selection.
        _deleteButton.Enabled = deleteEnabled && AccessRightsOfUserOnParticularSite.SiteAdministration;
    }

    /// <summary>
    /// Same rule as delete without the rights check: on only when the selection is not empty and
    /// holds nothing but plans.
    /// </summary>
    private void SetCommentsButtonEnabled()
    {
        bool commEnabled = false;

        for (int i = 0; i < _itemListView.SelectedIndices.Count; i++)
        {
            if (_itemListView.Items[_itemListView.SelectedIndices[i]].Tag is PlanClass)
            {
                commEnabled = true;
            }
            else
            {
                commEnabled = false;
                break;
            }
        }
        _commentsButton.Enabled = commEnabled;
    }
    #endregion
    #region Private methods
    private void SetDetailsButtonEnabled()
    {
        // Details means opening a folder, so it needs exactly one selected item and that item must
        // be a folder. Two selected folders keep it off.
        if (_itemListView.SelectedIndices.Count == 1)
        {
            if (_itemListView.Items[_itemListView.SelectedIndices[0]].Tag is FolderStructureClass.FolderStructure)
            {
                _detailsButton.Enabled = true;
            }
            else
            {
                _detailsButton.Enabled = false;
            }
        }
        else
        {
            _detailsButton.Enabled = false;
        }
    }

    private void OpenDetails(object sender, EventArgs e)
    {
        // Relies on SetDetailsButtonEnabled having allowed the call, so the first selected tag is
        // a folder.
        FolderStructureClass.FolderStructure folder =
            (FolderStructureClass.FolderStructure)_itemListView.Items[_itemListView.SelectedIndices[0]].Tag;
        GoIntoFolder(folder.ID);
    }

    private void GoIntoFolder(Int64 folderID)
    {
        // The new form gets the same folder structure and this form's position and size, and this
        // form closes once it is shown.
        PlansForm plans = new PlansForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite, _folderStructureClass, folderID);
        plans.Visible = true;
        plans.Activate();
        Close();
    }

    private void VerifyListContents()
    {
        // Enables both buttons for any non-empty list, then drops delete for users without site
        // administration rights on this site.
        if (_itemListView.Items.Count < 1)
        {
            _exportButton.Enabled = false;
            _deleteButton.Enabled = false;
        }
        else
        {
            _deleteButton.Enabled = true;
            _exportButton.Enabled = true;
        }

        if (!AccessRightsOfUserOnParticularSite.SiteAdministration)
        {
            _deleteButton.Enabled = false;
        }
    }

    private void ExportSelectedPlans(object sender, EventArgs e)
    {
        // Yes exports the whole folder structure with every plan of the site. No exports only the
        // current selection. Cancel does nothing, since the switch has no case for it.
        MessageBoxDP chooseDialog = new MessageBoxDP(WordsDP.ExportEverything, MessageBoxDP.MessageBoxDPButtons.YesNoCancel);
        DialogResult choiceDialog = chooseDialog.ShowDialog();
        switch (choiceDialog)
        {
            case DialogResult.Yes:
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                folderDialog.Description = WordsDP.ChooseFolderToExportTo;
                DialogResult result = folderDialog.ShowDialog();
                if (result == DialogResult.OK || result == DialogResult.Yes)
                {
                    // Flag and path are set before queuing because ExportPlans reads them on the
                    // pool thread.
                    _exportACompleteFolderStructure = true;
                    _exportPath = folderDialog.SelectedPath;

                    // This wait box counts and names every plan of the site.
                    SQLWaitMessageBoxDP waitMessages = new SQLWaitMessageBoxDP(WordsDP.Downloading, _plans.Length, PlanClass.GetStringArray(_plans));
                    ThreadPool.QueueUserWorkItem(ExportPlans, waitMessages.ProgressWatcher);
                    DialogResult waitDialog = waitMessages.ShowDialog();
                    if (waitDialog != DialogResult.OK) return;
                }
                else
                {
                    return;
                }
                break;
            case DialogResult.No:
                // With nothing selected, the No choice does nothing.
                if (_itemListView.SelectedIndices.Count > 0)
                {
                    FolderBrowserDialog folderDialog2 = new FolderBrowserDialog();
                    folderDialog2.Description = WordsDP.ChooseFolderToExportTo;
                    DialogResult result2 = folderDialog2.ShowDialog();
                    if (result2 == DialogResult.OK || result2 == DialogResult.Yes)
                    {
                        List<FolderStructureClass.FolderStructure> folders = new List<FolderStructureClass.FolderStructure>();
                        List<PlanClass> plans = new List<PlanClass>();

                        // Each selected tag is sorted into plans or folders; a tag that is neither
                        // is skipped.
                        for (int i = 0; i < _itemListView.SelectedIndices.Count; i++)
                        {
                            if (_itemListView.Items[_itemListView.SelectedIndices[i]].Tag is PlanClass)
                            {
                                plans.Add((PlanClass)_itemListView.Items[_itemListView.SelectedIndices[i]].Tag);
                            }
                            if (_itemListView.Items[_itemListView.SelectedIndices[i]].Tag is FolderStructureClass.FolderStructure)
                            {
                                folders.Add((FolderStructureClass.FolderStructure)_itemListView.Items[_itemListView.SelectedIndices[i]].Tag);
                            }
                        }

                        _plansSelectedToExport = plans.ToArray();

                        // The list is emptied and refilled with whatever
                        // GetAllPlansInFolderAndSubFolder returns from _plans for each selected
                        // folder. Example: plan A and folder F selected, with that call returning
                        // B and C for F, gives _plansSelectedToExport [A],
                        // _selectedFoldersToExport [F] and _allPlans [B, C].
                        plans.Clear();

                        _selectedFoldersToExport = folders.ToArray();

                        for (int i = 0; i < folders.Count; i++)
                        {
                            plans.AddRange(_folderStructureClass.GetAllPlansInFolderAndSubFolder(folders[i], _plans));
                        }

                        _allPlans = plans.ToArray();

                        _exportPath = folderDialog2.SelectedPath;
                        _exportACompleteFolderStructure = false;

                        // At this point plans holds only the plans gathered from the selected
                        // folders, so the wait box is sized and labelled from those.
                        SQLWaitMessageBoxDP waitMessages2 = new SQLWaitMessageBoxDP(WordsDP.Downloading, plans.Count, PlanClass.GetStringArray(plans.ToArray()));
                        ThreadPool.QueueUserWorkItem(ExportPlans, waitMessages2.ProgressWatcher);
                        waitMessages2.ShowDialog();
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Runs on a thread-pool thread and picks the export from _exportACompleteFolderStructure. The
    /// outcome is reported to the wait box through OnOperationFinished.
    /// </summary>
    private void ExportPlans(Object arg)
    {
        ProgressbarHelper.ProgressWatcher progressWatcher = (ProgressbarHelper.ProgressWatcher)arg;

        try
        {
            if (_exportACompleteFolderStructure)
            {
                SiteOperations.ExportWholeFolderStructure(_folderStructureClass, _plans, progressWatcher, _exportPath, SiteClass);
            }
            else
            {
                // Directly selected plans, plans under selected folders and the folders themselves
                // are passed separately.
                SiteOperations.ExportFolderAndPlans(_allPlans, _plansSelectedToExport, _selectedFoldersToExport,
                                                    _folderStructureClass, _exportPath, progressWatcher);
            }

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

            // Invoke blocks until the message box closes, so Failed is reported only after the
            // user has seen the error.
            progressWatcher.OnOperationFinished(new ProgressbarHelper.OperationFinishedEventArgs(ProgressbarHelper.OperationFinishedEventArgs.ResultEnum.Failed));
        }
    }


    private void LoadAndFormatListView()
    {
        try
        {
            // Fetches the site's plans, then hands the whole list, the folder structure and the
            // current folder ID to the list view.
            _plans = SiteOperations.GetAllPlans(SiteClass.ID, true);
            _itemListView.AddItems(_plans, _folderStructureClass, _folderID);
            VerifyListContents();
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
        }
    }

    private void DeleteSelectedPlans(object sender, EventArgs e)
    {
        MessageBoxDP deleteWarning = new MessageBoxDP(WordsDP.AreYouSureYouWantToDelete + "?", MessageBoxDP.MessageBoxDPButtons.YesNo);
        if (deleteWarning.ShowDialog() == DialogResult.Yes)
        {
            try
            {
                // Delete is only enabled when every selected item is a plan. The list is cleared
                // before the reload.
                SiteOperations.DeletePlan(_itemListView.GetSelectedPlanClasses());
                _itemListView.Items.Clear();
                LoadAndFormatListView();
            }
            catch (SqlException ex)
            {
                DatabaseExceptionHandling.HandleSqlException(ex);
            }
        }

    }

    private void GoBackToManageSitesForm(object sender, EventArgs e)
    {
        // From the top level, Back returns to the site form.
        if (_folderID == FolderStructureClass.TopLevelID)
        {
            ToGoWhenBackButtonPressed();
            Close();
            return;
        }

        //search in which folder we need to go
        long folderID = 0;
        // Finds the current folder's parent by scanning every folder. The loop does not stop at a
        // match, so the last folder with this ID decides, and if none matches folderID stays 0.
        // Example: current folder 7 with ParentID 3 opens a PlansForm for folder 3.
        for (int i = 0; i < _folderStructureClass.Folders.Count; i++)
        {
            FolderStructureClass.FolderStructure folder = _folderStructureClass.Folders[i];
            if (folder.ID == _folderID)
            {
                folderID = _folderStructureClass.Folders[i].ParentID;
            }
        }

        GoIntoFolder(folderID);

    }

    /// <summary>
    /// Opens the site form but does not close this one; the callers do that.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm mnsf = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        mnsf.Visible = true;
        mnsf.Activate();
    }

    private void UploadPlans(object sender, EventArgs e)
    {
        try
        {
            _openPlansDialog.Multiselect = true;
            DialogResult result = _openPlansDialog.ShowDialog();
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                // First pass: existing[i] marks files whose base name already names a plan in this
                // folder and folder setup. Example: a file Plan.v2.pdf is checked under the name
                // Plan.v2.
                bool[] existing = new bool[_openPlansDialog.FileNames.Length];
                bool[] overwrite = new bool[_openPlansDialog.FileNames.Length];
                for (int i = 0; i < _openPlansDialog.FileNames.Length; i++)
                {
                    PlanClass plan = new PlanClass();
                    existing[i] = CheckIfPlanAlreadyExist(ref plan, Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i]));
                }

                //Check for duplicates among the selected plans
                for (int i=0; i<_openPlansDialog.FileNames.Length;i++)
                {
					// The inner loop starts at i but skips i itself. Of several files with one
					// base name, only the later ones are marked, and the first keeps its own
					// result. Example: a.pdf, a.dwg, b.pdf with nothing stored gives existing
					// [false, true, false].
					for (int ii = i; ii < _openPlansDialog.FileNames.Length; ii++)
                    {
						if (Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i]) == Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[ii]))
                        {
                            if (i != ii)
                            {
								existing[ii] = true;
                            }
                        }
                    }
                }
                // After a for-all answer, breakForeach stops further prompts while the loop keeps
                // running, so later new files still get overwrite true in the else branch.
                bool breakForeach = false;

                // Starts as Ignore, so a batch with no conflicts is uploaded. Afterwards it holds
                // the last answer, and only Cancel, which also ends the loop, stops the upload.
                DialogResult continueCancelCommand = DialogResult.Ignore;

                for (int i = 0; i < existing.Length; i++)
                {
                    if (existing[i] && !breakForeach)
                    {
                        MessageBoxDP planAlreadyExists = new MessageBoxDP(Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i]) + WordsDP.AlreadyExistOverwrite + "?", MessageBoxDP.MessageBoxDPButtons.YesNo, MessageBoxDP.CheckBoxDPTypes.YesForAll);
                        continueCancelCommand = planAlreadyExists.ShowDialog();
                        switch (continueCancelCommand)
                        {
                            case DialogResult.Yes:
                                overwrite[i] = true;
                                break;
                            case DialogResult.No:
                                overwrite[i] = false;
                                break;
                            // Yes for all also sets overwrite for new files from here on, which
                            // they would get anyway.
                            case DialogResult.OK: //means yes for all
                                breakForeach = true;
                                for (int ii = i; ii < overwrite.Length; ii++)
                                {
                                    overwrite[ii] = true; //overwrite for all
                                }
                                break;
                            // No for the rest clears overwrite only for existing files from here
                            // on; new files later in the list still get true below.
                            case DialogResult.Abort: //means no for remaining ones
                                breakForeach = true;
                                for (int ii = i; ii < overwrite.Length; ii++)
                                {
                                    if (existing[ii])
                                    {
                                        overwrite[ii] = false;
                                    }
                                }
                                break;
                            case DialogResult.Cancel:
                                MessageBoxDP messageCancel = new MessageBoxDP(WordsDP.NoFilesWillBeImported, MessageBoxDP.MessageBoxDPButtons.OK);
                                messageCancel.ShowDialog();
                                // Setting i past the end ends the prompt loop.
                                i = existing.Length;
                                break;
                        }
                    }
                    else if (!existing[i])
                    {
                        overwrite[i] = true;
                    }
                }

                if (continueCancelCommand != DialogResult.Cancel)
                {
                    // plans, FileNames, existing and overwrite are parallel arrays indexed by file
                    // position, and all four are passed together below.
                    PlanClass[] plans = new PlanClass[overwrite.Length];
                    for (int i = 0; i < plans.Length; i++)
                    {
                        // Existing plans are looked up again so their stored record is reused,
                        // then moved to this folder and folder setup. A file that only repeats
                        // the name of an earlier file of the selection shares that file's plan,
                        // which its insert gives an ID.
                        if (existing[i])
                        {
                            PlanClass existingPlan = new PlanClass();
                            // FindIndex returns the first file with this base name, which lies
                            // before i, so that slot of plans is already filled.
                            if (!CheckIfPlanAlreadyExist(ref existingPlan, Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i])))
                                existingPlan = plans[Array.FindIndex(_openPlansDialog.FileNames, file => Path.GetFileNameWithoutExtension(file) == Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i]))];
                            existingPlan.FolderID = _folderID;
                            existingPlan.FolderSetupID = _folderStructureClass.ID;
                            plans[i] = existingPlan;
                        }
                        else
                        {
                            plans[i] = new PlanClass();
                            plans[i].SiteID = SiteClass.ID;
                            plans[i].Name = Path.GetFileNameWithoutExtension(_openPlansDialog.FileNames[i]);
                            plans[i].FileExtension = Path.GetExtension(_openPlansDialog.FileNames[i]);
                            plans[i].FolderID = _folderID;
                            plans[i].FolderSetupID = _folderStructureClass.ID;
                        }
                    }
                    // The whole batch is stored in one call.
                    SiteOperations.UpdateAndInsertPlans(plans, _openPlansDialog.FileNames, existing, overwrite, UserClass.ID);
                }
            }
            // Runs whether or not files were chosen, after clearing the list.
            _itemListView.Items.Clear();
            LoadAndFormatListView();
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
        }
    }

    /// <summary>
    /// Linear scan of _plans. A plan matches only with exactly the same name in this folder and
    /// this folder setup, and the first match is returned through existingPlan. Plans with the same
    /// name elsewhere do not count.
    /// </summary>
    private bool CheckIfPlanAlreadyExist(ref PlanClass existingPlan, string planName)
    {
        for (int i = 0; i < _plans.Length; i++)
        {
            if (_plans[i].Name == planName && _plans[i].FolderID == _folderID && _plans[i].FolderSetupID == _folderStructureClass.ID)
            {
                existingPlan = _plans[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only opens the site form; it does not call Close.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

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
    #endregion
}
