/*
 * Creates or edits a kit record, which links a coordinator serial number to a company and an
 * optional comment. Both constructors call Initialize_Form, which loads the companies the user's
 * company has access rights to and builds the input rows and buttons. The edit constructor then
 * calls Initialize_Visuals to copy the existing kit into the controls and lock the serial field.
 * Saving validates the serial, passes the kit to BackupOperations.InsertDigPilotKitIfNeeded and
 * returns to the kits list. The back button and the window cross also return to that list.
 */
using System;
using System.Windows.Forms;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using ObsaLin;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotIOMethods;
using DigPilotStringMethods;
using System.Data.SqlClient;

/// <summary>
/// Form for adding and editing kits
/// </summary>
public sealed partial class KitEditForm : DorneLiaStandardForm
{

    private PanelDP inputPanel;

    private ButtonDP backButton;

    private ButtonDP saveButton;

    private TextBoxDP coordinatorSerialTextBox;

    private LabelDP coordinatorSerialLabel;

    private LabelDP companyLabel;

    private ComboBoxDP companyComboBox;

    private System.Windows.Forms.ErrorProvider errorProvider = new ErrorProvider();

   
    /// <summary>
    /// Holds the result of the last serial number validation. SaveButton_Click reads it after
    /// ValidateChildren has run the Validating handler.
    /// </summary>
    private bool validated = true;

    private TextBoxDP commentsTextBox;

    private LabelDP commentsLabel;

    /// <summary>
    /// True when the form is built by the constructor without a kit argument. In Initialize_Form it
    /// only decides the form title.
    /// </summary>
    private bool createNewKit;

    /// <summary>
    /// Holds the kit being edited, or a default kit for a new one. SaveButton_Click overwrites its
    /// fields from the controls before inserting it.
    /// </summary>
    private ClassDefinitions.CommonStructs.KitStruct oldKit;

    /// <summary>
    /// Loaded once in Initialize_Form. Its indices match the company combo box items, which is how
    /// a selected index maps back to a company ID.
    /// </summary>
    private CompanyClass[] companies;

    /// <summary>
    /// Necessary designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Constructor for creating a new kit
    /// </summary>
    /// <param name="pUserClass">Se summary over UserClass</param>
    /// <param name="pMainMenuForm">The form behind the actual form</param>
    /// <param name="pFormSizeAndLocation">
    /// The size and location of the actual form
    /// </param>
    public KitEditForm(UserClass pUserClass, DorneLiaStandardForm pMainMenuForm,
        FormSizeAndLocationInformation pFormSizeAndLocation)
        : base(pUserClass, pMainMenuForm, pFormSizeAndLocation)
    {
        createNewKit = true;
        // A new kit starts as a default struct and Initialize_Visuals is not called, so the serial
        // field stays empty and editable.
        oldKit = new ClassDefinitions.CommonStructs.KitStruct();
        Initialize_Form();
    }

    private void Initialize_Visuals()
    {            
        this.coordinatorSerialTextBox.Text = oldKit.CoordinatorSerialNumber.ToString();
        // The serial number of an existing kit cannot be changed in this form.
        this.coordinatorSerialTextBox.Enabled = false;
        this.commentsTextBox.Text = oldKit.Comments;

        // Selects the combo entry whose company matches the kit's CompanyID. If none matches, for
        // example for a kit of a company outside the loaded list, the first company is selected.
        for (int i = 0; i < companies.Length; i++)
        {
            if (oldKit.CompanyID == companies[i].ID)
            {
                this.companyComboBox.SelectedIndex = i;
                break;
            }
        }
        if (companyComboBox.SelectedIndex < 0)
        {
            this.companyComboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Constructure for the form
    /// </summary>
    /// <param name="pUserClass">Se summary over UserClass</param>
    /// <param name="pMainMenuForm">The form behind the actual form</param>
    /// <param name="pFormSizeAndLocation">
    /// The size and location of the actual form
    /// </param>
    /// <param name="pKitInformation">
    /// The kit to edit
    /// </param>
    public KitEditForm(UserClass pUserClass, DorneLiaStandardForm pMainMenuForm,
        FormSizeAndLocationInformation pFormSizeAndLocation, ClassDefinitions.CommonStructs.KitStruct pKitInformation)
        : base(pUserClass, pMainMenuForm, pFormSizeAndLocation)
    {
        createNewKit = false;
        oldKit = pKitInformation;
        Initialize_Form();
        Initialize_Visuals();
    }

    
    private void Initialize_Form()
    {
#region Open db connection & get all companies
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            connection.Open();
            // The connection is disposed as soon as the company list is read; the form keeps only
            // the array.
            this.companies = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(this.UserClass.CompanyID, connection);
        }
#endregion
#region Titel & Panel & input fields
        if (createNewKit)
        {
            this.Text = WordsDP.FormNames_CreateKitForm;
        }
        else
        {
            this.Text = WordsDP.FormNames_KitForm;
        }
        this.inputPanel = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());
        LocationAndSizeMethods.SetInputControls(out this.coordinatorSerialLabel, out this.coordinatorSerialTextBox, this.inputPanel, 1);
        LocationAndSizeMethods.SetInputControls(out this.companyLabel, out this.companyComboBox, this.inputPanel, 2);            
        LocationAndSizeMethods.SetInputControls(out this.commentsLabel, out this.commentsTextBox, this.inputPanel, 3);
#endregion

        

        this.coordinatorSerialLabel.Text = WordsDP.MachineControID;
        this.companyLabel.Text = WordsDP.Company;
        this.commentsLabel.Text = WordsDP.Comment;


        for (int i = 0; i < companies.Length; i++)
        {
            this.companyComboBox.Items.Add(companies[i].Name);

        }
        // The first company is selected by default; for an existing kit, Initialize_Visuals may
        // replace this selection.
        companyComboBox.SelectedIndex = 0;
        this.coordinatorSerialTextBox.Focus();
#region Back button

        this.backButton = Buttons.GetBackButton(this);
        this.backButton.Click += new EventHandler(this.backButton_Click_Standard);
#endregion
#region Save button

        this.saveButton = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Standard);
        this.saveButton.Click += new EventHandler(this.SaveButton_Click);
#endregion
#region Validating coordinator serial number

