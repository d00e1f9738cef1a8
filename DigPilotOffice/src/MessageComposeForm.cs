/*
 * Composes a new message of a chosen type and stores it. The base send-message form supplies the
 * Back and Send buttons, the subject and body boxes and the panel. The type combo box lists every
 * message type: choosing the updates type prefills the subject and body, and any other type clears
 * them. Send builds the message from the selected type, the current user and the two boxes, stores
 * it and returns to the messages list, as Back and the window cross also do.
 */
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.FormExtensions;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Properties = DigPilotLanguage.Properties;

public sealed class MessageComposeForm : ObsaLin.Controls.Forms.SendMessageForm
{
    private LabelDP labelDPType;
    private ComboBoxDP comboBoxDPType;
    private IContainer components;
    public MessageComposeForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        buttonDPBack.Click += ButtonDPBack_Click;
        buttonDPSend.Click += ButtonDPSend_Click;



        // set title for the form
        this.Text = Properties.WordsDP.FormNames_NewMessageForm;

        // The panel fills the area above the buttons and holds the type row created below.
        panelDP = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());



        // - - - - - - - - type - - - - - - - - - - - - 

        LocationAndSizeMethods.SetInputControls(out labelDPType, out comboBoxDPType, this.panelDP, 1);

        comboBoxDPType.SelectedIndexChanged += ComboBoxDPType_SelectedIndexChanged;

        labelDPType.Text = WordsDP.Type + ":";

        // Items are added in enum order, so a combo index maps straight back to the matching enum
        // value in the item array.
        foreach (TypeOfMessage TypeOfMessage in Enum.GetValues(typeof(TypeOfMessage)))
            comboBoxDPType.AddItem(TypeOfMessage);

        // Starting on the first type means the send handler always finds an item at SelectedIndex.
        comboBoxDPType.SelectedIndex = 0;
        
        // - - - - - - - - - - - - - - - - - - - - - - - 
    }

    private void ComboBoxDPType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Switching type overwrites whatever the user typed: the updates type fills in a fixed
        // subject and body, and any other type empties both.
        TypeOfMessage TypeOfMessage = (TypeOfMessage)((object[])comboBoxDPType.ObjectArrayOfItems)[comboBoxDPType.SelectedIndex];
        if (TypeOfMessage == TypeOfMessage.DigPilotUpdates)
        {
            textBoxDPSubject.Text= Properties.WordsDP.NewVersionOfDigPilotMachineControlIsAvailable;
            textBoxDPBody.Text = Properties.WordsDP.BelowIsImportantChanges;
        }
        else
        {
            textBoxDPBody.Text = string.Empty;
            textBoxDPSubject.Text = string.Empty;
        }            
    }


    private void ButtonDPSend_Click(object sender, EventArgs e)
    {
        ClassDefinitions.MessageClass MessageClass = new MessageClass();

        // The type is looked up by index in the same item array the combo box was filled from.
        MessageClass.MessageType = ((TypeOfMessage)((object[])comboBoxDPType.ObjectArrayOfItems)[comboBoxDPType.SelectedIndex]);
        MessageClass.UserIDUploader = UserClass.ID;
        MessageClass.Subject = textBoxDPSubject.Text;
        MessageClass.Body = textBoxDPBody.Text;

        // The message is stored before navigating back, and the form closes right after.
        MessageOperations.StoreNewMessage(MessageClass);

        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// OnCrossPressed method runs when cross is pressed then the back button is also triggered to ensure a proper an safe close of the form.
    /// </summary>
    /// <param name="FormClosingEventArgs"></param>
    public override void OnCrossPressed(System.Windows.Forms.FormClosingEventArgs FormClosingEventArgs)
    {
        // The form is already closing, so only the messages list is opened.
        this.ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Reopens the messages list at this form's position and size.
        MessagesForm MessagesForm = new MessagesForm(UserClass, MainMenuForm, GetPositionAndSize());
        MessagesForm.Visible = true;
        MessagesForm.Activate();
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
        // DigPilotRequestForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "DigPilotRequestForm";
        this.ShowIcon = false;
        this.Text = "DigPilotRequestForm";
        this.ResumeLayout(false);
    }
}
