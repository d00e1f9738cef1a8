/*
 * Edits the license record of one position system computer: its owner company, license type,
 * rental status and renter company. The constructor loads the companies visible to the user's
 * company, builds the input rows and fills them from the computer passed in; the machine ID,
 * coordinator number and free trial fields are disabled. Saving records any owner change and the
 * new license through HardwareOperations. For company licenses it also sends a notification email
 * in the background, then returns to the license list. The back button and the window cross return
 * to the list without saving.
 */
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using DigPilotIOMethods;
using DigPilotStringMethods;
using System;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// The form to modify the license of a computer
/// </summary>
public sealed partial class LicenseEditForm : DorneLiaStandardForm
{
    #region Parameters

    /// <summary>
    /// The save button
    /// </summary>
    private ButtonDP saveButton;

    /// <summary>
    /// The back button
    /// </summary>
    private ButtonDP backButton;

    /// <summary>
    /// The license record passed in. Saving changes its fields in place before handing it to
    /// HardwareOperations.
    /// </summary>
    private PositionSystemComputerLicenseClass computer;

    /// <summary>
    /// The name of the machine
    /// </summary>
    private LabelDP machineIdLabel;

    /// <summary>
    /// The name of the machine
    /// </summary>
    private TextBoxDP machineIdTextBox;

    /// <summary>
    /// The number of the coordinator
    /// </summary>
    private LabelDP coordinatorNumberLabel;

    /// <summary>
    /// The number of the coordinator
    /// </summary>
    private TextBoxDP coordinatorNumberTextBox;

    /// <summary>
    /// The panel containing the inputfield for adding companies
    /// </summary>
    private PanelDP inputPanel;

    private ComboBoxDP ownerComboBox;

    private LabelDP labelCompanyOwner;

    private ComboBoxDP renterComboBox;

    private LabelDP labelCompanyRenter;

    private ComboBoxDP licenseTypeComboBox;

    private LabelDP labelLicenseType;

    private TextBoxDP freeTrialAvailableTextBox;

    private LabelDP labelFreeTrialAvailable;

    private LabelDP labelRentKit;

    private CheckBoxDP checkBoxNewLicense;

    /// <summary>
    /// Its indices line up with both the owner and the renter combo boxes, because both are filled
    /// from this array in the same order.
    /// </summary>
    private CompanyClass[] companies;

    /// <summary>
    /// Carries the message from saveButton_Click to SendMailMessage, which runs on a thread pool
    /// thread.
    /// </summary>
    private System.Net.Mail.MailMessage mailMessage;

    /// <summary>
    /// Necessary for the windows designer
    /// </summary>
    private System.ComponentModel.IContainer components;

    #endregion

    #region Initialization

    public LicenseEditForm(UserClass pUser, DorneLiaStandardForm pMainMenu,
        FormSizeAndLocationInformation pFormSizeAndLocation,PositionSystemComputerLicenseClass pcl)
        : base(pUser, pMainMenu, pFormSizeAndLocation)
    {
        // A SqlException while loading companies goes to the shared handler, and construction
        // continues.
        using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            try
            {
                connection.Open();
                this.companies = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(this.UserClass.CompanyID, connection);
            }
            catch (SqlException exception)
            {
                DatabaseExceptionHandling.HandleSqlException(exception);
            }
        }
        this.computer = pcl;

        #region Initialize controls
        
