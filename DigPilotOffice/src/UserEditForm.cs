/*
 * A Windows Forms form that creates a new user or edits an existing one, depending on which
 * constructor runs. Both constructors set the mode fields before InitializeForm builds the
 * labelled input rows, fills the country, role and company combo boxes (companies come from the
 * database) and creates the access-rights list. The edit constructor then copies the stored user
 * into the controls and disables controls according to the signed-in user's rights. Save runs the
 * Validating handlers through ValidateChildren, which clear the shared txtOk flag on any failure;
 * only if it stays true is a UserClass built from the controls and created or updated through
 * UserOperations. Save and Back both open the list form chosen by ReturnSource and close this
 * form.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilotTimeAndPlace.Countries;

public sealed partial class UserEditForm : DorneLiaStandardForm
{
    /// <summary>
    /// The list that the Back button returns to.
    /// </summary>
    public enum ReturnSource { UserManagementForm, CompanyUsersForm }

    private System.ComponentModel.IContainer components;
    private PanelDP _inputPanel;
    private TextBoxDP _userNameTxt;
    private LabelDP _userNameLabel;
    private TextBoxDP _passwordTxt;
    private LabelDP _passwordLabel;
    private TextBoxDP _repeatPasswordTxt;
    private LabelDP _passwordRepeatLabel;
    private TextBoxDP _firstNameTxt;
    private LabelDP _firstNameLabel;
    private TextBoxDP _familyNameTxt;
    private LabelDP _familyNameLabel;
    private TextBoxDP _addressLineOneTxt;
    private LabelDP _addressLineOneLabel;
    private TextBoxDP _addressLineTwoTxt;
    private LabelDP _addressLineTwoLabel;
    private TextBoxDP _addressLineThreeTxt;
    private LabelDP _addressLineThreeLabel;
    private LabelDP _countryLabel;
    private TextBoxDP _eMailAdressTxt;
    private LabelDP _eMailAdressLabel;
    private TextBoxDP _officePhoneNumberTxt;
    private LabelDP _officePhoneNumberLabel;
    private TextBoxDP _mobileTelephoneNumberTxt;
    private LabelDP _mobileTelephoneNumberLabel;
    private ComboBoxDP _activeCompanyCmb;
    private LabelDP _activeCompanyLabel;
    private ComboBoxDP _countryCmb;
    private LabelDP _userRoleLabel;
    private ComboBoxDP _userType;
    private CheckBoxDP _administrativeContactPersonChk;
    private CheckBoxDP _technicalResponsibleChk;
    private ButtonDP _backButton;
    private ButtonDP _saveButton;
    private ErrorProvider _errorProvider;
    private ListViewDPSingleColumnWithCheckBoxes _rightsListView;
    /// <summary>
    /// Companies in the same order as the items of _activeCompanyCmb, so a combo index maps
    /// straight to a company; save reads the ID this way.
    /// </summary>
    private CompanyClass[] _companyClassesArray;
    private ReturnSource _userFormReturnDestination;
    /// <summary>
    /// Countries in the same order as the items of _countryCmb, so a combo index maps straight to
    /// an entry; save reads the two-letter code this way.
    /// </summary>
    private CountryMethods.CountryInformation[] _countryInformationArray;
    private UserClass _userClassToChange;
    /// <summary>
    /// True only when the first constructor ran; it chooses the title, the source of the rights
    /// list, the user-name uniqueness rule and whether save creates or updates.
    /// </summary>
    private bool _newUser;
    /// <summary>
    /// Despite the name it is set in both modes: InitializeForm preselects this company, and the
    /// back navigation passes it to CompanyUsersForm.
    /// </summary>
    private CompanyClass _companyClassConnectedToNewUser;
    /// <summary>
    /// Shared validation result: the Validating handlers only ever set it to false, and
    /// SaveButtonClick resets it to true before validating.
    /// </summary>
    private bool txtOk = true;

    /// <summary>
    /// Opens the form empty for a new user; companyClass is the company preselected in the company
    /// combo box.
    /// </summary>
    public UserEditForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, ReturnSource userFormReturnDestination, CompanyClass companyClass) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        _newUser = true;
        _companyClassConnectedToNewUser = companyClass;
        _userFormReturnDestination = userFormReturnDestination;

        InitializeForm();
        SetControlLocationAndProperties();
        // The role handler is attached on the line above, so if this selection changes the index,
        // it ticks the rights preset for the first role in enum order.
        _userType.SelectedIndex = 0;
    }

    /// <summary>
    /// Opens the form filled with userClassForFormInformation; the stored role is set in
    /// AddSavedPropertiesToForm before the role handler is attached, so the stored rights are not
    /// overwritten by a preset.
    /// </summary>
    public UserEditForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, ReturnSource userFormReturnDestination, UserClass userClassForFormInformation, CompanyClass companyClass) : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        _newUser = false;
        _userClassToChange = userClassForFormInformation;
        _userFormReturnDestination = userFormReturnDestination;
        _companyClassConnectedToNewUser = companyClass;

        InitializeForm();
        AddSavedPropertiesToForm();
        SetControlAccess();
        SetControlLocationAndProperties();
    }
    /// <summary>
    /// Disposes the designer component container when one exists, then the base form.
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
    ///     This function initialize the form.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(UserEditForm));
        SuspendLayout();
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoScroll = true;
        ClientSize = new System.Drawing.Size(781, 581);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Name = "Użytkownik";
        ShowIcon = false;
        Text = "Użytkownik";
        ResumeLayout(false);

    }
    /// <summary>
    /// Only attaches the role handler; callers run it after any selection that must not trigger a
    /// rights preset.
    /// </summary>
    private void SetControlLocationAndProperties()
    {
        _userType.SelectedIndexChanged += ComboBoxUsersRolesChanged;
    }
    /// <summary>
    /// Needs _userClassToChange, so it runs only for the edit constructor.
    /// </summary>
    private void SetControlAccess()
    {
        // Without user-administration rights the form becomes read-only: each direct child control
        // is disabled, and the two contact check boxes get their own lines.
        if (!UserClass.AccessRightsInOwnCompany.UserAdministration)
        {
            for (var i = 0; i < Controls.Count; i++)
            {
                Controls[i].Enabled = false;
            }

            _administrativeContactPersonChk.Enabled = false;
            _technicalResponsibleChk.Enabled = false;
        }

        // Someone editing their own record cannot change their own rights, role, company or
        // contact flags.
        if (UserClass.ID == _userClassToChange.ID)
        {
            _rightsListView.Enabled = false;
            _userType.Enabled = false;
            _activeCompanyCmb.Enabled = false;
            _administrativeContactPersonChk.Enabled = false;
            _technicalResponsibleChk.Enabled = false;
        }

        // Back is enabled last because the loop above may have disabled it.
        _backButton.Enabled = true;
    }
    /// <summary>
    /// Copies the stored user into the controls; the password goes into both password boxes,
    /// masked, so the repeat check passes when it is left unchanged.
    /// </summary>
    private void AddSavedPropertiesToForm()
    {
        _addressLineOneTxt.Text = _userClassToChange.AddressLineOne;
        _addressLineTwoTxt.Text = _userClassToChange.AddressLineTwo;
        _addressLineThreeTxt.Text = _userClassToChange.AddressLineThree;
        _eMailAdressTxt.Text = _userClassToChange.EMailAddress;
        _familyNameTxt.Text = _userClassToChange.FamilyName;
        _firstNameTxt.Text = _userClassToChange.FirstName;
        _passwordTxt.Text = _userClassToChange.Password;
        _passwordTxt.PasswordChar = '*';
        _mobileTelephoneNumberTxt.Text = _userClassToChange.CellPhoneNumber;
        _officePhoneNumberTxt.Text = _userClassToChange.OfficePhoneNumber;
        _repeatPasswordTxt.Text = _userClassToChange.Password;
        _repeatPasswordTxt.PasswordChar = '*';
        _userNameTxt.Text = _userClassToChange.Username;
        // No break here, so if several companies match, the last one is selected; if none matches,
        // the selection made in InitializeForm stays.
        for (var i = 0; i < _companyClassesArray.Length; i++)
        {
            if (_companyClassesArray[i].ID == _userClassToChange.CompanyID)
            {
                _activeCompanyCmb.SelectedIndex = i;
            }
        }
        // Stops at the first matching country code; with no match the current-region default from
        // PopulateCmbCountries remains.
        for (var index = 0; index < _countryInformationArray.Length; index++)
        {
            if (_countryInformationArray[index].TwoLetterISORegionName == _userClassToChange.Country)
            {
                _countryCmb.SelectedIndex = index;
                break;
            }
        }

        // Selects the stored role while the role handler is still detached, so the rights list
        // keeps the stored rights.
        _userType.SetSelectedIndex(_userClassToChange.UserType);
        _administrativeContactPersonChk.Checked = _userClassToChange.AdministrativeContactPerson;
        _technicalResponsibleChk.Checked = _userClassToChange.TechnicalContactPerson;
    }
    /// <summary>
    /// Builds every control and the lookup data; the constructors call it first because the other
    /// setup methods use the controls it creates.
    /// </summary>
    private void InitializeForm()
    {
        if (_newUser == true)
        {
            Text = WordsDP.FormNames_NewUserForm;
        }
        else
        {
            Text = WordsDP.FormNames_UserForm;
        }

        // All input rows and the rights list are placed on this panel.
        _inputPanel = ObsaLin.LocationAndSizeMethods.SetPanelInputParameters(this);

        // The last argument numbers the rows 1 to 16 in the order the fields appear on screen.
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _userNameLabel, out _userNameTxt, _inputPanel, 1);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _passwordLabel, out _passwordTxt, _inputPanel, 2);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _passwordRepeatLabel, out _repeatPasswordTxt, _inputPanel, 3);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _firstNameLabel, out _firstNameTxt, _inputPanel, 4);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _familyNameLabel, out _familyNameTxt, _inputPanel, 5);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _addressLineOneLabel, out _addressLineOneTxt, _inputPanel, 6);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _addressLineTwoLabel, out _addressLineTwoTxt, _inputPanel, 7);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _addressLineThreeLabel, out _addressLineThreeTxt, _inputPanel, 8);
        // Same helper with a combo box instead of a text box.
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _countryLabel, out _countryCmb, _inputPanel, 9);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _eMailAdressLabel, out _eMailAdressTxt, _inputPanel, 10);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _officePhoneNumberLabel, out _officePhoneNumberTxt, _inputPanel, 11);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _mobileTelephoneNumberLabel, out _mobileTelephoneNumberTxt, _inputPanel, 12);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _userRoleLabel, out _userType, _inputPanel, 13);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _activeCompanyLabel, out _activeCompanyCmb, _inputPanel, 14);
        // Check boxes have no label; their location is replaced at the end of this method.
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _administrativeContactPersonChk, _inputPanel, 15);
        ObsaLin.LocationAndSizeMethods.SetInputControls(out _technicalResponsibleChk, _inputPanel, 16);

        _addressLineOneLabel.Text = WordsDP.AdressLineOne;
        _addressLineTwoLabel.Text = WordsDP.AdressLineTwo;
        _addressLineThreeLabel.Text = WordsDP.AdressLineThree;
        _activeCompanyLabel.Text = WordsDP.Company;
        _countryLabel.Text = WordsDP.Country;
        _eMailAdressLabel.Text = WordsDP.EMailAdress;
        _familyNameLabel.Text = WordsDP.FamilyName;
        _firstNameLabel.Text = WordsDP.FirstName;
        _passwordLabel.Text = WordsDP.Password;
        _mobileTelephoneNumberLabel.Text = WordsDP.CellPhoneNumber;
        _officePhoneNumberLabel.Text = WordsDP.OfficePhoneNumber;
        _passwordRepeatLabel.Text = WordsDP.Repeat + " " + WordsDP.Password.ToLower();
        _userRoleLabel.Text = WordsDP.User + " " + WordsDP.Type;
        _userNameLabel.Text = WordsDP.Username;
        _administrativeContactPersonChk.Text = WordsDP.AdministrativeContactPerson;
        _technicalResponsibleChk.Text = WordsDP.TechnicalContactPerson;
        _errorProvider = new ErrorProvider();

        // Only these five boxes are checked; address, country, e-mail and phone fields accept any
        // text.
        _userNameTxt.Validating += UserNameTxtValidating;
        _firstNameTxt.Validating += FirstNameTxtValidating;
        _familyNameTxt.Validating += FamilyNameTxtValidating;
        _passwordTxt.Validating += PasswordTxtValidating;
        _repeatPasswordTxt.Validating += RepeatPasswordTxtValidating;

        //Adds Back and save button to form
        _backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
        _backButton.Click += BackButtonClick;
        _saveButton = ObsaLin.Controls.Buttons.GetSaveButton(this, ObsaLin.Controls.Buttons.TypeOfMenuButton.SubMenu);
        _saveButton.Click += SaveButtonClick;

        // Countries and roles are filled from local data before the company query, so they are
        // there even if it fails.
        PopulateCmbCountries();
        PopulateRoles();

        try
        {
            // The connection is opened only for the company query and closed when the using block
            // ends.
            using (var connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();
                // Loads the companies reachable from the signed-in user's company, in the order
                // used for the combo box.
                _companyClassesArray = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(UserClass.CompanyID, connection);
            }
        }
        catch (SqlException ex)
        {
            // An empty array lets the loops below add and select no company instead of failing.
            _companyClassesArray = new CompanyClass[0];
            DatabaseExceptionHandling.HandleSqlException(ex);
        }

        for (var i = 0; i < _companyClassesArray.Length; i++)
        {
            _activeCompanyCmb.Items.Add(_companyClassesArray[i].Name);
        }

        // Default selection is the first company, replaced below when the passed company is in the
        // list.
        if (_activeCompanyCmb.Items.Count > 0)
            _activeCompanyCmb.SelectedIndex = 0;
        // Whenever the array is not empty, companyClass is read here, so both constructors need a
        // non-null company.
        for (var i = 0; i < _companyClassesArray.Length; i++)
        {
            if (_companyClassesArray[i].ID == _companyClassConnectedToNewUser.ID)
            {
                _activeCompanyCmb.SelectedIndex = i;
            }
        }
        _firstNameTxt.Focus();
        // The rights list is positioned right of _userNameTxt, so it is created after the input
        // rows.
        AddAccessrightsTobox();

        // Moves the two check boxes under the rights list, which must already exist at this point.
        _administrativeContactPersonChk.Location = ObsaLin.LocationAndSizeMethods.GetLocationBelowControl(_rightsListView);
        _technicalResponsibleChk.Location = ObsaLin.LocationAndSizeMethods.GetLocationBelowControl(_administrativeContactPersonChk);
    }
    /// <summary>
    /// Fills the country combo box and selects the machine's current region by matching its display
    /// name, falling back to the first entry.
    /// </summary>
    private void PopulateCmbCountries()
    {
        _countryInformationArray = CountryMethods.GetCountriesToDisplay();
        int index;
        for (index = 0; index < _countryInformationArray.Length; index++)
        {
            _countryCmb.Items.Add(_countryInformationArray[index].DisplayName);
        }

        var selectedIndex = _countryCmb.Items.IndexOf(CountryMethods.CurrentRegionInfo.DisplayName);
        if (selectedIndex >= 0)
        {
            _countryCmb.SelectedIndex = selectedIndex;
            return;
        }

        _countryCmb.SelectedIndex = 0;
    }
    /// <summary>
    /// Applies a preset of rights check boxes by position when the role changes; for example
    /// CompanyAdmin with six items ticks all six, then unticks the fifth (index 4).
    /// </summary>
    private void ComboBoxUsersRolesChanged(object sender, EventArgs e)
    {
        // The role is read from the item array at the selected index, the same cast that save
        // uses.
        var selectedRole = (UserType)((object[])_userType.ObjectArrayOfItems)[_userType.SelectedIndex];

        switch (selectedRole)
        {
            case UserType.RootAdmin:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = true;
                }
                break;
            case UserType.CompanyAdmin:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = true;
                }

                if (_rightsListView.Items.Count > 4)
                {
                    _rightsListView.Items[4].Checked = false;
                }
                break;
            case UserType.User:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = false;
                }
                break;
            // This preset assumes at least four items, since it writes indexes 2 and 3 directly.
            case UserType.SjemkManeger:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = false;
                }
                _rightsListView.Items[2].Checked = true;
                _rightsListView.Items[3].Checked = true;
                break;
            // This preset assumes at least two items, since it writes indexes 0 and 1 directly.
            case UserType.Operator:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = false;
                }
                _rightsListView.Items[0].Checked = true;
                _rightsListView.Items[1].Checked = true;
                break;
            case UserType.Guest:
                for (var i = 0; i < _rightsListView.Items.Count; i++)
                {
                    _rightsListView.Items[i].Checked = false;
                }
                break;
        }
    }
    /// <summary>
    /// Adds each UserType value in enum value order, so combo index i corresponds to item i of
    /// ObjectArrayOfItems.
    /// </summary>
    private void PopulateRoles()
    {
        foreach (UserType userType in Enum.GetValues(typeof(UserType)))
        {
            if (userType == UserType.RootAdmin)
            {
                _userType.AddItem(userType);
            }
            else
            {
                _userType.AddItem(userType);
            }
        }
    }
    /// <summary>
    /// Creates the rights list to the right of the user-name box; a new user starts from a fresh
    /// AccessRightsClass, an edited user from the stored rights.
    /// </summary>
    private void AddAccessrightsTobox()
    {
        if (_newUser)
        {
            _rightsListView = new ListViewDPSingleColumnWithCheckBoxes(
                _inputPanel, LocationAndSizeMethods.GetRectangleRightOfControl(_userNameTxt));
            _rightsListView.PopulateListView(new AccessRightsClass());
        }
        else
        {
            _rightsListView = new ListViewDPSingleColumnWithCheckBoxes(
                _inputPanel, LocationAndSizeMethods.GetRectangleRightOfControl(_userNameTxt));
            _rightsListView.PopulateListView(_userClassToChange.AccessRightsInOwnCompany);
        }
    }
    /// <summary>
    /// An empty family name shows an error icon and clears txtOk; otherwise the icon is removed.
    /// </summary>
    private void FamilyNameTxtValidating(object sender, CancelEventArgs e)
    {
        if (_familyNameTxt.Text.Length < 1)
        {
            _errorProvider.SetError(_familyNameTxt, WordsDP.NameNeedToBeFilledIn);
            txtOk = false;
        }
        else
        {
            _errorProvider.SetError(_familyNameTxt, string.Empty);
        }
    }
    /// <summary>
    /// Same rule as the family name: at least one character.
    /// </summary>
    private void FirstNameTxtValidating(object sender, CancelEventArgs e)
    {
        if(_firstNameTxt.Text.Length < 1)
        {
            _errorProvider.SetError(_firstNameTxt, WordsDP.NameNeedToBeFilledIn);
            txtOk = false;
        }
        else
        {
            _errorProvider.SetError(_firstNameTxt, string.Empty);
        }
    }
    /// <summary>
    /// Compares exactly, so "Abcd" and "abcd" count as different and fail.
    /// </summary>
    private void RepeatPasswordTxtValidating(object sender, CancelEventArgs e)
    {
        if (_repeatPasswordTxt.Text != _passwordTxt.Text)
        {
            _errorProvider.SetError(_repeatPasswordTxt, WordsDP.PasswordNotEqual);
            txtOk = false;
        }
        else
        {
            _errorProvider.SetError(_repeatPasswordTxt, string.Empty);
        }
    }
    /// <summary>
    /// Needs at least four characters: "abc" fails, "abcd" passes.
    /// </summary>
    private void PasswordTxtValidating(object sender, CancelEventArgs e)
    {
        if (_passwordTxt.Text.Length < 4)
        {
            _errorProvider.SetError(_passwordTxt, WordsDP.MustBeAtLeastFourCharacters);
            txtOk = false;
        }
        else
        {
            _errorProvider.SetError(_passwordTxt, string.Empty);
        }
    }
    /// <summary>
    /// A name shorter than four characters fails; otherwise the database is asked whether it
    /// exists.
    /// </summary>
    private void UserNameTxtValidating(object sender, CancelEventArgs e)
    {
        try
        {
            if (_userNameTxt.Text.Length < 4)
            {
                txtOk = false;
                _errorProvider.SetError(_userNameTxt, WordsDP.MustBeAtLeastFourCharacters);
            }
            else if (UserOperations.IsUserNamePresent(_userNameTxt.Text) == true && (_newUser == true || _userNameTxt.Text != _userClassToChange.Username))
            {
                txtOk = false;
                _errorProvider.SetError(_userNameTxt, WordsDP.UserNameExists);
            }
            else
            {
                _errorProvider.SetError(_userNameTxt, string.Empty);
            }
        }
        catch (SqlException ex)
        {
            // On a database error the message is handled, no error icon is set and txtOk is left
            // as it is.
            DatabaseExceptionHandling.HandleSqlException(ex);
        }
    }

    /// <summary>
    /// Disables the form while validating and saving; every path that keeps the form open enables
    /// it again.
    /// </summary>
    private void SaveButtonClick(object sender, EventArgs e)
    {
        Enabled = false;
        txtOk = true;
        // Raises the Validating handlers, which may clear txtOk; the result is read right after.
        ValidateChildren(ValidationConstraints.None);

        if (txtOk == true)
        {
            UserClass newUser = new UserClass();

            if (_newUser == false)
            {
                // An existing user is rebuilt with the chosen company and the stored ID; a new
                // user keeps the default constructor.
                newUser = new UserClass(_companyClassesArray[_activeCompanyCmb.SelectedIndex].ID, _userClassToChange.ID);
            }
            
            newUser.FirstName = _firstNameTxt.Text;
            newUser.FamilyName = _familyNameTxt.Text;
            newUser.AddressLineOne = _addressLineOneTxt.Text;
            newUser.AddressLineTwo = _addressLineTwoTxt.Text;
            newUser.AddressLineThree = _addressLineThreeTxt.Text;
            newUser.Country = _countryInformationArray[_countryCmb.SelectedIndex].TwoLetterISORegionName;
            newUser.EMailAddress = _eMailAdressTxt.Text;
            newUser.CellPhoneNumber = _mobileTelephoneNumberTxt.Text;
            newUser.OfficePhoneNumber = _officePhoneNumberTxt.Text;
            newUser.CompanyID = _companyClassesArray[_activeCompanyCmb.SelectedIndex].ID;
            newUser.UserType = (UserType)((object[])_userType.ObjectArrayOfItems)[_userType.SelectedIndex];
            newUser.TechnicalContactPerson = _technicalResponsibleChk.Checked;
            newUser.AdministrativeContactPerson = _administrativeContactPersonChk.Checked;
            newUser.Username = _userNameTxt.Text;
            newUser.Password = _passwordTxt.Text;
            // Takes the rights as ticked in the list, including any preset applied by a role
            // change.
            newUser.AccessRightsInOwnCompany = _rightsListView.AccessRights;

            try
            {
                if (_newUser == true)
                {
                    UserOperations.CreateNewUser(newUser);
                }
                else
                {
                    UserOperations.UpdateUser(newUser);
                }
            }
            catch (SqlException ex)
            {
                // Nothing was stored, so the form stays open with the user's input.
                DatabaseExceptionHandling.HandleSqlException(ex);
                Enabled = true;
                return;
            }

            // When the saved record is the signed-in user, the session's UserClass is replaced, so
            // the form opened next gets the new values.
            if (UserClass.ID == newUser.ID)
            {
                UserClass = newUser;
            }

            // Opens the return form first, then closes this one.
            ToGoWhenBackButtonPressed();
            Close();
        }
        else
        {
            Enabled = true;
        }
    }

    /// <summary>
    /// Leaves without saving; changes in the controls are discarded.
    /// </summary>
    private void BackButtonClick(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }        
    /// <summary>
    /// Return to the form below
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Opens a fresh list form with the current UserClass and this form's position and size;
        // CompanyUsersForm also gets the company passed at construction.
        if (_userFormReturnDestination == ReturnSource.UserManagementForm)
        {
            UserManagementForm userManagementForm = new UserManagementForm(UserClass, MainMenuForm, GetPositionAndSize());
            userManagementForm.Visible = true;
            userManagementForm.Activate();
        }
        else
        {
            CompanyUsersForm companyUsersForm = new CompanyUsersForm(UserClass, MainMenuForm, GetPositionAndSize(), _companyClassConnectedToNewUser);
            companyUsersForm.Visible = true;
            companyUsersForm.Activate();
        }
    }

    /// <summary>
    /// Closing with the window cross opens the same return form as Back; no save takes place.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    } 
}
