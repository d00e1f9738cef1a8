/*
 * Shows the message, stack trace and upload time of one error log entry in labels stacked on a
 * panel above the button row. The constructor places each label relative to the one before it: the
 * message at the top, the stack trace filling the space down to the back button, and the upload
 * time right-aligned beneath that. Leaving by the back button or the window cross opens an
 * ErrorForm at this form's position and size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using ObsaLin.Controls;
using DigPilotLanguage.Properties;
using ObsaLin.Controls.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Fonts;
using DigPilotIOMethods;

/// <summary>
/// Displaying a form with a complete errorlog to the user, for instane in connection with crashes of the program
/// </summary>
public sealed partial class ErrorLogForm : DorneLiaStandardForm
{
    private ButtonDP backButton;

    private LabelDPText labelMessage;

    private LabelDPText labelStackTrace;

    private LabelDPText labelUpLoaded;

    private PanelDP panelAboveButtons;

    private ErrorLogClass errorLogClass;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Stays true until the message label first gets focus, so TextBoxMessage_Focused moves focus
    /// to the back button only that first time.
    /// </summary>
    private bool neverBeenFocused = true;

    public ErrorLogForm(UserClass pUserClass, DorneLiaStandardForm pFormBefore,
       FormSizeAndLocationInformation pFormSizeAndLocation, ErrorLogClass pErrorLog)
        : base(pUserClass, pFormBefore, pFormSizeAndLocation)
    {
        this.errorLogClass = pErrorLog;
        this.Text = string.Empty;
        this.panelAboveButtons = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        #region Back button
        this.backButton = Buttons.GetBackButton(this);
        this.backButton.Click += new EventHandler(this.backButton_Click_Standard);
#endregion
        #region Labels info & text boxes
        this.labelMessage = new LabelDPText(this.panelAboveButtons);
        this.labelStackTrace = new LabelDPText(this.panelAboveButtons);
        this.labelUpLoaded = new LabelDPText(this.panelAboveButtons);

        // Aligns the message with the back button's left edge, converted into panel coordinates by
        // subtracting the panel's X.
        this.labelMessage.Location = new Point(this.backButton.Location.X - this.panelAboveButtons.Location.X, 0);
        this.labelMessage.Font = FontsDP.HeadingTextFont;            
        this.labelMessage.Text = pErrorLog.Message;
        // The height is the measured text height, rounded, plus a 5-pixel margin: 18.4 rounds to
        // 18 and gives 23. The width leaves twice the standard control spacing free on the right.
        this.labelMessage.Size = new Size(this.Width - this.labelMessage.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl,
            (int)System.Math.Round(backButton.Graphics.MeasureString(pErrorLog.Message,
            this.labelMessage.Font).Height, 0) + 5);

        this.labelStackTrace.Text = pErrorLog.StackTrace;
        this.labelStackTrace.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // These two steps must run after the message label is sized, because both the location and
        // the height down to the buttons are derived from that label.
        this.labelStackTrace.Location = LocationAndSizeMethods.GetLocationBelowControl(this.labelMessage);
        this.labelStackTrace.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(this.labelMessage, this.backButton);
        this.labelStackTrace.ScrollBars = LocationAndSizeMethods.GetVerticalScrollBarsIfNeeded(this.labelStackTrace);

        this.labelUpLoaded.Text = pErrorLog.TimeUpLoaded.LocalDateTime.ToString();
        this.labelUpLoaded.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        // The size is fitted to the text before the location is computed, because right-aligning
        // under the stack trace depends on this width.
        this.labelUpLoaded.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(this.labelUpLoaded);
        this.labelUpLoaded.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(this.labelUpLoaded, this.labelStackTrace);
        this.labelUpLoaded.ScrollBars = ScrollBars.None;
        
        #endregion

        this.backButton.Focus();
        this.labelMessage.GotFocus += new EventHandler(this.TextBoxMessage_Focused);
    }

    /// <summary>
    /// Acts only on the message label's first focus and sends focus back to the back button, so the
    /// form opens with the button focused. Later focus events leave focus on the label.
    /// </summary>
    private void TextBoxMessage_Focused(object pSender, EventArgs pE)
    {
        if (this.neverBeenFocused)
        {
            this.backButton.Focus();
            this.neverBeenFocused = false;
        }
    }

	private void backButton_Click_Standard(object pSender, EventArgs eventArgs)
	{
        this.ToGoWhenBackButtonPressed();
		this.Close();
	}


    /// <summary>
    /// Closing through the window cross opens the error form, just as the back button does.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs pE)
    {
        this.ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        ErrorForm errorForm = new ErrorForm(UserClass, this.MainMenuForm, this.GetPositionAndSize());
        errorForm.Visible = true;
        errorForm.Activate();
    }

    /// <summary>
    /// Dispsoe of all components if neccesary
    /// </summary>
    protected override void Dispose(bool pDisposeManaged)
    {
        if (pDisposeManaged && this.components != null) this.components.Dispose();
        base.Dispose(pDisposeManaged);
    }
}
