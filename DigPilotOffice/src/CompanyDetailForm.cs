/*
 * Shows a form for creating a new company or viewing and editing an existing one. The constructor
 * used sets PreparingCreateCompanyForm. Both constructors run SetupForm, which builds nine label
 * and input rows and fills the country and company-type lists. The edit constructor then copies
 * the company's values into the inputs and locks fields according to the user's rights. Save
 * forces validation, so CheckConstraint's result lands in ConstraintsFilledOut; only when that is
 * true is a CompanyClass built and sent to CompanyOperations, after which CompanyManagementForm
 * opens and this form closes. Back and the close cross also return to CompanyManagementForm.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using DigPilotTimeAndPlace.Countries;
using ObsaLin;

public sealed class CompanyDetailForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Parallel to the items of the Country combo box: SetCountries adds them in the same order, so
    /// the combo's SelectedIndex also indexes this array when saving and checking names.
    /// </summary>
    private CountryMethods.CountryInformation[] Countries;

    private ObsaLin.Controls.ButtonDP BackButton;
    private ObsaLin.Controls.ButtonDP SaveButton;
    private ObsaLin.Controls.TextBoxDP NameControl;
    private LabelDP LabelName;
    private ObsaLin.Controls.TextBoxDP Addresslineone;
    private LabelDP Labeladdresslineone;
    private ObsaLin.Controls.TextBoxDP Addresslinetwo;
    private LabelDP Labeladdresslinetwo;
    private ObsaLin.Controls.TextBoxDP Addresslinethree;
    private LabelDP Labeladdresslinethree;
    private LabelDP LabelCountry;
    private ObsaLin.Controls.ComboBoxDP Country;
    private LabelDP LabelTypeOfCompany;
    private ObsaLin.Controls.ComboBoxDP Typeofcompany;
    private ObsaLin.Controls.TextBoxDP Email;
    private LabelDP LabelEmail;
    private ObsaLin.Controls.TextBoxDP Telephone;
    private LabelDP LabelTelephone;
    private System.Windows.Forms.ErrorProvider ErrorProviderField = new System.Windows.Forms.ErrorProvider();
    private ObsaLin.Controls.TextBoxDP HomePage;
    private ObsaLin.Controls.LabelDP LabelHomePage;
    /// <summary>
    /// Starts true and is overwritten each time the name box is validated, either on losing focus
    /// or when Save calls ValidateChildren.
    /// </summary>
    private bool ConstraintsFilledOut = true;
    private PanelDP PanelOnForm;
    /// <summary>
    /// True only for the create constructor; it decides the form title, whether a duplicate name
    /// blocks saving, and whether Save creates or updates.
    /// </summary>
    private bool PreparingCreateCompanyForm;
    private CompanyClass CompanyClass;
    public CompanyDetailForm(UserClass pUserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation PositionAndSize) : base(pUserClass, MainMenuForm, PositionAndSize)
    {
        PreparingCreateCompanyForm = true;
        SetupForm();
    }

    public CompanyDetailForm(UserClass pUserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation PositionAndSize, CompanyClass pCompanyClass) : base(pUserClass, MainMenuForm, PositionAndSize)
    {
        PreparingCreateCompanyForm = false;
        CompanyClass = pCompanyClass;
        SetupForm();
        // Must run after SetupForm, because the input controls and both combo lists are created
        // there.
        SetTextBoxes();
        SetOptionCompanyFieldsReadOnly();
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyDetailForm));
        this.SuspendLayout();
        
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CreateCompanyForm";
        this.ShowIcon = false;
        this.Text = "CreateCompanyForm";

        this.ResumeLayout(false);
    }

    private void SetTextBoxes()
    {
        Addresslineone.Text = CompanyClass.AddressLineOne;
        Addresslinetwo.Text = CompanyClass.AddressLineTwo;
        Addresslinethree.Text = CompanyClass.AddressLineThree;
        Email.Text = CompanyClass.EMailAddress;
        NameControl.Text = CompanyClass.Name;
        Telephone.Text = CompanyClass.PhoneNumber;
        HomePage.Text = CompanyClass.HomePage;
        // The stored country is a two-letter ISO region name (see Save), so it is turned into a
        // RegionInfo display name and looked up among the combo's display names; if it is not
        // found, the first country is shown instead.
        int CountryIndex = Country.Items.IndexOf(new System.Globalization.RegionInfo(CompanyClass.Country).DisplayName);
        if (CountryIndex >= 0)
        {
            Country.SelectedIndex = CountryIndex;
        }
        else
        {
            Country.SelectedIndex = 0;
        }
        // The type list was filled in enum order, and Save casts SelectedIndex straight back to
        // CompanyType, so the localized name's position in the list stands for the stored type.
        Typeofcompany.SelectedIndex = Typeofcompany.Items.IndexOf(DigPilotLanguage.LanguageMethods.GetString(CompanyClass.CompanyType));
    }

    private void SetOptionCompanyFieldsReadOnly()
    {
        // The type of the user's own company can't be changed here.
        if (CompanyClass.ID == UserClass.CompanyID)
        {
            Typeofcompany.Enabled = false;
        }

        // Without the company administration right, the form becomes view-only: every control on
        // the panel and the save button are disabled.
        if (!UserClass.AccessRightsInOwnCompany.CompanyAdministration)
        {
            for (int Nr = 0; Nr < PanelOnForm.Controls.Count; ++Nr)
            {
                PanelOnForm.Controls[Nr].Enabled = false;
            }
            SaveButton.Enabled = false;
        }
    }

    private void SetupForm()
    {
        if (PreparingCreateCompanyForm)
        {
            Text = WordsDP.FormNames_CreateCompanyForm;
        }
        else
        {
            Text = WordsDP.FormNames_CompanyForm;
        }

        PanelOnForm = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        // The last argument is the row number, which fixes the top-to-bottom order of the nine
        // input rows on the panel.
        LocationAndSizeMethods.SetInputControls(out LabelName, out NameControl, PanelOnForm, 1);
        LocationAndSizeMethods.SetInputControls(out Labeladdresslineone, out Addresslineone, PanelOnForm, 2);
        LocationAndSizeMethods.SetInputControls(out Labeladdresslinetwo, out Addresslinetwo, PanelOnForm, 3);
        LocationAndSizeMethods.SetInputControls(out Labeladdresslinethree, out Addresslinethree, PanelOnForm, 4);
        LocationAndSizeMethods.SetInputControls(out LabelCountry, out Country, PanelOnForm, 5);
        LocationAndSizeMethods.SetInputControls(out LabelEmail, out Email, PanelOnForm, 6);
        LocationAndSizeMethods.SetInputControls(out LabelTelephone, out Telephone, PanelOnForm, 7);
        LocationAndSizeMethods.SetInputControls(out LabelHomePage, out HomePage, PanelOnForm, 8);
        LocationAndSizeMethods.SetInputControls(out LabelTypeOfCompany, out Typeofcompany, PanelOnForm, 9);

        Labeladdresslineone.Text = WordsDP.AdressLineOne;
        Labeladdresslinetwo.Text = WordsDP.AdressLineTwo;
        Labeladdresslinethree.Text = WordsDP.AdressLineThree;
        LabelCountry.Text = WordsDP.Country;
        LabelEmail.Text = WordsDP.EMailAdress;
        LabelName.Text = WordsDP.Name;
        LabelTelephone.Text = WordsDP.PhoneNumber;
        LabelHomePage.Text = WordsDP.HomePage;
        LabelTypeOfCompany.Text = WordsDP.Type;

        SetCountries();

        foreach (CompanyType Type in Enum.GetValues(typeof(CompanyType)))
        {
            Typeofcompany.Items.Add(LanguageMethods.GetString(Type));
        }
        // Default for a new company; the edit path overwrites it in SetTextBoxes.
        Typeofcompany.SelectedIndex = 1;

        // The name check runs in Validating, so it fires both when focus leaves the name box and
        // when Save calls ValidateChildren.
        NameControl.Validating += new System.ComponentModel.CancelEventHandler(NameControl_Validating);
        NameControl.Focus();

        BackButton = Buttons.GetBackButton(this);
        BackButton.Click += new System.EventHandler(BackButton_Click);
        SaveButton = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.LowerMenuButton);
        SaveButton.Click += new System.EventHandler(SaveButton_Click);
    }

    private void SetCountries()
    {
        // Country list, Countries array and combo items are kept in the same order; the user's
        // current region is preselected, or the first entry if it is not listed.
        Countries = CountryMethods.GetCountriesToDisplay();
        for (int Nr = 0; Nr < Countries.Length; ++Nr)
        {
            Country.Items.Add(Countries[Nr].DisplayName);
        }
        int CurrentCountriesIndex = Country.Items.IndexOf(CountryMethods.CurrentRegionInfo.DisplayName);
        if (CurrentCountriesIndex >= 0)
        {
            Country.SelectedIndex = CurrentCountriesIndex;
        }
        else
        {
            Country.SelectedIndex = 0;
        }
    }

    private void NameControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        ConstraintsFilledOut = CheckConstraint();
    }

    private void SaveButton_Click(object sender, EventArgs e)
    {
        try
        {
            // The form is disabled while saving and re-enabled if validation fails or an
            // SqlException is caught; on success it closes instead.
            Enabled = false;
            // With no constraints, every child control is validated, which runs
            // NameControl_Validating and refreshes ConstraintsFilledOut before it is read.
            ValidateChildren(System.Windows.Forms.ValidationConstraints.None);
            if (ConstraintsFilledOut)
            {
                // ID 0 is used for a new company; when editing, the existing ID is carried over so
                // the update targets the same record.
                CompanyClass Company = new CompanyClass(0);

                if (!PreparingCreateCompanyForm)
                {
                    Company = new CompanyClass(CompanyClass.ID);
                }
                Company.Name = NameControl.Text;
                Company.AddressLineOne = Addresslineone.Text;
                Company.AddressLineTwo = Addresslinetwo.Text;
                Company.AddressLineThree = Addresslinethree.Text;
                Company.Deleted = false;
                // Country.SelectedIndex indexes Countries because both were filled in the same
                // order.
                Company.Country = Countries[Country.SelectedIndex].TwoLetterISORegionName;
                Company.EMailAddress = Email.Text;
                Company.PhoneNumber = Telephone.Text;
                Company.HomePage = HomePage.Text;
                if (PreparingCreateCompanyForm)
                {
                    // The creating company is recorded only on create; an update leaves this field
                    // unset.
                    Company.CreatedByCompanyID = UserClass.CompanyID;
                }
                Company.CompanyType = (CompanyType)Typeofcompany.SelectedIndex;
                if (PreparingCreateCompanyForm)
                {
                    CompanyOperations.CreateNewCompany(Company);
                }
                else
                {
                    CompanyOperations.UpdateCompany(Company);
                }
                CompanyManagementForm Form = new CompanyManagementForm(UserClass, MainMenuForm, GetPositionAndSize());
                Form.Visible = true;
                Form.Activate();
                Close();
            }
            else
            {
                Enabled = true;
            }
        }
        catch (SqlException Exception)
        {
            Enabled = true;
            DigPilot.DatabaseOperationsDigPilotCloud.DatabaseExceptionHandling.HandleSqlException(Exception);
        }
    }

    private bool CheckConstraint()
    {
        try
        {
            // An empty name marks the box with an error and fails the check without querying the
            // database.
            if (NameControl.Text.Length < 1)
            {
                ErrorProviderField.SetError(NameControl, WordsDP.SystemRequests_MustBeFilledOut);
                return false;
            }
            // The existence query runs on every check, but a name already present in the selected
            // country only blocks saving when a company is being created.
            if (DigPilot.DatabaseOperationsDigPilotCloud.CompanyOperations.IsCompanyNamePresentInCountry(NameControl.Text, Countries[Country.SelectedIndex].TwoLetterISORegionName) && PreparingCreateCompanyForm)
            {
                ErrorProviderField.SetError(NameControl, WordsDP.SystemRequests_CouldNotCreateACompany);
                return false;
            }
            else
            {
                // Setting an empty message clears any earlier error icon on the name box.
                ErrorProviderField.SetError(NameControl, String.Empty);
                return true;
            }
        }
        catch (SqlException SqlEx)
        {
            DigPilot.DatabaseOperationsDigPilotCloud.DatabaseExceptionHandling.HandleSqlException(SqlEx);
            // A database error counts as a failed check, so Save does not proceed.
            return false;
        }
    }

    private void BackButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }
    
    public override void ToGoWhenBackButtonPressed()
    {
        CompanyManagementForm Forms = new CompanyManagementForm(UserClass, MainMenuForm, GetPositionAndSize());
        Forms.Visible = true;
        Forms.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
