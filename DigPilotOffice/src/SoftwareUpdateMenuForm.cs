/*
 * A menu of five large buttons, each leading to a software-update form. Every button handler
 * creates its target form with the same user, main menu and current position and size, shows and
 * activates it, then closes this menu. Back and the window cross lead to SoftwareMenuForm. Four
 * buttons are stacked in a column, each placed below the one before it, and the fifth sits to the
 * right of the first. Their labels come from StringDecoder keys.
 */
#pragma warning disable
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotStringMethods;
using DigPilotLanguage.Properties;
using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class SoftwareUpdateMenuForm : DorneLiaStandardForm
{
    private ObsaLin.Controls.ButtonDP SoftwareUpdateFilesButton;
    private ObsaLin.Controls.ButtonDP FolderUpdateButton;
    private ObsaLin.Controls.ButtonDP OfficeUpdateFilesButton;
    private ObsaLin.Controls.ButtonDP SoftwareUpdateButton;
    private ObsaLin.Controls.ButtonDP CompanyButton;
    private ObsaLin.Controls.ButtonDP BackButton;
    private System.ComponentModel.IContainer components = null;

    public SoftwareUpdateMenuForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm,
        FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {

        this.BackButton = Buttons.GetBackButton(this);
        this.BackButton.Click += new EventHandler(BackButton_Click);

        // The first button sets the anchor point. Each later button is placed relative to an
        // earlier one, so the buttons must be created in this order.
        this.SoftwareUpdateFilesButton = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, StringDecoder.GetString(65833668), this);
        this.SoftwareUpdateFilesButton.Click += new EventHandler(SoftwareUpdateFilesButton_Click);
        this.OfficeUpdateFilesButton = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.SoftwareUpdateFilesButton), StringDecoder.GetString(65833507), this);
        this.OfficeUpdateFilesButton.Click += new EventHandler(OfficeUpdateFilesButton_Click);
        this.CompanyButton = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.OfficeUpdateFilesButton), StringDecoder.GetString(65833478), this);
        this.CompanyButton.Click += new EventHandler(CompanyButton_Click);
        this.SoftwareUpdateButton = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.CompanyButton), StringDecoder.GetString(65833581), this);
        this.SoftwareUpdateButton.Click += new EventHandler(SoftwareUpdateButton_Click);
        // Placed beside the first button, starting a second column.
        this.FolderUpdateButton = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.SoftwareUpdateFilesButton), StringDecoder.GetString(65833555), this);
        this.FolderUpdateButton.Click += new EventHandler(FolderUpdateButton_Click);
    }

    /// <summary>
    /// Shared pattern for the menu buttons: the new form is made visible and activated first, and
    /// only then does this menu close.
    /// </summary>
    private void FolderUpdateButton_Click(object sender, EventArgs e)
    {
        FolderUpdateForm _Form = new FolderUpdateForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
        this.Close();
    }

    private void CompanyButton_Click(object sender, EventArgs e)
    {
        CompanyForm _Form = new CompanyForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
        this.Close();
    }

    private void OfficeUpdateFilesButton_Click(object sender, EventArgs e)
    {
        OfficeUpdateFilesForm _Form = new OfficeUpdateFilesForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
        this.Close();
    }

    private void SoftwareUpdateButton_Click(object sender, EventArgs e)
    {
        SoftwareUpdateForm _Form = new SoftwareUpdateForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
        this.Close();
    }

    private void SoftwareUpdateFilesButton_Click(object sender, EventArgs e)
    {
        SoftwareUpdateFilesForm _Form = new SoftwareUpdateFilesForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
        this.Close();
    }

    /// <summary>
    /// Only opens the software menu. BackButton_Click closes this form afterwards, and
    /// OnCrossPressed runs while the form is already closing.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm _Form = new SoftwareMenuForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
        _Form.Visible = true;
        _Form.Activate();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateMenuForm));
        this.SuspendLayout();
        // 
        // MainMenuForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CorrespondenceForm";
        this.ShowIcon = false;
        this.Text = "CorrespondenceForm";
        this.ResumeLayout(false);

    }

    #region EventHandlerFunctions

    /// <summary>
    /// Opens the previous menu, then closes this one.
    /// </summary>
    private void BackButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    #endregion

    /// <summary>
    /// The form is already closing here, so this only opens the software menu.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
