using System;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;

/// <summary>
/// Message form for the given machine units, shown as a dialog. In reply mode it prefills the
/// subject and quotes the original.
/// </summary>
public sealed class MessageForm : SendMessageForm
{
    private System.ComponentModel.IContainer components = null;

    private long[] unitIds;

    public MessageForm(UserClass userClass,
        DorneLiaStandardForm mainMenuForm,
        FormSizeAndLocationInformation formSizeAndLocationInformation,
        long[] unitIds,
        MessageClass message,
        bool reply)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        this.unitIds = unitIds;
        this.buttonDPBack.Click += new EventHandler(this.Back_Clicked);
        this.buttonDPSend.Click += new EventHandler(this.Send_Clicked);

        this.Text = WordsDP.FormNames_NewMessageForm;

        // message is only read in reply mode; a new message starts with empty boxes.
        if (reply)
        {
            this.textBoxDPSubject.Text = StringDP.AddReIfNecessary(message.Subject);
            this.textBoxDPBody.Text = Environment.NewLine + Environment.NewLine + "----"
                + Environment.NewLine + WordsDP.From + ": " + message.UserNameOfSender
                + Environment.NewLine + WordsDP.Sent + ": " + message.TimeSent.LocalDateTime.ToString()
                + Environment.NewLine + WordsDP.Subject + ": " + message.Subject
                + Environment.NewLine + message.Body;
        }
    }

    /// <summary>
    /// Clean up any resources being used.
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
    /// Stores one message from the signed-in user for all the units. The dialog returns OK only
    /// after storing succeeded.
    /// </summary>
    private void Send_Clicked(object sender, EventArgs e)
    {
        MessageClass msg = new MessageClass();
        msg.MessageType = TypeOfMessage.ToSite;
        msg.UserIDUploader = this.UserClass.ID;
        msg.Subject = this.textBoxDPSubject.Text;
        msg.Body = this.textBoxDPBody.Text;
        MessageOperations.StoreNewMessageToMachineUnits(msg, this.unitIds);
        this.DialogResult = DialogResult.OK;
    }

    private void Back_Clicked(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Closing with the cross counts as Cancel, so nothing is sent.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// The dialog closes with Cancel; the caller stays where it was.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        this.DialogResult = DialogResult.Cancel;
    }
}
