/*
 * Edits one benchmark accuracy record: a name plus approved and questionable horizontal and
 * vertical errors, shown with two decimals and a length unit suffix. The constructor builds the
 * five label and text box rows, fills them from the passed record, and then attaches a numeric
 * check to each error box. The name check is attached during control setup. All checks write into
 * one shared validated flag: the save handler resets it, fills it through ValidateChildren and
 * reads it to choose between inserting a new record and updating the existing one. Save, Back and
 * the window cross all open a fresh benchmark accuracies list at this form's position and size.
 */
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot.GnssPositioning;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.FormExtensions;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Properties = DigPilotLanguage.Properties;


public sealed class EnterBenchmarkAccuracyForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;

    #region class fields
    private ButtonDP buttonDPBack, buttonDPSave;
    private LabelDP labelDPName, labelDPMaximumHorisontalError, labelDPMaximumVerticalError, labelDPQuestionableHorisontal, labelDPQuestionableVertical;
    private TextBoxDP textBoxDPName, textBoxDPMaximumHorisontalError, textBoxDPMaximumVerticalError, textBoxDPQuestionableHorisontal, textBoxDPQuestionableVertical;
    /// <summary>
    /// Shows the per-box error icons set by the validating handlers; setting an empty message
    /// clears a box's icon.
    /// </summary>
    private ErrorProvider errorProvider = new System.Windows.Forms.ErrorProvider();
    /// <summary>
    /// Shared result of one validation pass. Each handler only ever sets it to false, so it stays
    /// false once any box fails, until the save handler sets it back to true.
    /// </summary>
    private bool validated = true;
    /// <summary>
    /// The record being edited. It is changed in place on save, and an ID below 1 marks a record
    /// that has not been stored yet.
    /// </summary>
    private BenchmarkAccuracyClass benchmarkAccuracyClass;
    private CallerForm callerForm;
    public enum CallerForm : byte
    {
        AddWhenProjectLoaded,
        AddFromBenchmarkAccuracyForm,
        UpdatingProjectInformation,
        ChangeWhenProjectLoaded,
        ChangeFromBenchmarkAccuracyForm,
        InitialAssumingFromMenuForm
    }
    #endregion

    #region constructors
    public EnterBenchmarkAccuracyForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation, BenchmarkAccuracyClass BenchmarkAccuracyClass, CallerForm CallerForm)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        this.Text = Properties.WordsDP.FormNames_EnterBenchmarkAccuracyForm;

        this.callerForm = CallerForm;

        this.benchmarkAccuracyClass = BenchmarkAccuracyClass;

        // The controls must exist before FillControlWithInformation writes into them and before
        // the handlers below are attached to them.
        SetAndConstructControls();

        FillControlWithInformation();

        // Each numeric check runs when focus leaves its box, and again for every box when the save
        // handler calls ValidateChildren.
        textBoxDPMaximumHorisontalError.Validating += new System.ComponentModel.CancelEventHandler(ValidatingForCheckForNumberMaximumHorisontalError);
        textBoxDPMaximumVerticalError.Validating += new System.ComponentModel.CancelEventHandler(ValidatingForCheckForNumberMaximumVerticalError);
        textBoxDPQuestionableHorisontal.Validating += new System.ComponentModel.CancelEventHandler(ValidatingForCheckForNumberQuestionableHorisontal);
        textBoxDPQuestionableVertical.Validating += new System.ComponentModel.CancelEventHandler(ValidatingForCheckForNumberQuestionableVertical);
    }
    #endregion

    #region validating
    /// <summary>
    /// Removes the length unit suffix through LanguageMethods.RemoveShortForLength and tries to
    /// parse the rest as a double. For example, "0.50" followed by the unit parses to 0.5 and
    /// clears the icon, while "abc" shows the not-a-number icon and fails the pass.
    /// </summary>
    private void ValidatingForCheckForNumberMaximumHorisontalError(object FromWhere, System.ComponentModel.CancelEventArgs EventArgs)
    {
        double result;
        if (double.TryParse(LanguageMethods.RemoveShortForLength(textBoxDPMaximumHorisontalError.Text), out result) == false)
        {
            errorProvider.SetError(textBoxDPMaximumHorisontalError, Properties.WordsDP.NotANumber);
            validated = false;
        }
        else
        {
            // The self-assignment leaves the flag unchanged, so a passing box never clears a
            // failure recorded by another box in the same pass.
            validated = validated;

            errorProvider.SetError(textBoxDPMaximumHorisontalError, string.Empty);
        }
    }

    /// <summary>
    /// Same check as the maximum horizontal handler, applied to the maximum vertical box.
    /// </summary>
    private void ValidatingForCheckForNumberMaximumVerticalError(object FromWhere, System.ComponentModel.CancelEventArgs EventArgs)
    {
        double result;
        if (double.TryParse(LanguageMethods.RemoveShortForLength(textBoxDPMaximumVerticalError.Text), out result) == false)
        {
            errorProvider.SetError(textBoxDPMaximumVerticalError, Properties.WordsDP.NotANumber);
            validated = false;
        }
        else
        {
            validated = validated;

            errorProvider.SetError(textBoxDPMaximumVerticalError, string.Empty);
        }
    }

    /// <summary>
    /// Same check as the maximum horizontal handler, applied to the questionable horizontal box.
    /// </summary>
    private void ValidatingForCheckForNumberQuestionableHorisontal(object FromWhere, System.ComponentModel.CancelEventArgs EventArgs)
    {
        double result;
        if (double.TryParse(LanguageMethods.RemoveShortForLength(textBoxDPQuestionableHorisontal.Text), out result) == false)
        {
            errorProvider.SetError(textBoxDPQuestionableHorisontal, Properties.WordsDP.NotANumber);

            validated = false;
        }
        else
        {
            validated = validated;

            errorProvider.SetError(textBoxDPQuestionableHorisontal, string.Empty);
        }
    }

    /// <summary>
    /// Same check as the maximum horizontal handler, applied to the questionable vertical box.
    /// </summary>
    private void ValidatingForCheckForNumberQuestionableVertical(object FromWhere, System.ComponentModel.CancelEventArgs EventArgs)
    {
        double result;
        if (double.TryParse(LanguageMethods.RemoveShortForLength(textBoxDPQuestionableVertical.Text), out result) == false)
        {
            errorProvider.SetError(textBoxDPQuestionableVertical, Properties.WordsDP.NotANumber);

            validated = false;
        }
        else
        {
            validated = validated;

            errorProvider.SetError(textBoxDPQuestionableVertical, string.Empty);
        }
    }
    #endregion

    /// <summary>
    /// Writes the record into the boxes, with each error formatted to two decimals and followed by
    /// the unit suffix. For example, an approved horizontal of 0.1 shows as "0.10" plus the unit,
    /// and 0.126 rounds to "0.13".
    /// </summary>
    private void FillControlWithInformation()
    {
        textBoxDPName.Text = benchmarkAccuracyClass.Name;

        textBoxDPMaximumHorisontalError.Text = benchmarkAccuracyClass.ApprovedHorisontal.ToString("0.00") + LanguageMethods.GetShortForLengthMeasuringUnit();
        textBoxDPMaximumVerticalError.Text = benchmarkAccuracyClass.ApprovedVertical.ToString("0.00") + LanguageMethods.GetShortForLengthMeasuringUnit();

        textBoxDPQuestionableHorisontal.Text = benchmarkAccuracyClass.QuestionableHorisontal.ToString("0.00") + LanguageMethods.GetShortForLengthMeasuringUnit();
        textBoxDPQuestionableVertical.Text = benchmarkAccuracyClass.QuestionableVertical.ToString("0.00") + LanguageMethods.GetShortForLengthMeasuringUnit();
    }

    /// <summary>
    /// Construct all controls on the form and sets them up in a available window.
    /// </summary>
    private void SetAndConstructControls()
    {
        // Name, ApprovedVertical, ApprovedHorisontal, QuestionableVertical, QuestionableHorisontal

        LocationAndSizeMethods.SetInputControls(out labelDPName, out textBoxDPName, this, 1);

        // SetInputControls creates each label and box pair through its out parameters and places
        // it in the given row number.
        LocationAndSizeMethods.SetInputControls(out labelDPMaximumVerticalError, out textBoxDPMaximumVerticalError, this, 2);

        LocationAndSizeMethods.SetInputControls(out labelDPMaximumHorisontalError, out textBoxDPMaximumHorisontalError, this, 3);

        LocationAndSizeMethods.SetInputControls(out labelDPQuestionableVertical, out textBoxDPQuestionableVertical, this, 4);

        LocationAndSizeMethods.SetInputControls(out labelDPQuestionableHorisontal, out textBoxDPQuestionableHorisontal, this, 5);


        labelDPName.Text = WordsDP.Name;

        labelDPMaximumVerticalError.Text = WordsDP.ApprovedVertical;

        labelDPMaximumHorisontalError.Text = WordsDP.ApprovedHorizontal;

        labelDPQuestionableVertical.Text = WordsDP.QuestionableVertical;

        labelDPQuestionableHorisontal.Text = WordsDP.QuestionableHorizontal;

        // The Back and Save buttons come from the shared Buttons helper, which places them on this
        // form.
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new System.EventHandler(ButtonBackClickHandler);

        buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Save);
        buttonDPSave.Click += new System.EventHandler(ButtonSaveBenchmarkAccuracyClickHandler);


        // The name check is attached here rather than in the constructor, and the Back handler
        // detaches this same handler before leaving.
        textBoxDPName.Validating += new CancelEventHandler(CheckForInvalidName);
        textBoxDPName.Focus();
    }

    /// <summary>
    /// Method is run when the name is validated, if the length of the name is 0, then the form will not pass validation.
    /// </summary>
    private void CheckForInvalidName(object FromWhere, System.ComponentModel.CancelEventArgs EventArgs)
    {
        try
        {
            // An empty name shows the fill-in message and fails the pass. Any non-empty text
            // passes, even text made only of spaces.
            if (textBoxDPName.Text.Length < 1)
            {
                errorProvider.SetError(textBoxDPName, Properties.WordsDP.NameNeedToBeFilledIn);

                validated = false;
            }
            else
            {
                validated = validated;

                errorProvider.SetError(textBoxDPName, string.Empty);
            }
        }
        catch (SqlException SqlException)
        { DatabaseExceptionHandling.HandleSqlException(SqlException); }
    }

    /// <summary>
    /// Method is run when save button is pressed. Will validate all input controls.
    /// If success checks whether the object is new or update existing. Finally stores the benchmark accuracy.
    /// </summary>
    private void ButtonSaveBenchmarkAccuracyClickHandler(object FromWhere, System.EventArgs EventArgs)
    {
        // Disabling the form blocks further clicks while the save runs. It is enabled again only
        // when validation fails, because success closes the form.
        this.Enabled = false;

        // Reset before the pass, because the handlers can only set the flag to false.
        validated = true; ;

        // ValidationConstraints.None runs every child's Validating handler whatever its state.
        // Since the form was just disabled, its children report as disabled, and a constraint
        // limited to enabled controls would skip all of them.
        ValidateChildren(ValidationConstraints.None);

        if (validated == true)
        {
            bool StoreAsNew = false;

            // A record with an ID below 1 has never been stored, so it is always inserted.
            if (benchmarkAccuracyClass.ID < 1)
                StoreAsNew = true;

            // Renaming a stored record asks whether to store it as a new record. OK inserts it;
            // Cancel leaves StoreAsNew false and updates the existing record under the new name.
            // For example, a stored record with ID 5 renamed from A to B is inserted on OK and
            // updated on Cancel.
            if (benchmarkAccuracyClass.Name != textBoxDPName.Text && benchmarkAccuracyClass.ID > 0)
            {
                benchmarkAccuracyClass.Name = textBoxDPName.Text;

                MessageBoxDP MessageBoxDP = new MessageBoxDP(Properties.WordsDP.NameChangedMakeNew, MessageBoxDP.MessageBoxDPButtons.OKCancel);
                DialogResult DialogResult = MessageBoxDP.ShowDialog();

                if (DialogResult == DialogResult.OK)
                    StoreAsNew = true;
            }


            // Values are read back from the boxes after Replace removes the unit suffix; the
            // validation pass above has already accepted each box's text.
            benchmarkAccuracyClass.Name = textBoxDPName.Text;
            benchmarkAccuracyClass.QuestionableHorisontal = double.Parse(textBoxDPQuestionableHorisontal.Text.Replace(LanguageMethods.GetShortForLengthMeasuringUnit(), string.Empty));
            benchmarkAccuracyClass.QuestionableVertical = double.Parse(textBoxDPQuestionableVertical.Text.Replace(LanguageMethods.GetShortForLengthMeasuringUnit(), string.Empty));
            benchmarkAccuracyClass.ApprovedHorisontal = double.Parse(textBoxDPMaximumHorisontalError.Text.Replace(LanguageMethods.GetShortForLengthMeasuringUnit(), string.Empty));
            benchmarkAccuracyClass.ApprovedVertical = double.Parse(textBoxDPMaximumVerticalError.Text.Replace(LanguageMethods.GetShortForLengthMeasuringUnit(), string.Empty));

            // The record is tied to the logged-in user's company before it is stored.
            benchmarkAccuracyClass.CompanyID = UserClass.CompanyID;


            if (StoreAsNew)
                DocumentationOperations.InsertBenchMarkAccuracy(benchmarkAccuracyClass);
            else
                DocumentationOperations.UpdateBenchMarkAccuracy(benchmarkAccuracyClass);


            // Opens the list form at this form's position before this form closes.
            ToGoWhenBackButtonPressed();
            this.Close();
        }
        else
            this.Enabled = true;
    }

    /// <summary>
    /// Method removes validating handler and runs the ToGoWhenBackButtonPressed and closes the window.
    /// </summary>
    private void ButtonBackClickHandler(object FromWhere, System.EventArgs EventArgs)
    {
        // Detaches the handler that SetAndConstructControls attached, so the name check no longer
        // runs while the form is being left.
        textBoxDPName.Validating -= new CancelEventHandler(CheckForInvalidName);

        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Method is called when back button is pressed. User returned to the benchmark accuracies form.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // A new list form is created at this form's current position and size.
        BenchmarkAccuraciesForm BenchmarkAccuraciesForm = new BenchmarkAccuraciesForm(UserClass, MainMenuForm, this.GetPositionAndSize());
        BenchmarkAccuraciesForm.Visible = true;
        BenchmarkAccuraciesForm.Activate();
    }

    /// <summary>
    /// OnCrossPressed method runs when cross is pressed then the back button is also triggered to ensure a proper an safe close of the form.
    /// </summary>
    /// <param name="FormClosingEventArgs"></param>
    public override void OnCrossPressed(System.Windows.Forms.FormClosingEventArgs FormClosingEventArgs)
    {
        // The form is already closing when this runs, so only the list form is opened and no Close
        // call is made.
        ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool disposing)
    {
        // Designer components are disposed only on explicit disposal; the base form then releases
        // the rest.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets fixed-size, font-scaled layout defaults for the form.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterBenchmarkAccuracyForm));
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = string.Empty;
        this.ShowIcon = false;
        this.Text = string.Empty;
        this.ResumeLayout(false);
    }
}
