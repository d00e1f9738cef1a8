/*
 * Displays one debug log entry, with its message, machine ID and upload time, in labels inside a
 * panel above the buttons. It also copies the message to the clipboard when the form is built.
 * Focus is steered to the Back button, and Back or the close cross open a new debug log list form.
 */
#region Namespaces

using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using ObsaLin;
using Fonts = ObsaLin.Fonts;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

/// <summary>
/// This form shows the details of a debug log.
/// </summary>
public sealed class DebugLogDetailsForm : DorneLiaStandardForm
{
    private IContainer components;

    private ButtonDP ButtonBack;
    private LabelDPText LabelMessage;
    private LabelDPText LabelMachineID;
    private LabelDPText LabelTimeUploaded;
    private PanelDP PanelForControls;
    private DebugLogStruct DebugLog;
    /// <summary>
    /// Cleared the first time the message label receives focus, so only that first focus is
    /// redirected.
    /// </summary>
    private bool FirstFocus = true;

    public DebugLogDetailsForm(
        UserClass pUserClass,
        DorneLiaStandardForm pMainMenuForm,
        FormSizeAndLocationInformation aFormSizeAndLocation,
        DebugLogStruct pDebugLog)
        : base(pUserClass, pMainMenuForm, aFormSizeAndLocation)
    {
        DebugLog = pDebugLog;
        this.Text = String.Empty;

        PanelForControls = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        ButtonBack = Buttons.GetBackButton(this);
        ButtonBack.Click += new EventHandler(ButtonBack_Click);

        LabelMessage = new LabelDPText(PanelForControls);
        LabelMachineID = new LabelDPText(PanelForControls);
        LabelTimeUploaded = new LabelDPText(PanelForControls);

        // Converts the Back button's form X into panel coordinates, so the message lines up with
        // the Back button's left edge at the top of the panel.
        LabelMessage.Location = new Point(ButtonBack.Location.X - PanelForControls.Location.X, 0);
        LabelMessage.Font = Fonts.FontsDP.HeadingTextFont;
        LabelMessage.Text = pDebugLog.Message;
        // The width runs to the form's right edge minus two standard gaps. The height is the
        // measured text height, rounded, plus 5, so a measured 18.4 gives 18 + 5 = 23.
        LabelMessage.Size = new Size(this.Width - LabelMessage.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl,
            (int)Math.Round(ButtonBack.Graphics.MeasureString(pDebugLog.Message, LabelMessage.Font).Height, 0) + 5);
        LabelMessage.ScrollBars = ScrollBars.Both;

        LabelMachineID.Text = pDebugLog.MachineID.ToString();
        LabelMachineID.Font = Fonts.FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // The machine ID label sits below the message and takes all the space down to the buttons.
        LabelMachineID.Location = LocationAndSizeMethods.GetLocationBelowControl(LabelMessage);
        LabelMachineID.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(LabelMessage, ButtonBack);
        LabelMachineID.ScrollBars = ScrollBars.Both;
        LabelMachineID.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);

        // The stored offset time is converted to local time for display.
        LabelTimeUploaded.Text = pDebugLog.TimeUpLoaded.LocalDateTime.ToString();
        LabelTimeUploaded.Font = Fonts.FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // The upload time is sized to its own text first, because its right-aligned position under
        // the machine ID label depends on that size.
        LabelTimeUploaded.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(LabelTimeUploaded);
        LabelTimeUploaded.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(LabelTimeUploaded, LabelMachineID);
        LabelTimeUploaded.ScrollBars = ScrollBars.None;

        // Back gets focus here. If the message label still takes focus later, the handler attached
        // next sends it back to Back once.
        ButtonBack.Focus();
        LabelMessage.GotFocus += new EventHandler(LabelMessage_GotFocus);
        // Clipboard.SetText throws on a null or empty string, so the copy runs only when there is
        // a message.
        if (!String.IsNullOrEmpty(pDebugLog.Message))
        {
            Clipboard.SetText(pDebugLog.Message);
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // DebugLogDetailsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CoordinatorInformationForm";
        this.ShowIcon = false;
        this.Text = "CoordinatorInformationForm";
        this.ResumeLayout(false);

    }

    private void LabelMessage_GotFocus(object sender, EventArgs e)
    {
        // Only the first focus is redirected. After that the user can click into the message to
        // scroll or select it.
        if (FirstFocus)
        {
            ButtonBack.Focus();
            FirstFocus = false;
        }
    }
    private void ButtonBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }
    /// <summary>
    /// The cross opens the list just as Back does, and the form is already closing.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
    /// <summary>
    /// Creates a fresh DebugLogListForm at this form's position and size.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        DebugLogListForm WDebugLogList = new DebugLogListForm(UserClass, MainMenuForm, GetPositionAndSize());
        WDebugLogList.Visible = true;
        WDebugLogList.Activate();
    }
}
