/*
 * Builds a window that lists the sites the user has access rights to, loaded once when the form is
 * constructed. Add opens a site preferences form. Details, or a double-click, reloads the one
 * selected site from the database and opens its detail form. Each of these paths then closes this
 * list. Back and the close cross show the existing main menu form again instead of creating a new
 * one.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;

  public sealed class SitesForm : DorneLiaStandardForm
  {
    private IContainer components;
    private ListViewDP _sitesListView;
    private ButtonDP _backButton;
    private ButtonDP _addButton;
    private ButtonDP _detailsButton;

    public SitesForm(ClassDefinitions.UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation posSizeInfo)
      : base(userClass, mainMenuForm, posSizeInfo)
    {
      Text = DigPilotLanguage.Properties.WordsDP.FormNames_SitesForm;

      // An empty default keeps the list valid when the query throws.
      ClassDefinitions.SiteClass[] allSitesThisUserHaveAccessRightsTo = new ClassDefinitions.SiteClass[]{};
      try
      {
        using (var myConn = new System.Data.SqlClient.SqlConnection
          (RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
          myConn.Open();

          // Access is checked against the whole user object, not only a company ID.
          allSitesThisUserHaveAccessRightsTo = SiteOperations.GetAllSitesWhereUserHaveAccessrights(UserClass, myConn);
        }
      }
      catch (System.Data.SqlClient.SqlException exception)
      {
        DatabaseExceptionHandling.HandleSqlException(exception);
      }

      _sitesListView = new ListViewDP(this, false);
        _sitesListView.AddItems(allSitesThisUserHaveAccessRightsTo);

        _backButton = Buttons.GetBackButton(this);
        _backButton.Click += _backButton_Click;
        
        _detailsButton = Buttons.GetDetailsButton(this);
        _detailsButton.Click += _detailsButton_Click;

      _addButton = Buttons.GetAddButton(this);
      _addButton.Click += _addButton_Click;

      // With no sites there is nothing to open, so Details is disabled.
      if (_sitesListView.Items.Count < 1)
      {
        _detailsButton.Enabled = false;
      }
      
      // A double-click still reaches the details handler even when Details is disabled. The
      // selection check inside the handler makes an empty list harmless.
      _sitesListView.DoubleClick += _detailsButton_Click;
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SitesForm));
      this.SuspendLayout();
      // 
      // SitesForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1325, 741);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Name = "SitesForm";
      this.ShowIcon = false;
      this.Text = "SitesForm";
      this.ResumeLayout(false);

    }
    
    private void _backButton_Click(object sender, System.EventArgs e)
    {
       ToGoWhenBackButtonPressed();
       Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
      // Shows the main menu and hides this form. The back button then closes it, while the cross
      // path lets the close that is already in progress finish.
      MainMenuForm.Visible = true;
      MainMenuForm.Activate();
      Visible = false;
    }

    private void _addButton_Click(object sender, System.EventArgs e)
    {
      // The new form receives the same main menu and this form's position and size, so navigation
      // continues from the same place.
      var newSiteForm =
        new SitePreferencesForm(UserClass, MainMenuForm, GetPositionAndSize());

      newSiteForm.Visible = true;
      newSiteForm.Activate();
      Close();
    }

    private void _detailsButton_Click(object sender, System.EventArgs e)
    {
      // Runs only when exactly one row is selected. With zero or several rows selected, nothing
      // happens.
      if (_sitesListView.SelectedIndices.Count == 1)
      {
        try
        {
          // The cast relies on the selected item's Tag holding a SiteClass.
          var site = (ClassDefinitions.SiteClass) _sitesListView.Items[_sitesListView.SelectedIndices[0]].Tag;

          // Access rights are looked up using the site as it was listed, before the reload below.
          var userSiteAccessRights = AccessOperations.GetAccessRightsOfUserOnParticularSite(UserClass, site);

          int numberOfBenchmarks = 0;
          using (var myConn = new System.Data.SqlClient.SqlConnection
            (RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
          {
            myConn.Open();

            // Replaces the listed site with a fresh copy loaded by its ID.
            site = SiteOperations.GetSiteWithNumberOfBenchmarks(site.ID, ref numberOfBenchmarks, myConn);
          }

          var siteDetailsForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), site, userSiteAccessRights);
          siteDetailsForm.Visible = true;
          siteDetailsForm.Activate();
          Close();
        }
        catch (System.Data.SqlClient.SqlException exception)
        {
          // On a database error no detail form opens, and this list stays open.
          DatabaseExceptionHandling.HandleSqlException(exception);
        }
      }
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
      // Returns to the main menu without calling Close, since closing is already under way.
      ToGoWhenBackButtonPressed();
    }
  }
