/*
 * A compose window built on SendMessageForm, which supplies the subject and body boxes, the panel
 * and the send and back buttons. It adds a recipients drop-down filled from Users, with the first
 * entry selected. In reply mode it fills in the subject and quotes the original message below
 * space for typing. Send builds a new MessageClass from the two boxes, stores it for the Users
 * array given at construction, and returns OK.
 */
#pragma warning disable
using System;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ClassDefinitions;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using System.Drawing;
using System.Windows.Forms;

public sealed class SendMessageToUsersForm : SendMessageForm
{
    private System.ComponentModel.IContainer components = null;

    #region InputControls
    private ObsaLin.Controls.LabelDP RecipientsLabel;
    private ObsaLin.Controls.ComboBoxDP RecipientsComboBox;
    #endregion InputControls

    private MessageClass MyMessage;
    /// <summary>
    /// The array given to the constructor. It fills the drop-down and is also what Send_Clicked
    /// passes to StoreNewMessageToUsers.
    /// </summary>
    private UserClass[] Users;

    public SendMessageToUsersForm(UserClass UserClass,
        DorneLiaStandardForm MainMenuForm,
        FormSizeAndLocationInformation FormSizeAndLocationInformation,
        UserClass[] Users,
        MessageClass message,
        bool Reply)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        this.MyMessage = message;
        this.buttonDPBack.Click += new EventHandler(this.Back_Clicked);
        this.buttonDPSend.Click += new EventHandler(this.Send_Clicked);
        this.Users = Users;
        
        this.Text = DigPilotLanguage.Properties.WordsDP.FormNames_NewMessageForm;

        LocationAndSizeMethods.SetInputControls(out this.RecipientsLabel, out this.RecipientsComboBox, this.panelDP, 1);
        this.RecipientsLabel.Text = DigPilotLanguage.Properties.WordsDP.Recipients + ":";
        this.RecipientsComboBox.AddItems(Users);
        // DropDownList lets the user pick only from the listed users; no free text can be typed.
        this.RecipientsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        // Users must hold at least one entry, since setting index 0 on an empty list throws
        // ArgumentOutOfRangeException.
        this.RecipientsComboBox.SelectedIndex = 0;
        if (Reply)
        {
            this.textBoxDPSubject.Text = StringDP.AddReIfNecessary(message.Subject);
            // Five blank lines sit above the "----" line, leaving room to type before the quote.
            // The quote holds the sender, the sent time in local time, the subject and the
            // original body.
            this.textBoxDPBody.Text = Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine + "----"
                + Environment.NewLine + DigPilotLanguage.Properties.WordsDP.From + ": " + message.UserNameOfSender
                + Environment.NewLine + DigPilotLanguage.Properties.WordsDP.Sent + ": " + message.TimeSent.LocalDateTime.ToString()
                + Environment.NewLine + DigPilotLanguage.Properties.WordsDP.Subject + ": " + message.Subject
                + Environment.NewLine + message.Body;
        }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor. 
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // SendMessageToUsersForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "SendMessageForm";
        this.ShowIcon = false;
        this.Text = "SendMessageForm";
        this.ResumeLayout(false);
    }

    #region CloudCode
    /// <summary>
    /// The uploader is the signed-in user, and the subject and body come straight from the text
    /// boxes. DialogResult is set to OK only after StoreNewMessageToUsers returns, so an exception
    /// from the store leaves it unset.
    /// </summary>
    private void Send_Clicked(object sender, EventArgs e)
    {
        MessageClass msg = new MessageClass();
        msg.MessageType = TypeOfMessage.Grade;
        msg.UserIDUploader = this.UserClass.ID;
        msg.Subject = this.textBoxDPSubject.Text;
        msg.Body = this.textBoxDPBody.Text;
        DigPilot.DatabaseOperationsDigPilotCloud.MessageOperations.StoreNewMessageToUsers(msg, this.Users);
        this.DialogResult = DialogResult.OK;
    }

    private void Back_Clicked(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }
    #endregion CloudCode

    #region DesignerCode
    /// <summary>
    /// Closing with the window cross returns Cancel, the same as the Back button.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Left empty because this dialog hands its result back through DialogResult rather than
    /// opening another form.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
    }
    #endregion DesignerCode
}
