/*
 * Builds the cloud menu of large buttons, each of which opens one management form at this form's
 * position and size and then closes the menu. Buttons are created in a fixed order because each
 * position is derived from a button that is already placed. Visibility is then trimmed by the
 * logged-in user's company type and ID. Back and the close cross both return to the main menu form
 * passed in, making it visible and enabled again rather than creating a new one.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;

using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using JalvaVel;
using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;

#endregion

/// <summary>
/// Represents the menu.
/// </summary>
public sealed class CloudMenuForm : DorneLiaStandardForm
{
    /// <summary>
    /// One field per menu button, each wired to its own click handler in the constructor.
    /// </summary>
    private ButtonDP ButtonUsers;
    private ButtonDP ButtonBackups;
    private ButtonDP ButtonCompanies;
    private ButtonDP ButtonSoftwares;
    private ButtonDP ButtonAccesses;
    private ButtonDP ButtonSettings;
    private ButtonDP ButtonBack;
    private ButtonDP ButtonDealers;
    private ButtonDP ButtonManuals;
    private ButtonDP ButtonPreferences;
    private ButtonDP ButtonAdministrator;
    private ButtonDP ButtonKits;

    /// <summary>
    /// Designer container, disposed in Dispose when it is not null.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Creates an instance of CloudMenuForm.
    /// </summary>
    /// <param name="aUserClass">The user that is logged in.</param>
    public CloudMenuForm(
        UserClass aUserClass,
        DorneLiaStandardForm aMainMenuForm,
        FormSizeAndLocationInformation aFormSizeAndLocation
        )
        : base(aUserClass, aMainMenuForm, aFormSizeAndLocation)
    {
        // Buttons are laid out as a grid by chaining positions from earlier buttons, so each
        // anchor button must be created before the buttons placed relative to it. Users, Backups
        // and Companies form the top row. Software and Dealers sit below Users and Companies.
        // Settings goes below Software, and Preferences below Settings, so there are four rows of
        // up to three.
        ButtonUsers = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, ZalriViaPictures.Users(), WordsDP.Users, this);
        ButtonUsers.Click += new EventHandler(ButtonUsers_Click);

        ButtonBackups = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonUsers), ZalriViaPictures.Backups(), WordsDP.Backups, this);
        ButtonBackups.Click += new EventHandler(ButtonBackups_Click);

        ButtonCompanies = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonBackups), ZalriViaPictures.Companies(), WordsDP.Companies, this);
        ButtonCompanies.Click += new EventHandler(ButtonCompanies_Click);

        ButtonSoftwares = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(ButtonUsers), ZalriViaPictures.Software(), WordsDP.Software, this);
        ButtonSoftwares.Click += new EventHandler(ButtonSoftware_Click);
        // Access takes the middle slot of the second row, right of Software.
        ButtonAccesses = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonSoftwares), ZalriViaPictures.Access(), WordsDP.Access, this);
        ButtonAccesses.Click += new EventHandler(ButtonAccesses_Click);

        ButtonSettings = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(ButtonSoftwares), ZalriViaPictures.Preferences(), WordsDP.Settings, this);
        ButtonSettings.Click += new EventHandler(ButtonSettings_Click);
        // Manuals goes right of Settings, and Kits is later placed right of Manuals, so the third
        // row reads Settings, Manuals, Kits.
        ButtonManuals = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonSettings), ZalriViaPictures.Manuals(), WordsDP.Manuals, this);
        ButtonManuals.Click += new EventHandler(ButtonManuals_Click);
        
        // Dealers can only be created after Companies, since its position is taken below that
        // button.
        ButtonDealers = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(ButtonCompanies), ZalriViaPictures.Dealers(), WordsDP.Dealers, this);
        ButtonDealers.Click += new EventHandler(ButtonDealers_Click);
        ButtonPreferences = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(ButtonSettings), ZalriViaPictures.Sites(), WordsDP.Preferences, this);
        ButtonPreferences.Click += new EventHandler(ButtonPreferences_Click);
        // Administrator fills the slot right of Preferences, making the fourth row two buttons
        // wide.
        ButtonAdministrator = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonPreferences), ZalriViaPictures.Administrator(), WordsDP.Administrator, this);
        ButtonAdministrator.Click += new EventHandler(ButtonAdministrator_Click);
        ButtonKits = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(ButtonManuals), ZalriViaPictures.Kits(), WordsDP.Kits, this);
        ButtonKits.Click += new EventHandler(ButtonKits_Click);

        // Only Manufacturer hides anything: it loses Companies and Dealers. Dealer and any other
        // company type keep every button.
        switch (UserClass.CompanyType)
        {
            case CompanyType.Manufacturer:
                //  A manufacturer cannot see dealers or companies section.
                this.ButtonCompanies.Visible = false;
                this.ButtonDealers.Visible = false;
                break;
            case CompanyType.Dealer:
                break;

        }


        // The Back button comes from the shared factory and is not part of the chained grid.
        ButtonBack = Buttons.GetBackButton(this);
        ButtonBack.Click += new EventHandler(ButtonBack_Click);

        // Access is always created and wired but stays disabled, so its click handler cannot run
        // from this menu.
        ButtonAccesses.Enabled = false;

        // Administrator stays visible only for the two user IDs listed here. Every other user has
        // it hidden.
        if ((UserClass.ID != 1) && (UserClass.ID != 60212))
        {
            ButtonAdministrator.Visible = false;
        }

    }

    /// <summary>
    /// Each click handler follows the same sequence: create the target form with GetPositionAndSize
    /// so it appears where the menu was, show and activate it, then close the menu.
    /// </summary>
    void ButtonPreferences_Click(object sender, EventArgs e)
    {
        PreferencesMenuForm wPreferencesMenu = new PreferencesMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        wPreferencesMenu.Visible = true;
        wPreferencesMenu.Activate();
        Close();
    }
    /// <summary>
    /// The Administrator button opens SoftwareMenuForm.
    /// </summary>
    void ButtonAdministrator_Click(object sender, EventArgs e)
    {
        SoftwareMenuForm wSoftwareMenu = new SoftwareMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        wSoftwareMenu.Visible = true;
        wSoftwareMenu.Activate();
        Close();
    }

    void ButtonManuals_Click(object sender, EventArgs e)
    {
        ManualsForm wManuals = new ManualsForm(UserClass, MainMenuForm, GetPositionAndSize());
        wManuals.Visible = true;
        wManuals.Activate();
        Close();
    }

    /// <summary>
    /// The main menu is restored before this form closes.
    /// </summary>
    void ButtonBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    /// <summary>
    /// Reuses the main menu instance passed to the constructor. Setting both Visible and Enabled
    /// makes it shown and able to accept input again.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        MainMenuForm.Visible = true;
        MainMenuForm.Enabled = true;
        MainMenuForm.Activate();
    }
    /// <summary>
    /// The Software button opens ToolsMenuForm.
    /// </summary>
    void ButtonSoftware_Click(object sender, EventArgs e)
    {
        ToolsMenuForm wToolsMenu = new ToolsMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        wToolsMenu.Visible = true;
        wToolsMenu.Activate();
        Close();
    }
    void ButtonBackups_Click(object sender, EventArgs e)
    {
        BackupsForm wBackups = new BackupsForm(UserClass, MainMenuForm, GetPositionAndSize());
        wBackups.Visible = true;
        wBackups.Activate();
        Close();
    }
    /// <summary>
    /// The Settings button opens the language settings form.
    /// </summary>
    void ButtonSettings_Click(object sender, EventArgs e)
    {
        LanguageSettingsForm wSettings = new LanguageSettingsForm(UserClass, MainMenuForm, GetPositionAndSize());
        wSettings.Visible = true;
        wSettings.Activate();
        Close();
    }

    /// <summary>
    /// The Dealers button opens OptionsMenuForm.
    /// </summary>
    void ButtonDealers_Click(object sender, EventArgs e)
    {
        OptionsMenuForm wOptionsMenu = new OptionsMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        wOptionsMenu.Visible = true;
        wOptionsMenu.Activate();
        Close();
    }
    /// <summary>
    /// Reachable only if Access is enabled, which the constructor never does.
    /// </summary>
    void ButtonAccesses_Click(object sender, EventArgs e)
    {
        CompanyAccessForm wCompanyAccess = new CompanyAccessForm(UserClass, MainMenuForm, GetPositionAndSize());
        wCompanyAccess.Visible = true;
        wCompanyAccess.Activate();
        this.Close();
    }
    /// <summary>
    /// Kits, Companies and Users call Activate before setting Visible. The other handlers call them
    /// in the reverse order.
    /// </summary>
    void ButtonKits_Click(object sender, EventArgs e)
    {
        KitsForm wCompanyKitsForm = new KitsForm(UserClass, MainMenuForm, GetPositionAndSize());
        wCompanyKitsForm.Activate();
        wCompanyKitsForm.Visible = true;
        this.Close();
    }
    void ButtonCompanies_Click(object sender, EventArgs e)
    {
        CompanyManagementForm wCompaniesForm = new CompanyManagementForm(UserClass, MainMenuForm, GetPositionAndSize());
        wCompaniesForm.Activate();
        wCompaniesForm.Visible = true;
        this.Close();
    }
    void ButtonUsers_Click(object sender, EventArgs e)
    {
        UserManagementForm wUsersForm = new UserManagementForm(UserClass, MainMenuForm, GetPositionAndSize());
        wUsersForm.Activate();
        wUsersForm.Visible = true;
        this.Close();
    }
    /// <summary>
    /// The cross also returns to the main menu. The form is already closing, so only the navigation
    /// step runs.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
    /// <summary>
    /// Disposes the designer container when present, then the base form.
    /// </summary>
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloudMenuForm));
        this.SuspendLayout();
        // 
        // CloudMenuForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "Menu";
        this.ShowIcon = false;
        this.Text = "Menu";
        this.ResumeLayout(false);

    }
}
