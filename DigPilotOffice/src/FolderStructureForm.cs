/*
 * Edits a folder tree one level at a time. Each instance lists the children of one folder ID and
 * lets the user rename that folder, add children, delete children or open a child. It moves
 * between levels by opening a new instance of itself and closing the current one. All instances
 * share one structure object, so renames and deletions carry over as the user moves up and down.
 * Save appears only at the top level. It validates the name, stores a new structure through
 * SiteOperations and, if a combo box was given, adds the structure to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class FolderStructureForm : DorneLiaStandardForm
{
	private System.ComponentModel.IContainer components = null;
	private bool isNew;
	private CompanyClass company;
	private FolderStructureClass folderStructure;
	/// <summary>
	/// The caller's combo box that receives the structure on save. It stays null when the shorter
	/// constructor is used, and then Back at the top level opens the folder-setups form instead of
	/// returning to a caller.
	/// </summary>
	private ComboBoxDP targetComboBox;
	private ButtonDP backButton;
	private ButtonDP saveButton;
	private ButtonDP addButton;
	private ListViewDPCodeList folderListView;
	private Form callerForm;
	private LabelDP nameLabel;
	private TextBoxDP nameTextBox;
	private ButtonDP detailsButton;
	private ButtonDP deleteButton;
	/// <summary>
	/// The folder whose children are listed and whose name the text box edits.
	/// FolderStructureClass.TopLevelID stands for the structure itself.
	/// </summary>
	private long currentFolderId;
	private long companyId;
	private bool isValid;
	private ErrorProvider errorProvider = new ErrorProvider();

	public FolderStructureForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, Form caller, FolderStructureClass structure, CompanyClass companyClass, bool newStructure, ref ComboBoxDP comboBox, long folderId, long companyIdValue) : base(user, mainMenuForm, positionAndSize)
	{
		this.companyId = companyIdValue;
		this.currentFolderId = folderId;
		KeyPreview = true;
		this.targetComboBox = comboBox;
		this.folderStructure = structure;
		this.isNew = newStructure;
		this.company = companyClass;
		Text = WordsDP.FormNames_EnterFolderStructureForm;
		this.callerForm = caller;
		LocationAndSizeMethods.SetInputControls(out nameLabel, out nameTextBox, this, 1);
		nameLabel.Text = WordsDP.Name;
		backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
		saveButton = ObsaLin.Controls.Buttons.GetSaveButton(this, ObsaLin.Controls.Buttons.TypeOfMenuButton.AllwaysCharact);
		addButton = ObsaLin.Controls.Buttons.GetAddButton(this);
		addButton.Click += new EventHandler(AddButton_Click);
		backButton.Click += new EventHandler(BackButton_Click);
		saveButton.Click += new EventHandler(SaveButton_Click);
		this.folderListView = new ListViewDPCodeList(this, 1);
		folderListView.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(nameLabel, backButton);
		folderListView.Location = LocationAndSizeMethods.GetLocationBelowControl(nameLabel);
		PopulateFolders(structure, folderId);
		this.detailsButton = ObsaLin.Controls.Buttons.GetDetailsButton(this);
		detailsButton.Location = LocationAndSizeMethods.GetLocationLeftOfControl(saveButton);
		folderListView.SelectedIndexChanged += new EventHandler(FolderListView_SelectedIndexChanged);
		nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(NameTextBox_Validating);
		detailsButton.Enabled = false;
		detailsButton.Click += new EventHandler(DetailsButton_Click);
		deleteButton = ObsaLin.Controls.Buttons.GetDeleteButton(this);
		deleteButton.Click += new EventHandler(DeleteButton_Click);
		// Lower levels have no Save button. Their names reach the shared structure through
		// StoreName whenever the user navigates away with Details or Back.
		if (this.currentFolderId != FolderStructureClass.TopLevelID)
		{
			saveButton.Visible = false;
		}
		if (this.currentFolderId == FolderStructureClass.TopLevelID)
		{
			nameTextBox.Text = folderStructure.Name;
		}
		else
		{
			nameTextBox.Text = folderStructure.GetNameFromID(currentFolderId);
		}
		deleteButton.Enabled = false;
		folderListView.DoubleClick += new EventHandler(FolderListView_DoubleClick);
	}
	/// <summary>
	/// Same setup as the constructor above, but callerForm, company and targetComboBox stay null.
	/// </summary>
	public FolderStructureForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, FolderStructureClass structure, bool newStructure, long folderId, long companyIdValue) : base(user, mainMenuForm, positionAndSize)
	{
		this.companyId = companyIdValue;
		this.currentFolderId = folderId;
		KeyPreview = true;
		this.folderStructure = structure;
		this.isNew = newStructure;
		Text = WordsDP.FormNames_EnterFolderStructureForm;
		LocationAndSizeMethods.SetInputControls(out nameLabel, out nameTextBox, this, 1);
		nameLabel.Text = WordsDP.Name;
		backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
		saveButton = ObsaLin.Controls.Buttons.GetSaveButton(this, ObsaLin.Controls.Buttons.TypeOfMenuButton.AllwaysCharact);
		addButton = ObsaLin.Controls.Buttons.GetAddButton(this);
		addButton.Click += new EventHandler(AddButton_Click);
		backButton.Click += new EventHandler(BackButton_Click);
		saveButton.Click += new EventHandler(SaveButton_Click);
		this.folderListView = new ListViewDPCodeList(this, 1);
		folderListView.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(nameLabel, backButton);
		folderListView.Location = LocationAndSizeMethods.GetLocationBelowControl(nameLabel);
		PopulateFolders(structure, folderId);
		this.detailsButton = ObsaLin.Controls.Buttons.GetDetailsButton(this);
		detailsButton.Location = LocationAndSizeMethods.GetLocationLeftOfControl(saveButton);
		folderListView.SelectedIndexChanged += new EventHandler(FolderListView_SelectedIndexChanged);
		nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(NameTextBox_Validating);
		detailsButton.Enabled = false;
		detailsButton.Click += new EventHandler(DetailsButton_Click);
		deleteButton = ObsaLin.Controls.Buttons.GetDeleteButton(this);
		deleteButton.Click += new EventHandler(DeleteButton_Click);
		if (this.currentFolderId != FolderStructureClass.TopLevelID)
		{
			saveButton.Visible = false;
		}
		if (this.currentFolderId == FolderStructureClass.TopLevelID)
		{
			nameTextBox.Text = folderStructure.Name;
		}
		else
		{
			nameTextBox.Text = folderStructure.GetNameFromID(currentFolderId);
		}
		deleteButton.Enabled = false;
		folderListView.DoubleClick += new EventHandler(FolderListView_DoubleClick);
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderStructureForm));
		SuspendLayout();
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1325, 741);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		Name = "AddFolderStructureCloudZalriVia";
		ShowIcon = false;
		Text = "AddFolderStructureCloudZalriVia";
		ResumeLayout(false);
	}
	private void PopulateFolders(FolderStructureClass structure, long parentId)
	{
		folderListView.PopulateListView(structure, parentId);
	}
	private void FolderListView_DoubleClick(object sender, EventArgs e)
	{
		if (folderListView.SelectedIndices.Count == 1)
		{
			DetailsButton_Click(sender, e);
		}
	}
	private void DeleteButton_Click(object sender, EventArgs e)
	{
		if (folderListView.SelectedIndices.Count == 0)
		{
			return;
		}
		long folderId = ((FolderStructureClass.FolderStructure) folderListView.Items[folderListView.SelectedIndices[0]].Tag).ID;
		// Finds the sites that use this folder or any subfolder. Distinct leaves each site name
		// once in the warning.
		string[] siteNames = SiteOperations.GetSiteNamesWhereFolderOrSubFoldersIsUsed(folderId, folderStructure);
		siteNames = siteNames.Distinct().ToArray();
		bool proceed = true;
		if (siteNames.Length > 0)
		{
			StringBuilder message = new StringBuilder();
			message.AppendLine(WordsDP.FolderUsedInSites + ", " );
			// Joins the names with commas and no comma after the last one. For sites A, B and C
			// the text reads "A,B,C", followed directly by the delete question.
			for (int i = 0; i < siteNames.Length; i++)
			{
				if (i == siteNames.Length - 1)
				{
					message.Append(siteNames[i]);
					continue;
				}
				message.Append(siteNames[i] + ",");
			}
			message.Append(WordsDP.AreYouSureYouWantToDelete);
			MessageBoxDP messageBox = new MessageBoxDP(message.ToString(), MessageBoxDP.MessageBoxDPButtons.YesNo);
			if (messageBox.ShowDialog() != DialogResult.Yes)
			{
				proceed = false;
			}
		}
		if (proceed)
		{
			// Collects the selected folder and all of its descendants. SiteOperations is called
			// while the structure still holds these folders, then they are removed from the
			// structure and the current level is rebuilt.
			List<long> folderIds = new List<long>();
			folderIds.Add(folderId);
			folderStructure.GetIdsOfSubFolders(folderId, ref folderIds);
			SiteOperations.DeleteFolderAndSubFolder(folderStructure, folderIds.ToArray());
			folderStructure.DeleteFolders(folderIds.ToArray());
			folderListView.Clear();
			PopulateFolders(folderStructure, currentFolderId);
		}
	}
	private void DetailsButton_Click(object sender, EventArgs e)
	{
		if (folderListView.SelectedIndices.Count == 0)
		{
			return;
		}
		// Stores the edited name first, because the child-level instance works on the same
		// structure object and this form then closes.
		StoreName();
		FolderStructureForm form = new FolderStructureForm(UserClass, MainMenuForm, GetPositionAndSize(), callerForm, folderStructure, company, isNew, ref targetComboBox, ((FolderStructureClass.FolderStructure) folderListView.Items[folderListView.SelectedIndices[0]].Tag).ID, companyId);
		form.Visible = true;
		form.Activate();
		Close();
	}
	private void StoreName()
	{
		// Each store stamps the editing user and the company. The text then becomes either the
		// structure's own name (at the top level) or the name of the current folder.
		folderStructure.UserIdChanged = UserClass.ID;
		folderStructure.CompanyID = companyId;
		if (currentFolderId == FolderStructureClass.TopLevelID)
		{
			folderStructure.Name = nameTextBox.Text;
			return;
		}
		folderStructure.SetName(currentFolderId, nameTextBox.Text);
	}
	/// <summary>
	/// Fires on any selection change, including one that clears the selection. Details and Delete
	/// therefore check for an empty selection themselves.
	/// </summary>
	private void FolderListView_SelectedIndexChanged(object sender, EventArgs e)
	{
		detailsButton.Enabled = true;
		deleteButton.Enabled = true;
	}
	private void NameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Names shorter than four characters fail: "abc" (3) is rejected and "abcd" (4) passes. A
		// valid name also needs at least one folder in the current list.
		if (nameTextBox.Text.Length < 4)
		{
			isValid = false;
			errorProvider.SetError(nameTextBox, WordsDP.MustBeAtLeastFourCharacters);
			return;
		}
		errorProvider.SetError(nameTextBox, string.Empty);
		if (folderListView.Items.Count < 1)
		{
			isValid = false;
			errorProvider.SetError(folderListView, "FormAddFolderStructureCloudZalriVia008");
			return;
		}
		isValid = true;
		errorProvider.SetError(folderListView, string.Empty);
	}
	private void AddButton_Click(object sender, EventArgs e)
	{
		AddFolderForm addFolderForm = new AddFolderForm(UserClass, MainMenuForm, GetPositionAndSize(), folderStructure, ref folderListView, currentFolderId, isNew);
		addFolderForm.ShowDialog();
	}
	private void SaveButton_Click(object sender, EventArgs e)
	{
		// Runs the Validating handler on the name box, which sets isValid. If validation fails,
		// the form stays open with the error shown.
		ValidateChildren();
		if (isValid)
		{
			StoreName();
			if (isNew)
			{
				SiteOperations.SaveNewFolderStruct(folderStructure, companyId);
			}
			if (targetComboBox != null)
			{
				// The structure is added and becomes the selected item. With two items already in
				// the list, it lands at index 2.
				targetComboBox.Items.Add(folderStructure);
				targetComboBox.SelectedIndex = targetComboBox.Items.Count - 1;
			}
			ToGoWhenBackButtonPressed();
			Close();
		}
	}
	private void BackButton_Click(object sender, EventArgs e)
	{
		// Only a new structure at the top level offers to save. Yes takes the save path, which
		// leaves only if validation passes. No stores the name and leaves without saving to
		// SiteOperations.
		if (currentFolderId == FolderStructureClass.TopLevelID && isNew)
		{
			MessageBoxDP messageBox = new MessageBoxDP(WordsDP.SaveBeforeExit, MessageBoxDP.MessageBoxDPButtons.YesNo);
			DialogResult result = messageBox.ShowDialog();
			if (result == DialogResult.Yes)
			{
				SaveButton_Click(sender, e);
				return;
			}
		}
		StoreName();
		ToGoWhenBackButtonPressed();
		Close();
	}
	public override void ToGoWhenBackButtonPressed()
	{
		// Below the top level, Back opens a new instance for the parent folder with the same
		// structure, caller, combo box and isNew flag.
		long parentId = folderStructure.GetParentID(currentFolderId);
		if (currentFolderId == FolderStructureClass.TopLevelID)
		{
			if (targetComboBox != null)
			{
				// The caller is shown and re-enabled rather than recreated, so the combo box that
				// Save updated is the one the user sees.
				callerForm.Visible = true;
				callerForm.Activate();
				callerForm.Enabled = true;
				return;
			}
			else
			{
				FolderSetupsForm folderSetupsForm = new FolderSetupsForm(UserClass, MainMenuForm, GetPositionAndSize());
				folderSetupsForm.Visible = true;
				folderSetupsForm.Activate();
				return;
			}
		}
		else
		{
			FolderStructureForm form = new FolderStructureForm(UserClass, MainMenuForm, GetPositionAndSize(), callerForm, folderStructure, company, isNew, ref targetComboBox, parentId, companyId);
			form.Visible = true;
			form.Activate();
			return;
		}
	}
	/// <summary>
	/// Leaves the same way Back does, but without storing the name or offering to save.
	/// </summary>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}
}
