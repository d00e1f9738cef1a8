using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;

/// <summary>
/// Shows one message: its subject, its body, who sent it and when. The body is loaded by the
/// caller before this form opens.
/// </summary>
public sealed class MessageDetailsForm : DorneLiaStandardForm
{
    IContainer components;
    ButtonDP buttonDPBack;

    LabelDPText labelDPSubject;
    LabelDPText labelDPBody;
    LabelDPText labelDPFromAndTimeSent;

    PanelDP panel;

    bool _firstTry = true;

    public MessageDetailsForm(UserClass user, DorneLiaStandardForm mainMenuForm,
        FormSizeAndLocationInformation formSizeAndLocationInformation, MessageClass message)
        : base(user, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.Messages;
        panel = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += buttonDPBack_Click;

        labelDPSubject = new LabelDPText(panel);
        labelDPBody = new LabelDPText(panel);
        labelDPFromAndTimeSent = new LabelDPText(panel);

        // The subject lines up with the back button; the panel's X is subtracted because the label
        // is placed inside the panel.
        labelDPSubject.Location = new Point(buttonDPBack.Location.X - panel.Location.X, 0);
        labelDPSubject.Font = FontsDP.HeadingTextFont;
        labelDPSubject.Text = message.Subject;
        labelDPSubject.Size = new Size(this.Width - labelDPSubject.Location.X - 2 * LocationAndSizeMethods.HorizontalDistanceNextControl, (int)Math.Round(buttonDPBack.Graphics.MeasureString(message.Subject, labelDPSubject.Font).Height, 0) + 5);

        labelDPBody.Text = message.Body;
        labelDPBody.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        labelDPBody.Location = LocationAndSizeMethods.GetLocationBelowControl(labelDPSubject);
        labelDPBody.Size = LocationAndSizeMethods.GetSizeAboveButtonsAndBelowControl(labelDPSubject, buttonDPBack);
        labelDPBody.ScrollBars = LocationAndSizeMethods.GetVerticalScrollBarsIfNeeded(labelDPBody);

        // Sender and send time sit right-aligned under the body, the time in this machine's zone.
        labelDPFromAndTimeSent.Text = WordsDP.From + ": " + message.UserNameOfSender + "   " + WordsDP.Sent + ": " + message.TimeSent.LocalDateTime.ToString();
        labelDPFromAndTimeSent.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        labelDPFromAndTimeSent.Size = LocationAndSizeMethods.GetSizeAdjustedForFontAndText(labelDPFromAndTimeSent);
        labelDPFromAndTimeSent.Location = LocationAndSizeMethods.GetLocationAlignedRightUnderControl(labelDPFromAndTimeSent, labelDPBody);
        labelDPFromAndTimeSent.ScrollBars = ScrollBars.None;

        buttonDPBack.Focus();
        labelDPSubject.GotFocus += labelDPSubject_GotFocus;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// If the subject receives focus first, focus is handed to the back button once.
    /// </summary>
    void labelDPSubject_GotFocus(object sender, EventArgs e)
    {
        if (_firstTry)
        {
            buttonDPBack.Focus();
            _firstTry = false;
        }
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Back returns to the message list, which is read again.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        MessagesForm messagesForm = new MessagesForm(UserClass, MainMenuForm, GetPositionAndSize());
        messagesForm.Visible = true;
        messagesForm.Activate();
    }
}
