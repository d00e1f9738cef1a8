using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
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
using System.Windows.Forms;

using DigPilotLanguage.Properties;

/// <summary>
/// This form is used to display the Coordinate Controls.
/// </summary>
public sealed class BenchmarkTestsForm : SitesStandardForm
{
    #region Constructor
    
    /// <summary>
    /// Set up all the buttons and call <see cref="GetData()"/> to get all the needed data from database.
    /// </summary>
    /// <param name="userClass"></param>
    /// <param name="mainMenuForm"></param>
    /// <param name="positionAndSize"></param>
    /// <param name="siteClass"></param>
    /// <param name="accessRights"></param>
    public BenchmarkTestsForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRights)
        : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRights)
    {
        // The title comes from the coordinate-controls resource, so this form shows that caption.
        this.Text = DigPilotLanguage.Properties.WordsDP.FormNames_CoordinateControlsForm;

        ls = new ListViewDP(this, false);

        buttonBack = Buttons.GetBackButton(this);
        buttonBack.Click += new EventHandler(this.buttonBack_Click);

        buttonDetails = Buttons.GetDetailsButton(this);
        buttonDetails.Click += new EventHandler(this.buttonDetails_Click);

        buttonMessage = Buttons.GetMessageButtonSmall(this);
        buttonMessage.Click += new EventHandler(this.buttonMessage_Click);

        // Loading happens before the buttons are disabled below. Whatever GetData sets, both start
        // disabled.
        GetData();

        // Message and details act on one benchmark test. The selection handler enables them only
        // while exactly one row is selected.
        buttonMessage.Enabled = false;
        buttonDetails.Enabled = false;

        buttonReport = Buttons.GetReportButton(this);
        buttonReport.Click += new EventHandler(this.buttonReport_Click);

        ls.SelectedIndexChanged += new EventHandler(this.ls_SelectedIndexChanged);
        ls.DoubleClick += new EventHandler(this.ls_DoubleClick);
    }

    #endregion

    #region Miscellaneous OtherEvents
    
    /// <summary>
    /// Called when a a Coordinate Control has been double-clicked.
    /// </summary>    
    private void ls_DoubleClick(object obj, EventArgs ea)
    {
        // Double-click shares the details path, including its single-selection check.
        OpenMeasuringRoomResults();
    }  
    
    /// <summary>
    /// Open the report form.
    /// </summary>
    private void buttonReport_Click(object obj, EventArgs ea)
    {
        // The report form takes this form's position and size and the same site and access rights.
        // This form then closes, so the report form replaces it.
        SendReportToUsersForm report = new SendReportToUsersForm(UserClass, MainMenuForm, GetPositionAndSize(),SiteClass, AccessRightsOfUserOnParticularSite);
        report.Visible = true;
        report.Activate();
        this.Close();
    }

    /// <summary>
    /// Buttons that needs a single selection to be enabled are disabled.
    /// </summary>
    private void ls_SelectedIndexChanged(object obj, EventArgs ea)
    {
        // Zero or several selected rows both disable the single-row actions.
        if (ls.SelectedIndices.Count == 1)
        {           
            buttonMessage.Enabled = true;
            buttonDetails.Enabled = true;
        }
        else
        {
            buttonMessage.Enabled = false;
            buttonDetails.Enabled = false;
        }
    }

    /// <summary>
    /// Called when a Coordinate Control message button is pressed.
    /// </summary>    
    private void buttonMessage_Click(object obj, EventArgs ea)
    {
        // The click can still arrive without a single selection, so the check is repeated here.
        if (ls.SelectedIndices.Count == 1)
        {
            // The message is addressed to the selected test's LastUnitID only. The cast requires
            // every row's Tag to be a BenchmarkTestClass.
            MessageForm addMessageWindow = new MessageForm(UserClass, MainMenuForm, GetPositionAndSize(), new long[] {((BenchmarkTestClass)(ls.Items[ls.SelectedIndices[0]].Tag)).LastUnitID}, new MessageClass(), false);   
            addMessageWindow.ShowDialog();
        }
    }

    /// <summary>
    /// Called when a Coordinate Control details button is pressed.
    /// </summary>    
    private void buttonDetails_Click(object obj, EventArgs ea)
    {
        OpenMeasuringRoomResults();
    }

    /// <summary>
    /// Open Measuring Room.
    /// </summary>
    private void OpenMeasuringRoomResults()
    {
        if (ls.SelectedIndices.Count == 1)
        {
            CoordinateControlForm resultsFromMeasuringRoom = new CoordinateControlForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite, (BenchmarkTestClass)(ls.Items[ls.SelectedIndices[0]].Tag));
            resultsFromMeasuringRoom.Visible = true;
            resultsFromMeasuringRoom.Activate();
            // Closing after the new form is shown swaps this form for the results form instead of
            // stacking windows.
            this.Close();
        }
    }

    #endregion

    #region Retrieve Data

    /// <summary>
    /// Get a list of all Benchmark Tests and display them in a coordinate control list.
    /// </summary>
    private void GetData()
    {
        try
        {
            // On an SqlException, allBenchmarkTests and the list keep their previous contents.
            // Other exceptions are not caught here.
            allBenchmarkTests = SiteOperations.GetAllBenchMarkTest(SiteClass);
            ls.AddItems(allBenchmarkTests); 

            if (allBenchmarkTests.Length < 1)
            {
                buttonDetails.Enabled = false;          
            }
        }
        catch (SqlException ex)
        {
            DatabaseExceptionHandling.HandleSqlException(ex);
        }        
    }
    #endregion

    #region ButtonClickEvents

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
        // Back and the window cross both lead to the site form.
        SiteForm siteForm = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        siteForm.Visible = true;
        siteForm.Activate();
    }

    #endregion

    #region Cross Pressed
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BenchmarksForm));
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65834721);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65833634);
        this.ResumeLayout(false);
    }
    #endregion

    #region Graphical elements
    private ListViewDP ls;

    private ObsaLin.Controls.ButtonDP buttonBack;
    private ObsaLin.Controls.ButtonDP buttonDetails;
    private ObsaLin.Controls.ButtonDP buttonMessage;
    private ObsaLin.Controls.ButtonDP buttonReport;

    private System.ComponentModel.IContainer components;
    #endregion

    #region Variables
    private BenchmarkTestClass[] allBenchmarkTests;
     #endregion
}
