/*
 * Creates a new site or edits an existing one: the constructor without a SiteClass starts with
 * defaults, and the one taking a SiteClass loads that site's values once the controls exist. Both
 * open one connection. InitializeFormComponents uses it to fill the company, code-list and
 * folder-structure combos, and SetPreviousInput uses it when editing to select the stored choices.
 * mCompanies holds the companies in the same order as the owner combo, and every handler finds the
 * owner through that shared index. The code-list and folder-structure combos are reloaded for the
 * selected company and each starts with a placeholder that means none. Saving validates the name,
 * copies the selections into mProj and creates or updates the site; ToGoWhenBackButtonPressed then
 * opens the next form before this one closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotStringMethods;
using DigPilotIOMethods;
using DigPilot.Global;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using System.Data.SqlClient;

//This form is used when creating and editing new Site preferences
public sealed class SitePreferencesForm : DorneLiaStandardForm
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	//Declaration of variables
	//--------------------------------------
	private CompanyClass[] mCompanies;
	private ButtonDP btnBack, btnSave;
	private LabelDP lblName;
	private TextBoxDP tbName;
	private LabelDP lblOwnerCompany;
	private ComboBoxDP cbOwnerCompany;
	private LabelDP lblStatus;
	private ComboBoxDP cbStatuses;
	private LabelDP lblDocHandling;
	private ComboBoxDP cbChooseCodeList;
	private LabelDP lblBenchmarking;
	private ComboBoxDP cbSynchBenchmarks;
	private LabelDP lblDocSynch;
	private ComboBoxDP cbSynchDocumentation;
	private LabelDP lblExportDocFileFormat;
	private ComboBoxDP cbDocumentationAsExportedFormat;
	private ButtonDPList btnAddCodeList, btnChangeCodeList, btnAddFolderStructure, btnChangeFolderStructure;
	/// <summary>
	/// Null for a new site until btnSave_Click creates it; when editing, it is the site passed in,
	/// which save changes in place and the back navigation hands on.
	/// </summary>
	private SiteClass mProj;
	private LabelDP lblFolderStructure;
	private ComboBoxDP cbFolderStructure;

	/// <summary>
	/// Reset to true by btnSave_Click and cleared by txtSiteName_Validating when the name is empty
	/// or, for a new site, already taken; saving goes ahead only while it stays true.
	/// </summary>
	private bool mbNoError = true;
	private ErrorProvider mep = new ErrorProvider();

	/// <summary>
	/// Cleared only by the editing constructor. It decides between create and update on save,
	/// whether the duplicate-name check runs, and which form the back navigation opens.
	/// </summary>
	private bool mbNewSite = true;

	//--------------------------------------

	//Constructors

	public SitePreferencesForm(UserClass Us, DorneLiaStandardForm MenuForm, FormSizeAndLocationInformation PaS)//New Site
		:base(Us, MenuForm, PaS)
	{
		// One connection serves all the loading the constructor does and is closed when the using
		// block ends, so the event handlers below open their own.
		using (SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
		{
			conn.Open();

			this.Text = WordsDP.FormNames_NewSiteForm;

			InitializeFormComponents(conn);
		}
	}

	public SitePreferencesForm(UserClass Us, DorneLiaStandardForm MenuForm, FormSizeAndLocationInformation PaS, SiteClass proj)//Editing old Site
		:base(Us, MenuForm, PaS)
	{
		using (SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
		{
			conn.Open();

			mbNewSite = false;

			this.Text = WordsDP.FormNames_SitePreferencesForm;

			mProj = proj;

			InitializeFormComponents(conn);
			// Must follow InitializeFormComponents, since it selects items in combos that method
			// fills and reads the mCompanies array it loads.
			SetPreviousInput(conn);
		}
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(SitePreferencesForm));
		this.SuspendLayout();
		// 
		// SitePreferencesForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoScroll = true;
		this.ClientSize = new System.Drawing.Size(781, 581);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "SitePreferencesForm";
		this.ShowIcon = false;
		this.Text = "SitePreferencesForm";
		this.ResumeLayout(false);

	}

	private void SetPreviousInput(SqlConnection conn)
	{
		tbName.Text = mProj.Name;
		int i;
		int pos = 0;
		//Getting status right
		i = 0;
		// Each enum combo was filled from Enum.GetValues in the same order, so the position of the
		// stored value in that sequence is its combo index. For example, a status that comes third
		// gives i = 2 and selects index 2; if nothing matches, pos stays 0.
		foreach (SiteStatus statusEnum in Enum.GetValues(typeof(SiteStatus)))
		{
			if (statusEnum == mProj.SiteStatus)
			{
				pos = i;
				break;
			}
			i++;
		}
		cbStatuses.SelectedIndex = pos;

		//Getting benchmark check frequency right
		i = 0;
		foreach (SiteClass.HowOftenToCheckBenchmarksEnum enumLong in Enum.GetValues(typeof(SiteClass.HowOftenToCheckBenchmarksEnum)))
		{
			if (enumLong == mProj.HowOftenToCheckBenchmarks)
			{
				pos = i;
				break;
			}
			i++;
		}
		cbSynchBenchmarks.SelectedIndex = pos;

		i = 0;
		foreach (SiteClass.HowOftenToAutoSyncDocumentationEnum enumLong in Enum.GetValues(typeof(SiteClass.HowOftenToAutoSyncDocumentationEnum)))
		{
			if (enumLong == mProj.HowOftenToAutoSyncDocumentation)
			{
				pos = i;
				break;
			}
			i++;
		}
		cbSynchDocumentation.SelectedIndex = pos;

		pos = 0;
		i = 0;
		foreach (SiteClass.DocumentationFormatToExportEnum enumLong in Enum.GetValues(typeof(SiteClass.DocumentationFormatToExportEnum)))
		{
			if (enumLong == mProj.DocumentationFormatToExport)
			{
				pos = i;
				break;
			}
			i++;
		}
		cbDocumentationAsExportedFormat.SelectedIndex = pos;

		// mCompanies and cbOwnerCompany share the same order, so index i maps directly. Changing the
		// owner raises cbCompany_SelectedIndexChanged, which reloads the code-list and
		// folder-structure combos for that company, so this must come before the two selections
		// below.
		for (i = 0; i < mCompanies.Length; i++)
		{
			if (mCompanies[i].ID == mProj.CompanyID)
			{
				cbOwnerCompany.SelectedIndex = i;
				break;
			}
		}

		// SiteClass does not carry the code list here, so whether one is used and its ID come from
		// the database by site ID. The ID is matched against the list just reloaded for the owner
		// company, and with no match the placeholder at index 0 stays selected.
		if (DocumentationOperations.UseCodeList(mProj.ID, conn))
		{
			long CodeListID = DocumentationOperations.GetCodeListID(mProj.ID, conn);
			for (int y = 0; y < cbChooseCodeList.Items.Count; y++)
			{
				if (CodeListID == ((CodeListClass)cbChooseCodeList.Items[y]).ID)
				{
					cbChooseCodeList.SelectedIndex = y;
					break;
				}
			}
		}

		// SiteClass carries the folder structure itself, and the same lookup by ID is used; with
		// no match the no-folder-structure placeholder stays selected.
		if (mProj.UseFolderStructure)
		{
			for (int y = 0; y < cbFolderStructure.Items.Count; y++)
			{
				if (mProj.FolderStructureID == ((FolderStructureClass)cbFolderStructure.Items[y]).ID)
				{
					cbFolderStructure.SelectedIndex = y;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds and labels the input rows, wires the buttons, then loads data: companies come first
	/// because the code-list and folder-structure combos are filled for the selected company.
	/// </summary>
	private void InitializeFormComponents(SqlConnection conn)
	{
		// Each call creates the label and input control through out parameters, plus the add and
		// change buttons in the calls for 4 and 8, so these fields stay null until this runs.
		LocationAndSizeMethods.SetInputControls(out lblName, out tbName, this, 1);
		LocationAndSizeMethods.SetInputControls(out lblOwnerCompany, out cbOwnerCompany, this, 2);
		LocationAndSizeMethods.SetInputControls(out lblStatus, out cbStatuses, this, 3);
		LocationAndSizeMethods.SetInputControls(out lblDocHandling, out cbChooseCodeList, out btnAddCodeList, out btnChangeCodeList, this, 4);
		LocationAndSizeMethods.SetInputControls(out lblDocSynch, out cbSynchDocumentation, this, 5);
		LocationAndSizeMethods.SetInputControls(out lblExportDocFileFormat, out cbDocumentationAsExportedFormat, this, 6);
		LocationAndSizeMethods.SetInputControls(out lblBenchmarking, out cbSynchBenchmarks, this, 7);
		LocationAndSizeMethods.SetInputControls(out lblFolderStructure, out cbFolderStructure, out btnAddFolderStructure, out btnChangeFolderStructure, this, 8);

		btnAddCodeList.Click += new EventHandler(btnAddCodeList_Click);
		btnChangeCodeList.Click += new EventHandler(btnChangeCodeList_Click);
		btnAddFolderStructure.Click += new EventHandler(btnAddFolderStructure_Click);
		btnChangeFolderStructure.Click += new EventHandler(btnChangeFolderStructure_Click);

		lblName.Text = WordsDP.Name;
		lblOwnerCompany.Text = WordsDP.Company;
		lblStatus.Text = WordsDP.Status;
		lblFolderStructure.Text = WordsDP.FolderStructure;
		lblDocHandling.Text = WordsDP.DocumentationSetup;
		lblBenchmarking.Text = WordsDP.HowOftenToCheckBenchmarks;
		lblDocSynch.Text = WordsDP.HowOftenToAutoSyncDocumentation;
		lblExportDocFileFormat.Text = WordsDP.DocumentationFormatToExport;

		btnBack = Buttons.GetBackButton(this);
		btnBack.Click += new EventHandler(btnBack_Click);
		
		btnSave = ObsaLin.Controls.Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.MENUFORM);
		btnSave.Click += new EventHandler(btnSave_Click);

		try
		{
			// Every mCompanies[cbOwnerCompany.SelectedIndex] in this form relies on mCompanies having the same
			// order as the company combo items added below.
			mCompanies = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(UserClass.CompanyID, conn);
		}
		catch (SqlException excp)
		{
			// On a database error the form still opens, with an empty owner list and the code-list
			// and folder-structure combos left unfilled.
			mCompanies = new CompanyClass[0];
			DatabaseExceptionHandling.HandleSqlException(excp);
		}
		
		foreach (CompanyClass comp in mCompanies)
		{
			cbOwnerCompany.Items.Add(comp.Name);
		}
		// Subscribed before index 0 is selected below, so that selection already runs the handler
		// that reloads the two dependent combos.
		cbOwnerCompany.SelectedIndexChanged += new EventHandler(cbCompany_SelectedIndexChanged);

		foreach (SiteStatus enumLongAlt2 in Enum.GetValues(typeof(SiteStatus)))
		{
			cbStatuses.AddItem(enumLongAlt2);
		}

		cbStatuses.SelectedIndex = 1;

		if (cbOwnerCompany.Items.Count > 0)
		{
			cbOwnerCompany.SelectedIndex = 0;
		}

		if (cbOwnerCompany.Items.Count > 0)
		{
			UpdateDocumentsListComboBox(conn);
			UpdateFolderStructureComboBox(conn);
		}
		cbOwnerCompany.SelectedIndexChanged += new EventHandler(cbCompany_SelectedIndexChanged);
		tbName.Validating += new CancelEventHandler(txtSiteName_Validating);
		tbName.Focus();
		// The schedule and format combos default to their first enum value; SetPreviousInput
		// overrides this when editing.
		foreach (SiteClass.HowOftenToCheckBenchmarksEnum col in Enum.GetValues(typeof(SiteClass.HowOftenToCheckBenchmarksEnum)))
		{
			cbSynchBenchmarks.AddItem(col);
		}
		cbSynchBenchmarks.SelectedIndex = 0;

		foreach (SiteClass.HowOftenToAutoSyncDocumentationEnum col in Enum.GetValues(typeof(SiteClass.HowOftenToAutoSyncDocumentationEnum)))
		{
			cbSynchDocumentation.AddItem(col);
		}
		cbSynchDocumentation.SelectedIndex = 0;

		foreach (SiteClass.DocumentationFormatToExportEnum col in Enum.GetValues(typeof(SiteClass.DocumentationFormatToExportEnum)))
		{
			cbDocumentationAsExportedFormat.AddItem(col);
		}
		cbDocumentationAsExportedFormat.SelectedIndex = 0;
	}

	#region EventHandlers

	/// <summary>
	/// Index 0 is the no-code-list placeholder, so editing needs a real list at index 1 or higher.
	/// The list is fetched again by ID, the combo is passed by reference together with this form,
	/// and this form hides while the entry form is shown.
	/// </summary>
	private void btnChangeCodeList_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
		{
			conn.Open();

			if (cbChooseCodeList.SelectedIndex >= 1)
			{
				CodeListEntryForm mgc = new CodeListEntryForm(UserClass, this.MainMenuForm, GetPositionAndSize(), this,
																DocumentationOperations.GetCodeListFromID(((CodeListClass)cbChooseCodeList.Items[cbChooseCodeList.SelectedIndex]).ID, conn),
															mCompanies[cbOwnerCompany.SelectedIndex], false, ref cbChooseCodeList);
				mgc.Visible = true;
				mgc.Activate();
				this.Visible = false;
			}
		}
	}

	/// <summary>
	/// Works like the code-list edit for folder structures; the entry form also gets
	/// FolderStructureClass.TopLevelID and the owner company's ID.
	/// </summary>
	private void btnChangeFolderStructure_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
		{
			conn.Open();

			if (cbFolderStructure.SelectedIndex >= 1)
			{
				FolderStructureForm mgc = new FolderStructureForm(UserClass, this.MainMenuForm, GetPositionAndSize(), this, SiteOperations.GetFolderStructureFromID(((FolderStructureClass)cbFolderStructure.Items[cbFolderStructure.SelectedIndex]).ID, conn), mCompanies[cbOwnerCompany.SelectedIndex], false, ref cbFolderStructure, FolderStructureClass.TopLevelID, mCompanies[cbOwnerCompany.SelectedIndex].ID);

				mgc.Visible = true;
				mgc.Activate();
				this.Visible = false;
			}
		}
	}

	/// <summary>
	/// Rebuilds the combo for the currently selected owner, so cbOwnerCompany must have a
	/// selection. The first item is a placeholder with CodeListClass.IdWhenNotSet and OnlyForList
	/// set, which saving and the change button treat as no code list.
	/// </summary>
	private void UpdateDocumentsListComboBox(SqlConnection conn)
	{
		cbChooseCodeList.Items.Clear();

		CodeListClass NoCodeList = new CodeListClass(CodeListClass.IdWhenNotSet);
		NoCodeList.Name = WordsDP.No + ": " + WordsDP.DocumentationSetup;
		NoCodeList.OnlyForList = true;

		cbChooseCodeList.Items.Add(NoCodeList);

		cbChooseCodeList.Items.AddRange(DocumentationOperations.GetAllCodeLists(mCompanies[cbOwnerCompany.SelectedIndex].ID, conn));
		cbChooseCodeList.SelectedIndex = 0;
	}
	/// <summary>
	/// Same pattern as UpdateDocumentsListComboBox; here the placeholder uses
	/// FolderStructureClass.TopLevelID as its ID, and OnlyForList marks it as no folder structure.
	/// </summary>
	private void UpdateFolderStructureComboBox(SqlConnection conn)
	{         
		cbFolderStructure.Items.Clear();

		FolderStructureClass NoFolderStructure = new FolderStructureClass(FolderStructureClass.TopLevelID);
		NoFolderStructure.Name = WordsDP.No + ": " + WordsDP.FolderStructure;
		NoFolderStructure.OnlyForList = true;

		cbFolderStructure.Items.Add(NoFolderStructure);
		cbFolderStructure.Items.AddRange(SiteOperations.GetAllFolderStructures(mCompanies[cbOwnerCompany.SelectedIndex].ID, conn));
		cbFolderStructure.SelectedIndex = 0;
	}

	/// <summary>
	/// Opens its own connection, because it also runs long after the constructor's connection is
	/// closed.
	/// </summary>
	private void cbCompany_SelectedIndexChanged(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
		{
			conn.Open();

			UpdateDocumentsListComboBox(conn);
			UpdateFolderStructureComboBox(conn);
		}

		// A count below 2 means only the placeholder exists, so there is nothing to change. For
		// example, a company with one code list gives 2 items and shows the button.
		if (cbChooseCodeList.Items.Count < 2)
		{
			btnChangeCodeList.Visible = false;
		}
		else
		{
			btnChangeCodeList.Visible = true;
		}
		if (cbFolderStructure.Items.Count < 2)
		{
			btnChangeFolderStructure.Visible = false;
		}
		else
		{
			btnChangeFolderStructure.Visible = true;
		}
	}

	/// <summary>
	/// Starts the entry form with a fresh code list carrying CodeListClass.IdWhenNotSet, passing
	/// true where the change handler passes false; this form hides until it is shown again.
	/// </summary>
	private void btnAddCodeList_Click(object sender, EventArgs e)
	{
		CodeListEntryForm mgc = new CodeListEntryForm(UserClass, this.MainMenuForm, GetPositionAndSize(), this, new CodeListClass(CodeListClass.IdWhenNotSet), mCompanies[cbOwnerCompany.SelectedIndex], true, ref cbChooseCodeList);

		mgc.Visible = true;
		mgc.Activate();
		this.Visible = false;
	}

	/// <summary>
	/// Folder-structure counterpart of btnAddCodeList_Click, also passing TopLevelID and the owner
	/// company's ID.
	/// </summary>
	private void btnAddFolderStructure_Click(object sender, EventArgs e)
	{
		FolderStructureForm pfs = new FolderStructureForm(UserClass, this.MainMenuForm, GetPositionAndSize(), this,
			new FolderStructureClass(FolderStructureClass.TopLevelID), mCompanies[cbOwnerCompany.SelectedIndex], true, 
			ref cbFolderStructure, FolderStructureClass.TopLevelID, mCompanies[cbOwnerCompany.SelectedIndex].ID);

		pfs.Visible = true;
		pfs.Activate();
		this.Visible = false;
	}

	/// <summary>
	/// Runs when focus leaves the name box and from ValidateChildren in btnSave_Click. It only
	/// records errors through mep and mbNoError and never cancels e. The duplicate check uses the
	/// selected owner company and is skipped when editing, so an existing site can keep its own
	/// name.
	/// </summary>
	private void txtSiteName_Validating(object sender, CancelEventArgs e)
	{
		try
		{
			if (tbName.Text.Length < 1)
			{
				mep.SetError(tbName, DigPilotLanguage.Properties.WordsDP.NameNeedToBeFilledIn);
				mbNoError = false;
			}
			else if (SiteOperations.DoesSiteNameExist(tbName.Text, mCompanies[cbOwnerCompany.SelectedIndex].ID) && mbNewSite)
			{
				mep.SetError(tbName, DigPilotLanguage.Properties.WordsDP.NameExists);
				mbNoError = false;
			}
			else
			{
				mbNoError = mbNoError;
				mep.SetError(tbName, string.Empty);
			}
		}
		catch (SqlException excp)
		{
			// A database failure is reported and leaves mbNoError as it was.
			DatabaseExceptionHandling.HandleSqlException(excp);
		}
	}

	/// <summary>
	/// The form is disabled while saving and re-enabled on each path that keeps it open: failed
	/// validation, or a database error while creating.
	/// </summary>
	private void btnSave_Click(object sender, EventArgs e)
	{
		this.Enabled = false;

		//Validating name information
		mbNoError = true;
		// ValidationConstraints.None validates every child, which runs txtSiteName_Validating so
		// that mbNoError reflects the current name.
		this.ValidateChildren(ValidationConstraints.None);
		if (mbNoError)
		{
			if (mbNewSite)
			{
				// A new site gets a fresh SiteClass; when editing, the passed-in object is changed
				// in place.
				mProj = new SiteClass();
			}
			mProj.CompanyID = mCompanies[cbOwnerCompany.SelectedIndex].ID;
			mProj.SiteStatus = (SiteStatus)cbStatuses.ObjectArrayOfItems[cbStatuses.SelectedIndex];
			mProj.HowOftenToCheckBenchmarks = (SiteClass.HowOftenToCheckBenchmarksEnum)cbSynchBenchmarks.ObjectArrayOfItems[cbSynchBenchmarks.SelectedIndex];
			mProj.HowOftenToAutoSyncDocumentation = (SiteClass.HowOftenToAutoSyncDocumentationEnum)cbSynchDocumentation.ObjectArrayOfItems[cbSynchDocumentation.SelectedIndex];
			mProj.DocumentationFormatToExport = (SiteClass.DocumentationFormatToExportEnum)cbDocumentationAsExportedFormat.ObjectArrayOfItems[cbDocumentationAsExportedFormat.SelectedIndex];
			mProj.Name = tbName.Text;

			// The placeholder at index 0 has OnlyForList set. Choosing it turns the folder
			// structure off and leaves FolderStructureID as it was.
			if (((FolderStructureClass)cbFolderStructure.Items[cbFolderStructure.SelectedIndex]).OnlyForList == false)
			{
				mProj.FolderStructureID = ((FolderStructureClass)cbFolderStructure.Items[cbFolderStructure.SelectedIndex]).ID;
				mProj.UseFolderStructure = true;
			}
			else
			{
				mProj.UseFolderStructure = false;
			}

			mProj.NorthIsX = true;

			bool UseCodeList = false;
			// codeList keeps IdWhenNotSet unless a real code list is selected.
			CodeListClass codeList = new CodeListClass(CodeListClass.IdWhenNotSet);
			if (((CodeListClass)cbChooseCodeList.Items[cbChooseCodeList.SelectedIndex]).OnlyForList == false)
			{
				codeList = (CodeListClass)cbChooseCodeList.Items[cbChooseCodeList.SelectedIndex];
				UseCodeList = true;
			}
			// Create uses a separate call when a code list is chosen, while update always passes a
			// code list whose ID is IdWhenNotSet when none is chosen.
			if (mbNewSite)
			{
				try
				{
					if (!UseCodeList)
					{
						SiteOperations.CreateNewSite(mProj);
					}
					else
					{
						SiteOperations.CreateNewSiteWithCode(mProj, codeList);
					}
				}
				catch(SqlException excp)
				{
					// Nothing was stored, so the form stays open with the user's input.
					this.Enabled = true;
					DatabaseExceptionHandling.HandleSqlException(excp);
					return;
				}
			}
			else
			{
				if (!UseCodeList)
				{
					codeList.ID = CodeListClass.IdWhenNotSet;
				}
				SiteOperations.UpdateSiteWithCode(mProj, codeList);
			}

			//This function is for correctly resetting the form before going back to the previous
			ToGoWhenBackButtonPressed();

			// The next form is opened before this one closes; when editing, it receives mProj, so
			// it shows the values just saved.
			this.Close();
			
		}
		else
		{
			this.Enabled = true;
		}
	}

	#endregion

	private void btnBack_Click(object sender, EventArgs e)
	{
		// Detaching the name check first means that leaving the form no longer sets name errors or
		// looks up existing site names.
		tbName.Validating -= new CancelEventHandler(txtSiteName_Validating);
		
		ToGoWhenBackButtonPressed();
		this.Close();
	}

	#region GoBack

	/// <summary>
	/// A new site returns to the sites list. An edited site returns to its own site form, with the
	/// user's access rights on it looked up again.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
		//Going back
		if (mbNewSite)
		{
			SitesForm sitesForm = new SitesForm(UserClass, MainMenuForm, GetPositionAndSize());
			sitesForm.Visible = true;
			sitesForm.Activate();
		}
		else
		{
			SiteForm siteForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), mProj, AccessOperations.GetAccessRightsOfUserOnParticularSite(UserClass, mProj));
			siteForm.Visible = true;
			siteForm.Activate();
		}
	}

	/// <summary>
	/// Closing with the window's close button leads to the same form as Back.
	/// </summary>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}
	#endregion
}
