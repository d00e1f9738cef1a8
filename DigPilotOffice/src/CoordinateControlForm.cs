using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;

/// <summary>
/// Defines the <see cref="CoordinateControlForm" />
/// </summary>
public sealed class CoordinateControlForm : SitesStandardForm
{
    ////Members:

    #region private members
    /// <summary>
    /// Defines the components
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Defines the listViewInformation
    /// </summary>
    private ListViewDP listViewInformation;

    /// <summary>
    /// Defines the backButton
    /// </summary>
    private ButtonDP backButton;

    /// <summary>
    /// Defines the messageButton
    /// </summary>
    private ButtonDP messageButton;

    /// <summary>
    /// Defines the benchmarkTestClass
    /// </summary>
    private BenchmarkTestClass benchmarkTestClass;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CoordinateControlForm"/> class.
    /// </summary>
    /// <param name="userClass">The userClass<see cref="UserClass"/></param>
    /// <param name="mainMenuForm">The mainMenuForm<see cref="DorneLiaStandardForm"/></param>
    /// <param name="positionAndSize">The positionAndSize<see cref="FormSizeAndLocationInformation"/></param>
    /// <param name="siteClass">The siteClass<see cref="SiteClass"/></param>
    /// <param name="accessRightsOfUserOnParticularSite">The accessRightsOfUserOnParticularSite<see cref="AccessRightsClass"/></param>
    /// <param name="benchmarkTestClass">The benchmarkTestClass<see cref="BenchmarkTestClass"/></param>
    public CoordinateControlForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite, BenchmarkTestClass benchmarkTestClass) : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRightsOfUserOnParticularSite)
    {
        // This must be set before FillInInformation, which runs at the end of the constructor and
        // reads it.
        this.benchmarkTestClass = benchmarkTestClass;

        //Name, Text:
        this.Text = WordsDP.FormNames_CoordinateControlForm;

        //Add controls:
        this.listViewInformation = new ListViewDP(this, false);

        this.backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
        backButton.Click += new EventHandler(this.OnBackButtonClicked);

        this.messageButton = ObsaLin.Controls.Buttons.GetMessageButtonSmall(this);
        messageButton.Click += new EventHandler(this.OnMessageButtonClicked);

        // This runs last because it fills the list view created above.
        this.FillInInformation();
    }
    #endregion

    #region Designer

    /// <summary>
    /// The Dispose
    /// </summary>
    /// <param name="disposing">The disposing<see cref="bool"/></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The InitializeComponent
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BenchmarksForm));
        this.SuspendLayout();
        // 
        // CoordinateControlForm form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CoordinateControlForm";
        this.ShowIcon = false;
        this.Text = "CoordinateControlForm";
        this.ResumeLayout(false);
    }
    #endregion

    #region private events

    /// <summary>
    /// The OnMessageButtonClicked
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnMessageButtonClicked(object sender, EventArgs e)
    {
        // The message has a single recipient, the unit stored as LastUnitID on this check record,
        // and starts from a new MessageClass. It is shown modally, so this form waits until the
        // message form closes.
        using (MessageForm messageForm = new MessageForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), new long[] { benchmarkTestClass.LastUnitID }, new MessageClass(), false))
        {
            messageForm.ShowDialog();
        }
    }

    /// <summary>
    /// The FillInInformation
    /// </summary>
    private void FillInInformation()
    {
        //Fill in list view:
        try
        {
            // The record's user ID is shown as a name looked up in the database. On a database
            // error the list stays empty and the form still opens.
            listViewInformation.AddItems(benchmarkTestClass, UserOperations.GetUserNameFromID(benchmarkTestClass.UserID));
        }
        catch (SqlException exp)
        {
            DatabaseExceptionHandling.HandleSqlException(exp);
        }
    }

    /// <summary>
    /// The OnBackButton
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnBackButtonClicked(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    #region events for DigPilotStandardForm
    /// <summary>
    /// The ToGoWhenBackButtonPressed
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Back returns to BenchmarkTestsForm for the same site and access rights, at this form's
        // position and size.
        BenchmarkTestsForm menu =
            new BenchmarkTestsForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), this.SiteClass, this.AccessRightsOfUserOnParticularSite);
        menu.Visible = true;
        menu.Activate();
    }

    /// <summary>
    /// The OnCrossPressed
    /// </summary>
    /// <param name="eventArguments">The eventArguments<see cref="FormClosingEventArgs"/></param>
    public override void OnCrossPressed(System.Windows.Forms.FormClosingEventArgs eventArguments)
    {
        // The window is already closing, so only the next screen is opened. The close button leads
        // where the back button does.
        this.ToGoWhenBackButtonPressed();
    }
    #endregion
    #endregion
}