        this.saveButton = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Standard);
        this.saveButton.Click += new EventHandler(saveButton_Click);
        
        this.backButton = Buttons.GetBackButton(this);
        this.backButton.Click += new EventHandler(backButton_Click);

        this.inputPanel = LocationAndSizeMethods.SetPanelInputParameters(this);
        LocationAndSizeMethods.SetInputControls(out this.machineIdLabel, out this.machineIdTextBox, this.inputPanel, 1);
        LocationAndSizeMethods.SetInputControls(out this.coordinatorNumberLabel, out this.coordinatorNumberTextBox, this.inputPanel, 2);
        LocationAndSizeMethods.SetInputControls(out this.labelCompanyOwner, out this.ownerComboBox, this.inputPanel, 3);
        LocationAndSizeMethods.SetInputControls(out this.labelLicenseType, out this.licenseTypeComboBox, this.inputPanel, 4);
        LocationAndSizeMethods.SetInputControls(out this.labelFreeTrialAvailable, out this.freeTrialAvailableTextBox, this.inputPanel, 5);
        LocationAndSizeMethods.SetInputControls(out this.labelRentKit, out this.checkBoxNewLicense, this.inputPanel, 6);
        LocationAndSizeMethods.SetInputControls(out this.labelCompanyRenter, out this.renterComboBox, this.inputPanel, 7);
        // Called once before the handler is subscribed, so the renter row's visibility matches the
        // checkbox's initial state. Setting Checked from the computer later raises the handler
        // through the subscription.
        checkBoxNewLicense_CheckedChanged(this, new EventArgs());
        this.checkBoxNewLicense.CheckedChanged += new EventHandler(checkBoxNewLicense_CheckedChanged);
#endregion

        #region Fill in values from the computer profile
        
        this.machineIdLabel.Text = WordsDP.UniqeID;
        this.machineIdTextBox.Text = LicensingMethods.GetMacAddressDisplayed(computer.Uniqueidentifier);

        // Both combo boxes get every company, and the entry whose ID matches the computer's owner
        // or renter is selected. A company missing from the list leaves that box with no
        // selection.
        for (int i = 0; i < companies.Length; i++)
        {
            this.ownerComboBox.Items.Add(companies[i].Name);
            this.renterComboBox.Items.Add(companies[i].Name);
            if (companies[i].ID == computer.CompanyOwner)
            {
                this.ownerComboBox.SelectedIndex = i;
            }
            if (companies[i].ID == computer.CompanyRenter)
            {
                this.renterComboBox.SelectedIndex = i;
            }
        }
        //If renter has not been choosen, then choose ownercompany;
        if (this.renterComboBox.SelectedIndex < 0)
        {
            // A computer with no matching renter gets the owner's index as renter; for example, an
            // owner at index 2 and no renter found gives renter index 2.
            this.renterComboBox.SelectedIndex = this.ownerComboBox.SelectedIndex;
        }

        this.labelRentKit.Text = WordsDP.RentalKit;
        this.checkBoxNewLicense.Checked = computer.RentalKit;

        this.labelCompanyOwner.Text = WordsDP.Company;
        this.labelCompanyRenter.Text = WordsDP.Company;

        this.labelLicenseType.Text = WordsDP.Licenses;
        this.coordinatorNumberLabel.Text = WordsDP.MachineControID;
        this.coordinatorNumberTextBox.Text = this.computer.LastCoordinator.ToString();
        this.coordinatorNumberTextBox.Enabled = false;

        // Adds every LicenseTypes value in declaration order. Count - 1, taken right after
        // AddItem, is the index of the value just added, so this selects the computer's current
        // license.
        foreach (PositionSystemComputerLicenseClass.LicenseTypes licenseType in Enum.GetValues(typeof(PositionSystemComputerLicenseClass.LicenseTypes)))
        {
            this.licenseTypeComboBox.AddItem(licenseType);
            if (licenseType == computer.CurrentLicense)
            {
                this.licenseTypeComboBox.SelectedIndex = this.licenseTypeComboBox.Items.Count - 1;
            }
        }

        this.machineIdTextBox.Enabled = false;

        this.labelFreeTrialAvailable.Text = WordsDP.FreeTrialAvailable;
        this.freeTrialAvailableTextBox.Text = computer.FreeTrialAvailable.ToString();
        this.freeTrialAvailableTextBox.Enabled = false;
