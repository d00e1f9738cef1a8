/*
 * Builds a window that lists the companies the signed-in user's company has access rights to. The
 * list is loaded from the office database when the form is constructed, and statistics are added
 * to it before display. Both the back button and the window's close cross open the software menu
 * in this form's place.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;

  public sealed class CompaniesForm : DorneLiaStandardForm
  {
    private IContainer components;
    private ListViewDP _companiesListView;
    private ButtonDP _backButton;

    public CompaniesForm(ClassDefinitions.UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize)
			: base(userClass, mainMenuForm, positionAndSize)
		{
      Text = DigPilotLanguage.Properties.WordsDP.FormNames_CompaniesForm;

		  // Starts as an empty array, so a failed query still fills the list view with zero items
		  // rather than null.
		  var companiesOnServer = new ClassDefinitions.CompanyClass[]{};
      try
			{
          using (var myConn = new System.Data.SqlClient.SqlConnection
				(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
			  {
			    myConn.Open();

          // Access is looked up by the user's company ID, not by the user.
          companiesOnServer = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(UserClass.CompanyID, myConn);

          // The array is passed by ref, so the stats call may change the entries or replace the
          // whole array before it is shown.
          CompanyOperations.GetCompanyStats(ref companiesOnServer);
			  }
			}
		  catch (System.Data.SqlClient.SqlException exception)
		  {
        // After a database error the form still opens, with an empty list.
        DatabaseExceptionHandling.HandleSqlException(exception);
		  }

		  _companiesListView = new ListViewDP(this, false);
      _companiesListView.AddItems(companiesOnServer, true);

		  _backButton = Buttons.GetBackButton(this);
		  _backButton.Click += _backButton_Click;
		}

	  protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    [DebuggerNonUserCode()]
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompaniesForm));
      this.SuspendLayout();
      // 
      // AllAccessRightsHavingCompaniesForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(781, 581);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "AllAccessRightsHavingCompaniesForm";
      this.ShowIcon = false;
      this.Text = "AllAccessRightsHavingCompaniesForm";
      this.ResumeLayout(false);

    }

    private void _backButton_Click(object sender, System.EventArgs e)
    {
      // Opens the software menu first, then closes this form.
      ToGoWhenBackButtonPressed();
      Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
      // Uses the same navigation as the back button but does not call Close, because the form is
      // already in the closing path.
      ToGoWhenBackButtonPressed();
    }


    public override void ToGoWhenBackButtonPressed()
    {
      // Hands this form's position and size to the menu form.
      var accessRightForm = new SoftwareMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
      accessRightForm.Visible = true;
      accessRightForm.Activate();
    }
	}
