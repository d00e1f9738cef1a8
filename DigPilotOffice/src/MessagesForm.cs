/*
 * Shows the current user's messages, loaded once at construction, with each list item's Tag
 * holding its MessageClass. Details, also reached by double-click, and Reply both open a database
 * connection, load the message body into the selected message and then open a further form. New
 * opens the site message form and closes this one. Back and the window cross bring the shared main
 * menu back.
 */
using System;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotTimeAndPlace.TimeDP;
using JalvaVel;
using DigPilotLanguage.Properties;
using System.Data.SqlClient;
using DigPilotIOMethods;

public sealed class MessagesForm : DorneLiaStandardForm
{
    ListViewDP listViewDPDigPilotAntennaMessages;
    ButtonDP buttonDPBack;
    ButtonDP buttonDPNewMessage;
    ButtonDP buttonDPDetails;
    ButtonDP buttonDPAnswer;
    ClassDefinitions.MessageClass _MessageClass;

    IContainer components;

    public MessagesForm(ClassDefinitions.UserClass TUserClass, DorneLiaStandardForm TDigPilotMainMenuForm, FormSizeAndLocationInformation TFormSizeAndLocationInformation)
        : base(TUserClass, TDigPilotMainMenuForm, TFormSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_MessagesForm;
        ClassDefinitions.MessageClass[] DigPilotMessageClass = new ClassDefinitions.MessageClass[] { };
        DigPilotMessageClass = MessageOperations.GetAllMessageForUser(UserClass);
        listViewDPDigPilotAntennaMessages = new ListViewDP(this, false);
        listViewDPDigPilotAntennaMessages.AddItems(DigPilotMessageClass);
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
        buttonDPNewMessage = Buttons.GetAddButton(this);
        buttonDPNewMessage.Click += new EventHandler(buttonDPNewMessage_Click);
        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(buttonDPDetails_Click);
        buttonDPAnswer = Buttons.GetReplyButton(this);
        buttonDPAnswer.Click += new EventHandler(buttonDPAnswer_Click);
        listViewDPDigPilotAntennaMessages.DoubleClick += new EventHandler(listViewDPDigPilotAntennaMessages_DoubleClick);
    }

    private void listViewDPDigPilotAntennaMessages_DoubleClick(object sender, EventArgs e)
    {
        // A double-click acts exactly like the Details button.
        buttonDPDetails_Click(sender, e);
    }

    private void buttonDPAnswer_Click(object sender, EventArgs e)
    {
        // The connection is opened before the selection check, so with no item or several items
        // selected it is opened and disposed and nothing else happens.
        SqlConnection ParameterSqlConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase);
        using (ParameterSqlConnection)
        {
            ParameterSqlConnection.Open();
            if (listViewDPDigPilotAntennaMessages.SelectedIndices.Count == 1)
            {
                ClassDefinitions.MessageClass DigPilotMessageClass = (ClassDefinitions.MessageClass)listViewDPDigPilotAntennaMessages.Items[listViewDPDigPilotAntennaMessages.SelectedIndices[0]].Tag;
                // The message is passed by ref, so the reply form gets whatever instance
                // AddBodyToMessage leaves in the variable.
                MessageOperations.AddBodyToMessage(ref DigPilotMessageClass, new ProgressbarHelper.ProgressWatcher(), ParameterSqlConnection);
                // The only recipient is the uploader of the selected message, looked up on the
                // same open connection.
                SendMessageToUsersForm DigPilotWriteMessageForm = new SendMessageToUsersForm(UserClass, MainMenuForm, GetPositionAndSize(), new ClassDefinitions.UserClass[] { UserOperations.GetUserFromID(DigPilotMessageClass.UserIDUploader, ParameterSqlConnection) }, DigPilotMessageClass, true);
                // The reply form is modal, so this list stays open and resumes when the reply form
                // closes.
                DigPilotWriteMessageForm.ShowDialog();
            }
        }
    }

    private void buttonDPDetails_Click(object sender, EventArgs e)
    {
        // Nothing happens with no selection; with several items selected, the first selected index
        // is used.
        if (listViewDPDigPilotAntennaMessages.SelectedIndices.Count == 0)
        {
            return;
        }
        SqlConnection ParameterSqlConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase);
        using (ParameterSqlConnection)
        {
            ParameterSqlConnection.Open();
            // The field keeps the last message opened, with its body once the next call has run.
            _MessageClass = (ClassDefinitions.MessageClass)listViewDPDigPilotAntennaMessages.Items[listViewDPDigPilotAntennaMessages.SelectedIndices[0]].Tag;
            MessageOperations.AddBodyToMessage(ref _MessageClass,new ProgressbarHelper.ProgressWatcher(), ParameterSqlConnection);
            MessageDetailsForm messageDetailsForm = new MessageDetailsForm(UserClass, MainMenuForm, GetPositionAndSize(), _MessageClass);
            messageDetailsForm.Visible = true;
            messageDetailsForm.Activate();
        }
        // Close comes after the details form is shown, so the user lands on it.
        Close();
    }

    private void buttonDPNewMessage_Click(object sender, EventArgs e)
    {
        SendMessageToSiteForm sendMessageToSiteForm = new SendMessageToSiteForm(UserClass, MainMenuForm, GetPositionAndSize());
        sendMessageToSiteForm.Visible = true;
        sendMessageToSiteForm.Activate();
        Close();
    }

    private void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    #region Windows-Vom Form generierter Code

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // The shared main menu is shown, brought to the front and re-enabled for input.
        MainMenuForm.Visible = true;
        MainMenuForm.Activate();
        MainMenuForm.Enabled = true;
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
        // MessagesForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(781, 581);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        Name = "DigPilotAntennaMessages";
        ShowIcon = false;
        Text = "DigPilotAntennaMessages";
        this.ResumeLayout(false);
    }

    #endregion
}
