/*
 * Builds a menu of large buttons laid out relative to one another and routes each click to its
 * screen. Features, Licenses and Sensors each open their form with the same user, main menu and
 * window position and then close this menu. Copy e-mail puts the company's valid addresses on the
 * clipboard. Translations is shown disabled, and Sensors is hidden unless the company ID is 2 or
 * 3. Back and the window cross open the cloud menu.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using System.Data.SqlClient;
using DigPilotIOMethods;
using JalvaVel;
using DigPilotLanguage.Properties;
using ClassDefinitions;

public sealed class OptionsMenuForm : DorneLiaStandardForm
{
    IContainer components;

    private ObsaLin.Controls.ButtonDP buttonDPFeatures;
    private ObsaLin.Controls.ButtonDP buttonDPTranslations;
    private ObsaLin.Controls.ButtonDP buttonDPBack;
    private ObsaLin.Controls.ButtonDP buttonDPLicenses;
    private ObsaLin.Controls.ButtonDP buttonDPCopyEmail;
    private ObsaLin.Controls.ButtonDP buttonDPSensors;

    public OptionsMenuForm(UserClass TUserClass, DorneLiaStandardForm TDigPilotMainMenuForm, FormSizeAndLocationInformation TFormSizeAndLocationInformation)
        : base(TUserClass, TDigPilotMainMenuForm, TFormSizeAndLocationInformation)
    {
        // Translations takes the first position and anchors the layout: Features goes to its
        // right, Licenses below it, Copy e-mail to the right of Licenses and Sensors to the right
        // of Copy e-mail, so moving Translations moves the whole grid.
        buttonDPTranslations = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, ZalriViaPictures.Translations(), WordsDP.Translations, this);
        buttonDPFeatures = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetRectangleRightOfControl(buttonDPTranslations).Location, ZalriViaPictures.Features(), WordsDP.Features, this);
        buttonDPFeatures.Click += new EventHandler(buttonDPFeatures_Click);
        buttonDPLicenses = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(buttonDPTranslations), ZalriViaPictures.Licenses(), WordsDP.Licenses, this);
        buttonDPLicenses.Click += new EventHandler(buttonDPLicenses_Click);
        buttonDPTranslations.Click += new EventHandler(buttonDPTranslations_Click);
        // The button is disabled, so clicks never reach its empty handler.
        buttonDPTranslations.Enabled = false;
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
        buttonDPCopyEmail = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetRectangleRightOfControl(buttonDPLicenses).Location, ZalriViaPictures.Message(), WordsDP.EMailAdress + " " + WordsDP.Copy, this);
        buttonDPCopyEmail.Click += new EventHandler(buttonDPCopyEmailAdress_Click);
        buttonDPSensors = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(buttonDPCopyEmail), ZalriViaPictures.Sensors(), WordsDP.Sensors, this);
        buttonDPSensors.Click += new EventHandler(buttonDPSensors_Click);
        // Sensors stays visible only for company IDs 2 and 3; for all other companies the button
        // is still created but hidden.
        if (UserClass.CompanyID != 2 && UserClass.CompanyID != 3)
        {
            buttonDPSensors.Visible = false;
        }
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsMenuForm));
        this.SuspendLayout();
        //
        // OptionsMenuForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(881, 606);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Name = "DigPilotDownloadServices";
        ShowIcon = false;
        Text = "DigPilotDownloadServices";
        this.ResumeLayout(false);
    }

    private void buttonDPSensors_Click(object sender, EventArgs e)
    {
        SensorsForm _SensorsForm = new SensorsForm(UserClass, MainMenuForm, GetPositionAndSize());
        _SensorsForm.Visible = true;
        _SensorsForm.Activate();
        // The sensors form is shown before Close, so the user lands on it.
        Close();
    }

    /// <summary>
    /// Collects the company's addresses one per line and drops any that fail IsValidEmail. Example:
    /// three addresses of which one fails give two lines, each ending in Environment.NewLine.
    /// </summary>
    private void buttonDPCopyEmailAdress_Click(object sender, EventArgs e)
    {
        System.Text.StringBuilder EMailAddress;
        string[] Email = UserOperations.GetEmailAddressesForCompany(UserClass.CompanyID);
        EMailAddress = new System.Text.StringBuilder();
        foreach (string Email1 in Email)
        {
            if (DigPilotEMailClass.IsValidEmail(Email1))
            {
                EMailAddress.Append(Email1 + Environment.NewLine);
            }
        }
        // Clipboard.SetText throws on an empty string, so when no address is valid the clipboard
        // is left unchanged.
        if (EMailAddress.Length > 0)
        {
            Clipboard.SetText(EMailAddress.ToString());
        }
    }

    private void buttonDPLicenses_Click(object sender, EventArgs e)
    {
        LicenseListForm _LicenseListForm = new LicenseListForm(UserClass, MainMenuForm, GetPositionAndSize());
        _LicenseListForm.Visible = true;
        _LicenseListForm.Activate();
        Close();
    }

    private void buttonDPFeatures_Click(object sender, EventArgs e)
    {
        DealerFeaturesForm _DealerFeaturesForm = new DealerFeaturesForm(UserClass, MainMenuForm, GetPositionAndSize());
        _DealerFeaturesForm.Visible = true;
        _DealerFeaturesForm.Activate();
        Close();
    }

    private void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Back leads to the cloud menu, opened with this form's position and size.
        CloudMenuForm _CloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        _CloudMenuForm.Visible = true;
        _CloudMenuForm.Activate();
    }

    private void buttonDPTranslations_Click(object sender, EventArgs e)
    {

    }

    #region Windows-Vom Form generierter Code

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross takes the same route as Back.
        ToGoWhenBackButtonPressed();
    }

    #endregion
}
