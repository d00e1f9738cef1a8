/*
 * Lists the companies returned for the signed-in user's company ID, and turns each button into a
 * move to another form. The constructor runs one query on a connection it opens itself. A
 * SqlException goes to the shared handler, and the list is then filled from an empty array. Back,
 * the close cross, add and details each open the next form at this form's current position and
 * size. Every handler except the cross also closes this form.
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

/// <summary>
/// Summary description for CompanyManagementForm.
/// </summary>
public sealed class CompanyManagementForm : ObsaLin.Controls.Forms.DorneLiaStandardForm
{
	private System.ComponentModel.IContainer components;
	private ObsaLin.Controls.ListViewDP mCompaniesListView;
	private ObsaLin.Controls.ButtonDP mTillbakaButton;
	private ObsaLin.Controls.ButtonDP mAddNewButton;
	private ObsaLin.Controls.ButtonDP mInformationAboutButton;
	
	public CompanyManagementForm(UserClass pUC,DorneLiaStandardForm pMainMenuForm,FormSizeAndLocationInformation pFSAI) 
		: base(pUC,pMainMenuForm,pFSAI)
	{
                this.Text = DigPilotLanguage.Properties.WordsDP.FormNames_CompaniesForm;
		// Starts as an empty array so the list view below still gets a valid array when the query
		// throws.
		CompanyClass[] TempCompanyClasses=new CompanyClass[0];
		try
		{
			using(SqlConnection TempCon=new SqlConnection(DigPilot.DatabaseOperationsDigPilotCloud.RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
			{
				TempCon.Open();
				// The using block disposes the connection as soon as this single query returns.
				TempCompanyClasses=DigPilot.DatabaseOperationsDigPilotCloud.CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(UserClass.CompanyID,TempCon);
			}
		}
		catch(SqlException tempException)
		{
			DigPilot.DatabaseOperationsDigPilotCloud.DatabaseExceptionHandling.HandleSqlException(tempException);
		}
		
		mCompaniesListView=new ObsaLin.Controls.ListViewDP(this,false);
		mCompaniesListView.AddItems(TempCompanyClasses,false);
		
		#region Tillbaka
		mTillbakaButton=ObsaLin.Controls.Buttons.GetBackButton(this);
		mTillbakaButton.Click += new EventHandler(this.OnTillbakaPressed);
		#endregion
		#region Lagga till
		mAddNewButton=ObsaLin.Controls.Buttons.GetAddButton(this);
		mAddNewButton.Click += new EventHandler(this.OnLaggaTillPressed);
		#endregion
		#region Information om
		mInformationAboutButton=ObsaLin.Controls.Buttons.GetDetailsButton(this);
		mInformationAboutButton.Click += new EventHandler(this.OnInformationOmPressed);
		#endregion
		
		// A double-click goes through the same handler as the details button, so it also needs
		// exactly one selected row.
		mCompaniesListView.DoubleClick +=new EventHandler(OnInformationOmPressed);
	}
	
	#region Windows Form Designer generated code
	
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
		this.SuspendLayout();
		// 
		// TheUsersCompaniesForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(781, 581);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = "TheUsersCompaniesForm";
		this.ShowIcon = false;
		this.Text = "TheUsersCompaniesForm";
		this.ResumeLayout(false);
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
	#endregion
	
	private void OnInformationOmPressed(object sender, System.EventArgs e)
	{
		// With no row selected or with several rows selected, the handler does nothing and this
		// form stays open.
		if(mCompaniesListView.SelectedIndices.Count==1)
		{
			// The selected row's Tag must hold a CompanyClass. Only its ID is read, and
			// CompanyMenuForm gets the object that GetCompanyFromID returns for that ID, not the
			// object stored in the row.
			CompanyMenuForm tempCompany=new CompanyMenuForm(UserClass,MainMenuForm,GetPositionAndSize(),DigPilot.DatabaseOperationsDigPilotCloud.CompanyOperations.GetCompanyFromID(((CompanyClass)mCompaniesListView.Items[mCompaniesListView.SelectedIndices[0]].Tag).ID));
			tempCompany.Visible=true;
			tempCompany.Activate();//tvingar över fokus till denna form
			this.Close();
		}
	}
	
	private void OnLaggaTillPressed(object sender, System.EventArgs e)
	{
		CompanyDetailForm tempCompanyDetailForm=new CompanyDetailForm(UserClass,MainMenuForm,GetPositionAndSize());
		tempCompanyDetailForm.Visible=true;
		tempCompanyDetailForm.Activate();//tvingar över fokus till denna form
		this.Close();
	}
	
	private void OnTillbakaPressed(object sender, System.EventArgs e)
	{
		ToGoWhenBackButtonPressed();
		this.Close();
	}
	
	/// <summary>
	/// Receives FormClosingEventArgs, so it runs while this form is already closing. That is why it
	/// opens the menu but does not call Close.
	/// </summary>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
	}
	
	/// <summary>
	/// Opens CloudMenuForm with the same user and main menu at this form's position and size.
	/// Closing this form is left to the caller.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
		CloudMenuForm tempMenyform=new CloudMenuForm(UserClass,MainMenuForm,GetPositionAndSize());
		tempMenyform.Visible=true;
		tempMenyform.Activate();
	}
}