        this.coordinatorSerialTextBox.Validating += new System.ComponentModel.CancelEventHandler(coordinatorSerialTextBox_validating);
#endregion
    }

    /// <summary>
    /// Dashes are removed only for the length check, which accepts 7 or 8 remaining characters; the
    /// number check then parses the raw text. For example, 12345678 passes both checks, 123456
    /// fails the length check, and 1234-5678 passes the length check but fails parsing, so
    /// NotANumber is shown.
    /// </summary>
    private void coordinatorSerialTextBox_validating(object pSender, System.ComponentModel.CancelEventArgs pE)
    {
#region Check coordinator serial number

        int result = 0;

        if (coordinatorSerialTextBox.Text.Replace("-",string.Empty).Length != 8 && coordinatorSerialTextBox.Text.Replace("-", string.Empty).Length != 7)
        {
            this.validated = false;
            this.errorProvider.SetError(this.coordinatorSerialTextBox,WordsDP.Sensor_SerialLengthWrong);
        }
        else if (int.TryParse(coordinatorSerialTextBox.Text, out result))
        {
            this.validated = true;
            this.errorProvider.SetError(this.coordinatorSerialTextBox, string.Empty);
        }
        else
        {
            this.validated = false;
            this.errorProvider.SetError(this.coordinatorSerialTextBox, WordsDP.NotANumber);
        }
#endregion
    }

    void SaveButton_Click(object pSender, EventArgs pE)
    {
#region Disable form

        try
        {
            // Disables the form while saving. It is enabled again if validation fails or a
            // SqlException is caught; otherwise the form closes.
            this.Enabled = false;
#region Validate children

            // Runs the Validating handlers of the child controls, which refreshes the validated
            // flag before it is read below.
            this.ValidateChildren(ValidationConstraints.None);
#endregion
#region Update logicalSensorCollecionClass & Close form
            if (this.validated)
            {
                // This text has already parsed with int.TryParse during validation, so int.Parse
                // yields the same value.
                oldKit.CoordinatorSerialNumber = int.Parse(this.coordinatorSerialTextBox.Text);
                oldKit.CompanyID = companies[this.companyComboBox.SelectedIndex].ID;
                oldKit.CompanyName = companies[this.companyComboBox.SelectedIndex].Name;
                oldKit.Comments = this.commentsTextBox.Text;
                // After the kit is written, the kits list opens at this form's position and size,
                // and this form closes.
                BackupOperations.InsertDigPilotKitIfNeeded(oldKit);
                KitsForm kitsForm = new KitsForm(UserClass, this.MainMenuForm, this.GetPositionAndSize());
                kitsForm.Visible = true;
                kitsForm.Activate();
                this.Close();
            }
            else
            {
                this.Enabled = true;
            }
        }
        catch (SqlException exception)
        {
            this.Enabled = true;
            DatabaseExceptionHandling.HandleSqlException(exception);
        }
#endregion
#endregion
    }

    private void backButton_Click_Standard(object pSender, EventArgs pE)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        KitsForm kitsForm = new KitsForm(UserClass, this.MainMenuForm, this.GetPositionAndSize());
        kitsForm.Visible = true;
        kitsForm.Activate();
    }

    /// <summary>
    /// The window cross uses the same navigation as the back button.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs pE)
    {
        this.ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool pDisposeManaged)
    {
        if (pDisposeManaged && components != null) components.Dispose();
        base.Dispose(pDisposeManaged);
    }
}
