/*
 * The main menu for one site. A grid of large buttons opens site-level forms for plans,
 * documentation, users, accuracy, preferences, benchmarks and the navigation system, and each
 * closes this menu. An info list shows the site's basic details together with its company name.
 * The base form holds the site and the user's access rights on it, and most buttons pass both on
 * to the next form. Back and the close cross return to the list of sites.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.SqlClient;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using JalvaVel;
using DigPilotLanguage.Properties;
using DigPilot.DatabaseOperationsDigPilotCloud;

/// <summary>
/// Summary description for SiteForm.
/// </summary>
public sealed class SiteForm : ObsaLin.Controls.Forms.SitesStandardForm
{
	private ObsaLin.Controls.ButtonDP mBorrningsplanButton;
	private ObsaLin.Controls.ButtonDP mDokumenterButton;
	private ObsaLin.Controls.ButtonDP mPersonalButton;
	private ObsaLin.Controls.ButtonDP mSprakupplasningButton;
	private ObsaLin.Controls.ButtonDP mAccuracyButton;
	private ObsaLin.Controls.ButtonDP mPreferencesButton;
	private ObsaLin.Controls.ButtonDP mBenchmarksButton;
	private ObsaLin.Controls.ButtonDP mNavigeringenssystemButton;
	private ObsaLin.Controls.ButtonDP mTillbakaButton;
	/// <summary>
	/// Stays null unless something assigns it, which is why Dispose checks it before use.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	
	public SiteForm(UserClass pUC,DorneLiaStandardForm pForm,FormSizeAndLocationInformation pFSAI,SiteClass pSC,AccessRightsClass pSARCPAS)
		: base(pUC,pForm,pFSAI,pSC,pSARCPAS)
	{
                this.Text = DigPilotLanguage.Properties.WordsDP.FormNames_SiteForm;
		#region Tillbaka
		mTillbakaButton=ObsaLin.Controls.Buttons.GetBackButton(this);
		mTillbakaButton.Click += new EventHandler(this.mTillbakaPressed);
		#endregion
		#region Övergripandeöversiktsplanerna
		// Every later button is positioned from one created earlier, so this creation order is
		// required. The layout is two columns of four rows: Plans and Documentation, Users and
		// Localisation, Accuracy and Preferences, Benchmarks and Navigation.
		mBorrningsplanButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl,ZalriViaPictures.SitePlan(),WordsDP.Plans,this);
		mBorrningsplanButton.Click += new EventHandler(this.mBorrningsplanPressed);
		#endregion	
		#region DOKUMENTERNA
		mDokumenterButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(mBorrningsplanButton),ZalriViaPictures.Documentation(),WordsDP.Documentation_Documentation,this);
		mDokumenterButton.Click += new EventHandler(this.mDokumenterPressed);
		#endregion
		#region Personalverksamheter
		mPersonalButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(mBorrningsplanButton),ZalriViaPictures.Users(),WordsDP.Users,this);
		mPersonalButton.Click += new EventHandler(this.mPersonalPressed);
		#endregion
		#region Språkupplasningarna
		mSprakupplasningButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(mPersonalButton),ZalriViaPictures.Localisation(),WordsDP.Localisation,this);
		mSprakupplasningButton.Click += new EventHandler(this.mSprakupplasningPressed);
		#endregion
		#region Positioneringsverksamheter
                mAccuracyButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(mPersonalButton),ZalriViaPictures.CoordinateControl(),WordsDP.Accuracy,this);
		mAccuracyButton.Click += new EventHandler(this.mAccuracyPressed);
		#endregion
		#region InformationomLSD
		mPreferencesButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(mSprakupplasningButton),ZalriViaPictures.Preferences(),WordsDP.Preferences,this);
		mPreferencesButton.Click += new EventHandler(this.mPreferencesPressed);
		#endregion
		#region matchareanåtkomsthanteringen
		mBenchmarksButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(mAccuracyButton),ZalriViaPictures.Benchmark(),WordsDP.Benchmarks,this);
		mBenchmarksButton.Click += new EventHandler(this.mBenchmarksPressed);
		#endregion
		#region NavigationsSystemet
		mNavigeringenssystemButton=ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(mBenchmarksButton),ZalriViaPictures.NavigationComputer(),WordsDP.NavigationSystem,this);
		mNavigeringenssystemButton.Click += new EventHandler(this.mNavigeringenssystemPressed);
		#endregion

		// Filled after the buttons exist. The company name is looked up by the site's CompanyID,
		// and a SqlException is handed to the shared handler so the menu still opens.
		ListViewDPInfoWindow LVIWDPInformation=new ListViewDPInfoWindow(this,ListViewDPInfoWindow.ListViewDPInfoType.basicInformationOfSiteForSiteMainMenu);
		try
		{
                      LVIWDPInformation.PopulateListView(SiteClass,CompanyOperations.GetCompanyNameFromID(SiteClass.CompanyID));
		}
		catch(System.Data.SqlClient.SqlException ex1)
		{
                    DatabaseExceptionHandling.HandleSqlException(ex1);
		}
		
		mSprakupplasningButton.Enabled=false;
	}
	
	/// <summary>
	/// The accuracy button opens BenchmarkTestsForm. BenchmarksForm belongs to the benchmarks
	/// button further down.
	/// </summary>
	private void mAccuracyPressed(object sender, System.EventArgs e)
	{
		BenchmarkTestsForm benchmarkTestsForm=new BenchmarkTestsForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
		benchmarkTestsForm.Visible=true;
		benchmarkTestsForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mNavigeringenssystemPressed(object sender, System.EventArgs e)
	{
		SitePositionSystemsForm sitePositionSystemsForm=new SitePositionSystemsForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
		sitePositionSystemsForm.Visible=true;
		sitePositionSystemsForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mBenchmarksPressed(object sender, System.EventArgs e)
	{
		BenchmarksForm benchmarksForm=new BenchmarksForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
		benchmarksForm.Visible=true;
		benchmarksForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mPreferencesPressed(object sender, System.EventArgs e)
	{
		// Unlike the other site forms, SitePreferencesForm gets the site but not the user's access
		// rights on it.
		SitePreferencesForm sitePreferencesForm=new SitePreferencesForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass);
		sitePreferencesForm.Visible=true;
		sitePreferencesForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mSprakupplasningPressed(object sender, System.EventArgs e)
	{
	}
	
	private void mBorrningsplanPressed(object sender, System.EventArgs e)
	{
		// The site's UseFolderStructure flag picks the plans form. With folders, the structure for
		// FolderStructureID is loaded and PlansForm opens at FolderStructureClass.TopLevelID.
		// Without folders, PlansWithoutFoldersForm opens with no folder data.
		if(SiteClass.UseFolderStructure)
		{
			using(SqlConnection connection=new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
			{
				connection.Open();
				// The connection serves only GetFolderStructureFromID. It is disposed when the
				// block ends, after the new form has been shown.
				PlansForm plansForm=new PlansForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite,SiteOperations.GetFolderStructureFromID(SiteClass.FolderStructureID,connection),FolderStructureClass.TopLevelID);
				plansForm.Visible=true;
				plansForm.Activate();
			}
		}
		else
		{
			PlansWithoutFoldersForm plansWithoutFoldersForm=new PlansWithoutFoldersForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
			plansWithoutFoldersForm.Visible=true;
			plansWithoutFoldersForm.Activate();
		}
		// Sits after both branches, so this form closes only once one of the plans forms is
		// visible.
		this.Close();
	}
	
	private void mDokumenterPressed(object sender, System.EventArgs e)
	{
		DocumentationsForm documentationsForm=new DocumentationsForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
		documentationsForm.Visible=true;
		documentationsForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void mTillbakaPressed(object sender, System.EventArgs e)
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	
	/// <summary>
	/// Returns to SitesForm, which is built without this site or its access rights. Closing this
	/// form is left to the caller.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
		SitesForm sitesForm=new SitesForm(UserClass,MainMenuForm,GetPositionAndSize());
		sitesForm.Visible=true;
		sitesForm.Activate();
	}
	
	/// <summary>
	/// This button is labelled Users and opens SiteUsersForm for this site.
	/// </summary>
	private void mPersonalPressed(object sender, System.EventArgs e)
	{
		// Receives this site and the user's access rights on it, like the other site-level forms.
		SiteUsersForm tempSDMDF2=new SiteUsersForm(UserClass,MainMenuForm,GetPositionAndSize(),this.SiteClass,AccessRightsOfUserOnParticularSite);
		tempSDMDF2.Visible=true;
		tempSDMDF2.Activate();
		this.Close();
	}
	
	/// <summary>
	/// Runs while this form is already closing, so it opens the sites list without calling Close.
	/// </summary>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}
	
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SiteForm));
		this.SuspendLayout();
		// 
		// SiteMainToolForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(1325, 741);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "SiteMainToolForm";
		this.ShowIcon = false;
		this.Text = "SiteMainToolForm";
		this.ResumeLayout(false);
	}
}
