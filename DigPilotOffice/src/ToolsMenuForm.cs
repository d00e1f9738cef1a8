/*
 * Shows a row of three big buttons, for machine control update, office software update export and
 * demonstration export, plus Back. Each of the three builds its target form with the same user,
 * main menu and current position and size, shows it, and closes this menu. Back and the window
 * cross open a new CloudMenuForm rather than the stored main menu.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DigPilotLanguage.Properties;

using ObsaLin;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls;

using JalvaVel;

using ClassDefinitions;

public sealed class ToolsMenuForm : DorneLiaStandardForm
{
    private IContainer components;
    private ButtonDP buttonMachineControl;
    private ButtonDP buttonOffice;
    private ButtonDP buttonDemonstration;
    private ButtonDP buttonBack;

    public ToolsMenuForm(UserClass theUser, DorneLiaStandardForm theMenuForm, FormSizeAndLocationInformation theSize)
        : base(theUser, theMenuForm, theSize)
    {
        this.buttonMachineControl = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, ZalriViaPictures.MachineControlLogo(), WordsDP.MachineControl, this);
        this.buttonMachineControl.Click += new EventHandler(this.buttonMachineControl_Click);

        // Office is placed to the right of machine control, and demonstration to the right of
        // office, so the three must be created in this order.
        this.buttonOffice = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonMachineControl), ZalriViaPictures.ZalriViaOfficeLogo(), StringDecoder.GetString(65831495), this);
        this.buttonOffice.Click += new EventHandler(this.buttonOffice_Click);

        this.buttonDemonstration = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonOffice), ZalriViaPictures.ZalriViaDemonstrationLogo(), WordsDP.DigPilotDemonstration, this);
        this.buttonDemonstration.Click += new EventHandler(this.buttonDemonstration_Click);

        // The back button's position comes from Buttons itself, independent of the row above.
        this.buttonBack = Buttons.GetBackButton(this);
        this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
    }
    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if( components != null )
                components.Dispose();
        }
        base.Dispose( disposing );
    }
    #endregion

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolsMenuForm));
        this.SuspendLayout();
        // 
        // ToolsMenuForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65831857);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65831857);
        this.ResumeLayout(false);
    }

    private void buttonDemonstration_Click(object sender, EventArgs e)
    {
        DemonstrationVersionExportForm frm = new DemonstrationVersionExportForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonOffice_Click(object sender, EventArgs e)
    {
        // The office button opens the software update export form, not a general office menu.
        SoftwareUpdateExportForm frm = new SoftwareUpdateExportForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonMachineControl_Click(object sender, EventArgs e)
    {
        MachineUpdateForm frm = new MachineUpdateForm(
                    this.UserClass,
                    this.MainMenuForm,
                    this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// This is the same destination as SoftwareMenuForm's back path: a new CloudMenuForm at this
    /// form's position and size, with MainMenuForm passed on unchanged.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm frm = new CloudMenuForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Activate();
        frm.Visible = true;			
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross arrives while the form is already closing, so only the CloudMenuForm is opened
        // here. Back additionally calls Close.
        ToGoWhenBackButtonPressed();
    } 
}
