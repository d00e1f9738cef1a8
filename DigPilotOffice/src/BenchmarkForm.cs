using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;

/// <summary>
/// Defines the <see cref="BenchmarkForm" />
/// </summary>
public sealed class BenchmarkForm : SitesStandardForm
{
    ////Members:

    #region private members

    private bool variablesFilledInCorrect = true;
    /// <summary>
    /// Each field's error icon is set or cleared by its own Validating handler.
    /// </summary>
    private ErrorProvider errorProvider = new ErrorProvider();
    /// <summary>
    /// Only the edit constructor clears this. It switches save from insert to update, and the
    /// duplicate-name check then applies only to a changed name.
    /// </summary>
    private bool newBenchmark = true;
    /// <summary>
    /// For a new point this stays null until save creates the object.
    /// </summary>
    private BenchmarkClass benchmarkClass;
    private ButtonDP backButton;
    private ButtonDP saveButton;
    private LabelDP nameLabel;
    private TextBoxDP nameTextBox;
    private LabelDP northLabel;
    private TextBoxDP northTextBox;
    private LabelDP eastLabel;
    private TextBoxDP eastTextBox;
    private LabelDP heightLabel;
    private TextBoxDP heightTextBox;
    /// <summary>
    /// The entered name is compared against these names. It must not be null when the name box
    /// validates.
    /// </summary>
    private BenchmarkClass[] benchmarkClasses;
    private System.ComponentModel.IContainer components;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BenchmarkForm"/> class.
    /// </summary>
    /// <param name="userClass">The userClass<see cref="UserClass"/></param>
    /// <param name="mainMenuForm">The mainMenuForm<see cref="DorneLiaStandardForm"/></param>
    /// <param name="positionAndSize">The positionAndSize<see cref="FormSizeAndLocationInformation"/></param>
    /// <param name="siteClass">The siteClass<see cref="SiteClass"/></param>
    /// <param name="accessRightsOfUserOnParticularSite">The accessRightsOfUserOnParticularSite<see cref="AccessRightsClass"/></param>
    /// <param name="benchmarkClasses">The benchmarkClasses<see cref="BenchmarkClass[]"/></param>
    public BenchmarkForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite, BenchmarkClass[] benchmarkClasses) : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRightsOfUserOnParticularSite)
    {
        //Name, Text:
        this.Text = WordsDP.FormNames_NewBenchmarkForm;

        this.benchmarkClasses = benchmarkClasses;
        // The input boxes are created here and do not exist before this call.
        this.InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BenchmarkForm"/> class.
    /// </summary>
    /// <param name="userClass">The userClass<see cref="UserClass"/></param>
    /// <param name="mainMenuForm">The mainMenuForm<see cref="DorneLiaStandardForm"/></param>
    /// <param name="positionAndSize">The positionAndSize<see cref="FormSizeAndLocationInformation"/></param>
    /// <param name="siteClass">The siteClass<see cref="SiteClass"/></param>
    /// <param name="accessRightsOfUserOnParticularSite">The accessRightsOfUserOnParticularSite<see cref="AccessRightsClass"/></param>
    /// <param name="benchmarkClass">The benchmarkClass<see cref="BenchmarkClass"/></param>
    /// <param name="benchmarkClasses">The benchmarkClasses<see cref="BenchmarkClass[]"/></param>
    public BenchmarkForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite, BenchmarkClass benchmarkClass, BenchmarkClass[] benchmarkClasses) : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRightsOfUserOnParticularSite)
    {
        //Fill in information about device, which was chosen:
        this.newBenchmark = false;

        //Name, Text:
        this.Text = WordsDP.FormNames_EnterBenchmarkForm;
        this.benchmarkClass = benchmarkClass;
        this.benchmarkClasses = benchmarkClasses;

        this.InitializeComponent();
        // This must follow InitializeComponent, because it writes into the boxes and replaces
        // their unit-only text with the stored values.
        this.InitialInformation();
    }
    #endregion

    #region private events

    /// <summary>
    /// The OnHeightTextBoxValidated
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="CancelEventArgs"/></param>
    private void OnHeightTextBoxValidated(object sender, CancelEventArgs e)
    {
        //Check that it is a double:
        double checkDouble;
        // The unit abbreviation is removed before parsing with the current culture. Save parses
        // the same way, so a box that passes here also parses there. A box holding nothing once
        // the abbreviation is removed fails as not a number.
        if (!double.TryParse(LanguageMethods.RemoveShortForLength(this.heightTextBox.Text), out checkDouble))
        {
            this.errorProvider.SetError(this.heightTextBox, WordsDP.NotANumber);
            this.variablesFilledInCorrect = false;
        }
        else
        {
            // This leaves the flag as it was, so a valid box never clears a failure recorded by
            // another box. Only save resets it to true.
            this.variablesFilledInCorrect = variablesFilledInCorrect && true;
            this.errorProvider.SetError(this.heightTextBox, string.Empty);
        }
    }

    /// <summary>
    /// The OnEastTextBoxValidated
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="CancelEventArgs"/></param>
    private void OnEastTextBoxValidated(object sender, CancelEventArgs e)
    {
        //Check that it is a double:
        double checkDouble;
        // The same rule applies as for height: strip the unit, then parse with the current
        // culture.
        if (!double.TryParse(LanguageMethods.RemoveShortForLength(this.eastTextBox.Text), out checkDouble))
        {
            this.errorProvider.SetError(this.eastTextBox, WordsDP.NotANumber);
            this.variablesFilledInCorrect = false;
        }
        else
        {
            this.variablesFilledInCorrect = variablesFilledInCorrect && true;
            this.errorProvider.SetError(this.eastTextBox, string.Empty);
        }
    }

    /// <summary>
    /// The OnNorthTextBoxValidated
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="CancelEventArgs"/></param>
    private void OnNorthTextBoxValidated(object sender, CancelEventArgs e)
    {
        //Check that it is a double:
        double checkDouble;
        // The same rule applies as for height: strip the unit, then parse with the current
        // culture.
        if (!double.TryParse(LanguageMethods.RemoveShortForLength(this.northTextBox.Text), out checkDouble))
        {
            this.errorProvider.SetError(this.northTextBox, WordsDP.NotANumber);
            this.variablesFilledInCorrect = false;
        }
        else
        {
            this.variablesFilledInCorrect = variablesFilledInCorrect && true;
            this.errorProvider.SetError(this.northTextBox, string.Empty);
        }
    }

    /// <summary>
    /// The InitialInformation
    /// </summary>
    private void InitialInformation()
    {
        this.nameTextBox.Text = this.benchmarkClass.Name;
        // Values are written with the current culture, which validation and save parse with, and
        // the unit abbreviation appended, for example 1234.5 followed by that abbreviation.
        this.eastTextBox.Text = this.benchmarkClass.Easting.ToString(CultureInfo.CurrentCulture) + LanguageMethods.GetShortForLengthMeasuringUnit();
        this.northTextBox.Text = this.benchmarkClass.Northing.ToString(CultureInfo.CurrentCulture) + LanguageMethods.GetShortForLengthMeasuringUnit();
        this.heightTextBox.Text = this.benchmarkClass.Height.ToString(CultureInfo.CurrentCulture) + LanguageMethods.GetShortForLengthMeasuringUnit();
    }

    /// <summary>
    /// The InitializeComponent
    /// </summary>
    private void InitializeComponent()
    {
        LocationAndSizeMethods.SetInputControls(out this.nameLabel, out this.nameTextBox, this, 1);
        LocationAndSizeMethods.SetInputControls(out this.northLabel, out this.northTextBox, this, 2);
        LocationAndSizeMethods.SetInputControls(out this.eastLabel, out this.eastTextBox, this, 3);
        LocationAndSizeMethods.SetInputControls(out this.heightLabel, out this.heightTextBox, this, 4);

        //Strings:
        this.nameLabel.Text = WordsDP.Name;
        this.northLabel.Text = WordsDP.North;
        this.eastLabel.Text = WordsDP.East;
        this.heightLabel.Text = WordsDP.Height;

        //Add buttons:
        this.backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.backButton.Click += new System.EventHandler(this.OnBackButtonClicked);
        this.saveButton = ObsaLin.Controls.Buttons.GetSaveButton(this, ObsaLin.Controls.Buttons.TypeOfMenuButton.SmallButton);
        this.saveButton.Click += new System.EventHandler(this.OnSaveButtonClicked);

        this.nameTextBox.Validating += this.OnCheckThatNameNotExist;
        this.nameTextBox.Focus();

        this.eastTextBox.Text = LanguageMethods.GetShortForLengthMeasuringUnit();
        this.heightTextBox.Text = LanguageMethods.GetShortForLengthMeasuringUnit();
        this.northTextBox.Text = LanguageMethods.GetShortForLengthMeasuringUnit();

        this.eastTextBox.Validating += this.OnEastTextBoxValidated;
        this.heightTextBox.Validating += this.OnHeightTextBoxValidated;
        this.northTextBox.Validating += this.OnNorthTextBoxValidated;
    }

    /// <summary>
    /// The OnCheckThatNameNotExist
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="CancelEventArgs"/></param>
    private void OnCheckThatNameNotExist(object sender, CancelEventArgs e)
    {
        try
        {
            //Check that there is a text in text box:
            if (this.nameTextBox.Text.Length < 1)
            {
                // An empty name fails before any duplicate check.
                this.errorProvider.SetError(this.nameTextBox, WordsDP.NameNeedToBeFilledIn);
                this.variablesFilledInCorrect = false;
            }
            else if (this.BenchmarkExists(this.nameTextBox.Text, this.benchmarkClasses) && (this.newBenchmark || this.nameTextBox.Text != this.benchmarkClass.Name))
            {
                // A duplicate is rejected for a new point and for a renamed one. An edited point
                // that keeps its own name, which is also in benchmarkClasses, passes.
                this.errorProvider.SetError(this.nameTextBox, WordsDP.NameExists);
                this.variablesFilledInCorrect = false;
            }
            else
            {
                this.variablesFilledInCorrect = variablesFilledInCorrect && true;
                this.errorProvider.SetError(this.nameTextBox, string.Empty);
            }
        }
        catch (SqlException exp)
        {
            DatabaseExceptionHandling.HandleSqlException(exp);
        }
    }

    /// <summary>
    /// The BenchmarkExists
    /// </summary>
    /// <param name="benchmarkName">The benchmarkName<see cref="string"/></param>
    /// <param name="benchmarkClasses">The benchmarkClasses<see cref="BenchmarkClass[]"/></param>
    /// <returns>The <see cref="bool"/></returns>
    private bool BenchmarkExists(string benchmarkName, BenchmarkClass[] benchmarkClasses)
    {
        for (int i = 0; i < benchmarkClasses.Length; i++)
        {
            // This is an exact, case-sensitive comparison. An empty array never reports a
            // duplicate.
            if (benchmarkClasses[i].Name == benchmarkName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The OnSaveButtonClicked
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnSaveButtonClicked(object sender, EventArgs e)
    {
        //Deactivate form, while the procedure about to commence:
        this.Enabled = false;

        //Validate:
        this.variablesFilledInCorrect = true;
        // This raises Validating on every child, including boxes that were never focused, so the
        // flag covers all four fields at once.
        this.ValidateChildren(ValidationConstraints.None);

        //Check that everything have been filled in correctly:
        if (this.variablesFilledInCorrect)
        {
            //Update or enter new point:
            if (newBenchmark)
            {
                // A new point gets a fresh object. An edited point is changed in place, so the
                // object given to the constructor holds the new values too.
                this.benchmarkClass = new BenchmarkClass();
            }
            this.benchmarkClass.Name = this.nameTextBox.Text;
            // This cannot throw, because the same text parsed during validation just above.
            this.benchmarkClass.Northing = double.Parse(LanguageMethods.RemoveShortForLength(this.northTextBox.Text));
            this.benchmarkClass.Easting = double.Parse(LanguageMethods.RemoveShortForLength(this.eastTextBox.Text));

            //Height:
            this.benchmarkClass.Height = double.Parse(LanguageMethods.RemoveShortForLength(this.heightTextBox.Text));

            // Site, Official and creator are written on both insert and update.
            this.benchmarkClass.SiteID = this.SiteClass.ID;
            this.benchmarkClass.Official = true;
            this.benchmarkClass.CreatedByUserID = this.UserClass.ID;

            //Insert and update site base:
            if (newBenchmark)
            {
                DocumentationOperations.InsertBenchMark(benchmarkClass);
            }
            else
            {
                // The update also receives the current user's ID.
                DocumentationOperations.UpdateBenchMark(benchmarkClass, this.UserClass.ID);
            }

            //Go
            this.ToGoWhenBackButtonPressed();
            this.Close();
        }
        else
        {
            // The form is re-enabled only when validation fails. On success it closes instead.
            this.Enabled = true;
        }
    }

    /// <summary>
    /// The OnBackButton
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnBackButtonClicked(object sender, EventArgs e)
    {
        //To stop unnecessary calls when the form is about to close:
        this.nameTextBox.Validating -= this.OnCheckThatNameNotExist;

        //Go
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    #region events for DigPilotStandardForm
    /// <summary>
    /// The ToGoWhenBackButtonPressed
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Returns to BenchmarksForm for the same site and access rights, at this form's position
        // and size.
        BenchmarksForm menu = new BenchmarksForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), this.SiteClass, this.AccessRightsOfUserOnParticularSite);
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

    #region Designer

    /// <summary>
    /// The Dispose
    /// </summary>
    /// <param name="disposing">The disposing<see cref="bool"/></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The InitializeForm
    /// </summary>
    private void InitializeForm()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BenchmarkForm));
        this.SuspendLayout();
        // 
        // BenchmarkForm form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "NewOrUpdateBenchmarkForm";
        this.ShowIcon = false;
        this.Text = "NewOrUpdateBenchmarkForm";
        this.ResumeLayout(false);
    }
    #endregion
}