#endregion
    }

    /// <summary>
    /// Shows the renter label and combo box only while the rental kit box is checked.
    /// </summary>
    private void checkBoxNewLicense_CheckedChanged(object pSender, EventArgs pE)
    {
        if (this.checkBoxNewLicense.Checked)
        {
            this.labelCompanyRenter.Visible = true;
            this.renterComboBox.Visible = true;
        }
        else
        {
            this.labelCompanyRenter.Visible = false;
            this.renterComboBox.Visible = false;                
        }
    }

    private void saveButton_Click(object eventSender, EventArgs eventArgs)
    {
        #region Update variables
        // Repeats the constructor's fallback to the owner company when no renter is selected.
        if (this.renterComboBox.SelectedIndex < 0)
        {
            this.renterComboBox.SelectedIndex = this.ownerComboBox.SelectedIndex;
        }
        this.computer.RentalKit = this.checkBoxNewLicense.Checked;
        // The renter is stored from the combo box even when the rental box is unchecked and the
        // renter row is hidden.
        this.computer.CompanyRenter = companies[this.renterComboBox.SelectedIndex].ID;
        // Reads the enum value back from the combo box's item array at the selected index; the
        // items are in the order the constructor added them.
        this.computer.CurrentLicense = (PositionSystemComputerLicenseClass.LicenseTypes)((object[])this.licenseTypeComboBox.ObjectArrayOfItems)[this.licenseTypeComboBox.SelectedIndex];
#endregion
#region Change Owner change if necessary

        // The owner change is recorded before CompanyOwner is updated, so the call gets the new
        // owner ID as an argument while the computer still holds the old one.
        if (this.computer.CompanyOwner != companies[this.ownerComboBox.SelectedIndex].ID)
        {
            HardwareOperations.InsertOwnerChangeWhenChaningLicense(companies[this.ownerComboBox.SelectedIndex].ID,
                this.computer, this.UserClass);
        }
        this.computer.CompanyOwner = companies[this.ownerComboBox.SelectedIndex].ID;
        #endregion
        #region Change license

        // Called on every save, after any owner change has been written.
        HardwareOperations.ChangeLicense(computer, this.UserClass);
        #endregion
        #region Build eMailMessage
        this.mailMessage = new System.Net.Mail.MailMessage("system@company.example",
            this.UserClass.EMailAddress);
        // The body names the user, the owner company chosen in the combo box and the computer's
        // unique identifier.
        this.mailMessage.Body = string.Format(this.UserClass.Username + " du har ændret licensen til firmaet: " +
            companies[this.ownerComboBox.SelectedIndex].Name + " med DigPilotID: " + this.computer.Uniqueidentifier);

        this.mailMessage.ReplyTo = new MailAddress("support@company.example");
        this.mailMessage.Subject = string.Format("DigPilot - autrisation email");
        
        #endregion


        #region Send email if the license is a company license

        // Only a company license triggers the email. It is queued on the thread pool, so sending
        // does not hold up the form, which navigates away and closes right after.
        if (computer.CurrentLicense == PositionSystemComputerLicenseClass.LicenseTypes.Company)
        {
            ThreadPool.QueueUserWorkItem(this.SendMailMessage);
        }
                    
        #endregion
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    
    /// <summary>
    /// Runs on a thread pool thread. The state argument is not used; the message comes from the
    /// mailMessage field.
    /// </summary>
    private void SendMailMessage(object pState)
    {
        DigPilotIOMethods.DigPilotEMailClass.SendSystemMessage(mailMessage);
    }

    private void backButton_Click(object eventSender, EventArgs eventArgs)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Opens a new license list at this form's position and size; the back button then closes this
    /// form itself.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {

        LicenseListForm mainMenu = new LicenseListForm(UserClass, this.MainMenuForm, this.GetPositionAndSize());
        mainMenu.Visible = true;
        mainMenu.Activate();
        
    }

    public override void OnCrossPressed(FormClosingEventArgs pE)
    {
        this.ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool pDisposeManaged)
    {
        if (pDisposeManaged && components != null) components.Dispose();
        base.Dispose(pDisposeManaged);
    }

    #endregion
}
