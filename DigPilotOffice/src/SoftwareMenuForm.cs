/*
 * Presents a grid of big menu buttons, each opening one area of the office tools and closing this
 * menu. The constructor creates the buttons in dependency order, since each location is computed
 * from a button already placed. Most handlers build the target form from the same user, main-menu
 * reference and current position and size, show it, then close this form. The message button
 * instead gathers e-mail addresses onto the clipboard and leaves the form open. Back and the
 * window cross both open a new CloudMenuForm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using ClassDefinitions;

using ObsaLin;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls;

using JalvaVel;

using DigPilotLanguage.Properties;

using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;

using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class SoftwareMenuForm : DorneLiaStandardForm
{
    private IContainer components;
    private ButtonDP buttonBack;
    private ButtonDP buttonReport;
    private ButtonDP buttonSoftware;
    private ButtonDP buttonHardware;
    private ButtonDP buttonMachine;
    private ButtonDP buttonError;
    private ButtonDP buttonDebug;
    private ButtonDP buttonMessage;
    private ButtonDP buttonCountry;
    private ButtonDP buttonInventory;
    private ButtonDP buttonLog;

    public SoftwareMenuForm(UserClass theUser, DorneLiaStandardForm theMenuForm, FormSizeAndLocationInformation theSize)
        : base(theUser, theMenuForm, theSize)
    {
        // Each button is placed relative to one created earlier: software first, with inventory to
        // its right; hardware below software, with machine to its right; error below hardware, with
        // report and log to its right; debug below error, with message and country to its right.
        // Creating a button before its anchor would pass an unassigned field.
        this.buttonSoftware = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, ZalriViaPictures.Software(), WordsDP.Software, this);
        this.buttonSoftware.Click += new EventHandler(this.buttonSoftware_Click);

        // GetLocationBelowControl and GetLocationRightOfControl read the anchor's placement, so
        // moving one button shifts every button laid out from it.
        this.buttonHardware = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.buttonSoftware), ZalriViaPictures.Chip(), WordsDP.Hardware_Firmware, this);
        this.buttonHardware.Click += new EventHandler(this.buttonHardware_Click);

        this.buttonMachine = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonHardware), ZalriViaPictures.MachineControlLogo(), WordsDP.MachineName, this);
        this.buttonMachine.Click += new EventHandler(this.buttonMachine_Click);

        this.buttonError = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.buttonHardware), ZalriViaPictures.Error(), StringDecoder.GetString(65834196), this);
        this.buttonError.Click += new EventHandler(this.buttonError_Click);

        this.buttonDebug = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(this.buttonError), ZalriViaPictures.Debug(), StringDecoder.GetString(65834180), this);
        this.buttonDebug.Click += new EventHandler(this.buttonDebug_Click);

        this.buttonMessage = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonDebug), ZalriViaPictures.Message(), StringDecoder.GetString(65834036), this);
        this.buttonMessage.Click += new EventHandler(this.buttonMessage_Click);

        this.buttonCountry = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonMessage), ZalriViaPictures.Companies(), StringDecoder.GetString(65834009), this);
        this.buttonCountry.Click += new EventHandler(this.buttonCountry_Click);

        // Report sits beside error and is created after the debug row. That order works because
        // its only requirement is that error already exists.
        this.buttonReport = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonError), ZalriViaPictures.Report(), StringDecoder.GetString(65833990), this);
        this.buttonReport.Click += new EventHandler(this.buttonReport_Click);

        // Log is anchored on report, so it must follow report; together they extend the error row
        // to three buttons.
        this.buttonLog = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonReport), ZalriViaPictures.CorrectionLog(), WordsDP.CorrectionLog, this);
        this.buttonLog.Click += new EventHandler(this.buttonLog_Click);

        // Inventory shares the Report picture but has its own caption. It is anchored on software,
        // the first button.
        this.buttonInventory = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(this.buttonSoftware), ZalriViaPictures.Report(), StringDecoder.GetString(65834096), this);
        this.buttonInventory.Click += new EventHandler(this.buttonInventory_Click);

        // The back button's position comes from Buttons, not from any menu button, so it can be
        // created last.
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

    /// <summary>
    /// Applies the designer defaults: font autoscaling, a fixed single border, no icon, and an 881
    /// by 606 client area.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareMenuForm));
        this.SuspendLayout();
        // 
        // SoftwareMenuForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65834081);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65834081);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Like every navigation handler here, this one builds the form, shows and activates it, and
    /// closes this menu last, so the new window is visible before this one goes.
    /// </summary>
    private void buttonMachine_Click(object sender, EventArgs e)
    {
        BackupMachinesForm frm = new BackupMachinesForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonLog_Click(object sender, EventArgs e)
    {
        CorrectionLogListForm frm = new CorrectionLogListForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonInventory_Click(object sender, EventArgs e)
    {
        InventoryMenuForm frm = new InventoryMenuForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonReport_Click(object sender, EventArgs e)
    {
        DatabaseInfoForm frm = new DatabaseInfoForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonCountry_Click(object sender, EventArgs e)
    {
        CompaniesForm frm = new CompaniesForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonMessage_Click(object sender, EventArgs e)
    {
        // The inner braces only scope the address array. sB is declared outside them so the
        // clipboard step can read it.
        StringBuilder sB;
        {
            // Each address that passes IsValidEmail is appended with a separator after it, so the
            // separator also ends the text. For addresses a, x and b where only x is invalid, the
            // result is a + separator + b + separator.
            String[] emailAddresses = UserOperations.GetEmailAddressesFromCountry(StringDecoder.GetString(65834057));
            sB = new StringBuilder();
            foreach (String s in emailAddresses)
            {
                if (DigPilotIOMethods.DigPilotEMailClass.IsValidEmail(s))
                {
                    sB.Append(s + StringDecoder.GetString(65834048));
                }
            }
        }
        // When no address is valid the clipboard is left untouched, since Clipboard.SetText
        // rejects an empty string.
        if (sB.Length > 0)
            Clipboard.SetText(sB.ToString());
    }

    private void buttonError_Click(object sender, EventArgs e)
    {
        ErrorForm frm = new ErrorForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonDebug_Click(object sender, EventArgs e)
    {        
        DebugLogListForm frm = new DebugLogListForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonHardware_Click(object sender, EventArgs e)
    {
        FirmwaresForm frm = new FirmwaresForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    /// <summary>
    /// This builds a new SoftwareUpdateMenuForm rather than showing the stored MainMenuForm instance.
    /// </summary>
    private void buttonSoftware_Click(object sender, EventArgs e)
    {
        SoftwareUpdateMenuForm frm = new SoftwareUpdateMenuForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Back builds a fresh CloudMenuForm instead of returning to MainMenuForm. It still passes
    /// MainMenuForm along, so later forms keep the same main-menu reference.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm frm = new CloudMenuForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // This receives FormClosingEventArgs, so the form is already closing. It only opens the
        // CloudMenuForm and does not call Close.
        this.ToGoWhenBackButtonPressed();
    }
}
