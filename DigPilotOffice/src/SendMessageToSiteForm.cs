/*
 * Builds a message addressed to one site on top of SendMessageForm, which supplies the subject and
 * body boxes, the Send and Back buttons and the panel. The site list is loaded once in the
 * constructor over a single connection that is opened and disposed there. The list holds only the
 * sites the user has access rights for. Send stores the message for the selected site and then
 * returns to MessagesForm, as Back and the close cross do.
 */
using ClassDefinitions;
using DatabaseOperationsDigPilotCloud = DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

public sealed class SendMessageToSiteForm : SendMessageForm
{
    private LabelDP labelDPSite;
    private ComboBoxDP comboBoxDPSite;
    private System.ComponentModel.IContainer components;

    public SendMessageToSiteForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation sizeAndLocation)
        : base(user, mainMenuForm, sizeAndLocation)
    {
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);
        buttonDPSend.Click += new EventHandler(ButtonDPSend_Click);
        Text = WordsDP.FormNames_NewMessageForm;

        // The site label and combo box are placed in the panel inherited from SendMessageForm.
        LocationAndSizeMethods.SetInputControls(out labelDPSite, out comboBoxDPSite, panelDP, 1);
        labelDPSite.Text = WordsDP.Site + StringDecoder.GetString(65834962);

        // The using block disposes the connection right after the site query, before the form is
        // shown.
        using (SqlConnection connection = new SqlConnection(DatabaseOperationsDigPilotCloud.RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            connection.Open();
            comboBoxDPSite.AddItems(DatabaseOperationsDigPilotCloud.SiteOperations.GetAllSitesWhereUserHaveAccessrights(UserClass, connection));
        }
        // The first accessible site is preselected. A user with no accessible site has nowhere to
        // send to.
        if (comboBoxDPSite.Items.Count > 0)
            comboBoxDPSite.SelectedIndex = 0;
        else
            buttonDPSend.Enabled = false;
    }

    private void ButtonDPSend_Click(object sender, EventArgs e)
    {
        MessageClass message = new MessageClass();
        message.MessageType = TypeOfMessage.ToSite;
        // The uploader is the logged-in user. Subject and body are taken exactly as typed,
        // including empty text.
        message.UserIDUploader = UserClass.ID;
        message.Subject = textBoxDPSubject.Text;
        message.Body = textBoxDPBody.Text;
        // The selected index picks the SiteClass from the combo box's item objects, so a selection
        // must exist. The constructor either preselects index 0 or disables Send.
        DatabaseOperationsDigPilotCloud.MessageOperations.StoreNewMessageToSite(message, (SiteClass)((object[])comboBoxDPSite.ObjectArrayOfItems)[comboBoxDPSite.SelectedIndex]);
        // After storing, the user returns to the message list just as with Back.
        ToGoWhenBackButtonPressed();
        Close();
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        MessagesForm messagesForm = new MessagesForm(UserClass, MainMenuForm, GetPositionAndSize());
        messagesForm.Visible = true;
        messagesForm.Activate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
