using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

/// <summary>
/// Lists the benchmark points of the current site. Add and Details open BenchmarkForm with the
/// listed points, so that it can refuse a name the site already has.
/// </summary>
public sealed class BenchmarksForm : SitesStandardForm
{
    #region Private fields
    private ListViewDP _itemListView;

    private ButtonDP _backButton;
    private ButtonDP _addButton;
    private ButtonDP _detailsButton;

    private BenchmarkClass[] _benchmarks = new BenchmarkClass[] { };

    private IContainer components;
    #endregion

    #region Constructor
    public BenchmarksForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formLocationAndSize, SiteClass site, AccessRightsClass accessRights)
        : base(user, mainMenuForm, formLocationAndSize, site, accessRights)
    {
        Text = WordsDP.Benchmarks;

        _itemListView = new ListViewDP(this, false);

        _backButton = Buttons.GetBackButton(this);
        _backButton.Click += GoBackToSiteForm;

        _addButton = Buttons.GetAddButton(this);
        _addButton.Click += AddBenchmark;

        _detailsButton = Buttons.GetDetailsButton(this);
        _detailsButton.Click += ShowBenchmarkDetails;

        try
        {
            _benchmarks = DocumentationOperations.GetAllBenchmarks(SiteClass.ID);
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
        }
        _itemListView.AddItems(_benchmarks);

        // With no points there is nothing to open.
        if (_itemListView.Items.Count < 1)
        {
            _detailsButton.Enabled = false;
        }

        _itemListView.DoubleClick += ShowBenchmarkDetails;
    }
    #endregion

    #region Private methods
    private void AddBenchmark(object sender, EventArgs e)
    {
        BenchmarkForm benchmarkForm = new BenchmarkForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite, _benchmarks);
        benchmarkForm.Visible = true;
        benchmarkForm.Activate();
        Close();
    }

    /// <summary>
    /// Does nothing unless exactly one point is selected.
    /// </summary>
    private void ShowBenchmarkDetails(object sender, EventArgs e)
    {
        BenchmarkClass[] selectedBenchmarks = _itemListView.GetSelectedBenchmarks();
        if (selectedBenchmarks.Length == 1)
        {
            BenchmarkForm benchmarkForm = new BenchmarkForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite, selectedBenchmarks[0], _benchmarks);
            benchmarkForm.Visible = true;
            benchmarkForm.Activate();
            Close();
        }
    }

    private void GoBackToSiteForm(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Opens the site form at this form's position and size.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm siteForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        siteForm.Visible = true;
        siteForm.Activate();
    }

    /// <summary>
    /// Closing with the window cross leads where Back does.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
