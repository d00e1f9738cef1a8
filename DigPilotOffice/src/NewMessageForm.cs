/*
 * Lets the user write a feature request, attach files and send it. The request and the attachment
 * paths are stored through FeaturesOperations. The returned ID goes into a confirmation mail to
 * the user's own address, sent on a pool thread. The form then opens the dealer features list and
 * closes without waiting for the mail.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using System.Collections.Generic;
using System.Net.Mail;

public sealed class NewMessageForm : SendMessageForm
{
    #region Fields

    private ButtonDP _buttonDPAttach;
    /// <summary>
    /// File paths collected across every Attach click; duplicates are kept and nothing is ever
    /// removed.
    /// </summary>
    private List<string> _addedFilesList = new List<string>();
    /// <summary>
    /// Set by the Send handler before the pool work is queued; the pool work reads it from this
    /// field.
    /// </summary>
    private MailMessage _mailMessage;
    private System.ComponentModel.IContainer components;

    #endregion

    #region Constructors

    public NewMessageForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        buttonDPBack.Click += new System.EventHandler(buttonDPBack_Click);
        buttonDPSend.Click += new System.EventHandler(this._buttonDPSend_Click);
        Text = WordsDP.FormNames_NewMessageForm;

        _buttonDPAttach = Buttons.GetAttachButton(this);
        _buttonDPAttach.Click += new System.EventHandler(this._buttonDPAttach_Click);
    }

    #endregion

    #region EventHandler

    void _buttonDPAttach_Click(object sender, EventArgs e)
    {
        OpenFileDialog _openFileDialog = new OpenFileDialog();
        _openFileDialog.Multiselect = true;

        // Any result other than OK, including Cancel, leaves the list unchanged.
        DialogResult       _dialogresult = _openFileDialog.ShowDialog();

        if (_dialogresult != DialogResult.OK)
        {
            return;
        }

        this._addedFilesList.AddRange(_openFileDialog.FileNames);
    }

    private void _buttonDPSend_Click(object sender, System.EventArgs e)
    {
        FeaturesClass feature = new FeaturesClass();

        feature.Body = textBoxDPBody.Text;
        feature.Subject = textBoxDPSubject.Text;

        // The insert runs on the UI thread and returns the ID that both mail texts are formatted
        // with.
        long featureID = FeaturesOperations.InsertFeatures(feature, _addedFilesList, UserClass.ID);

        _mailMessage = new MailMessage("support@vendor.example", UserClass.EMailAddress);
        // With ID 42, the body and the subject both carry the text 42 in place of their format
        // item.
        _mailMessage.Body = string.Format(WordsDP.FeatureInsertedYouWillBeNotified, featureID.ToString());
        _mailMessage.ReplyTo = new System.Net.Mail.MailAddress("requests@vendor.example");
        _mailMessage.Subject = string.Format(WordsDP.FeatureRequestAdded, featureID.ToString());

        // Sending runs in the background so the form can close at once; whether the mail was sent
        // is not reported here.
        ThreadPool.QueueUserWorkItem(new WaitCallback(SendMailMessage));

        ToGoWhenBackButtonPressed();
        Close();
    }

    void SendMailMessage(Object state)
    {
        DigPilotIOMethods.DigPilotEMailClass.SendSystemMessage(_mailMessage);
    }

    private void buttonDPBack_Click(object sender, System.EventArgs e)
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
        DealerFeaturesForm dealerFeaturesForm = new DealerFeaturesForm(UserClass, MainMenuForm, GetPositionAndSize());
        dealerFeaturesForm.Visible = true;
        dealerFeaturesForm.Activate();
    }

    #endregion

    #region Visual Studio Generated

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));

        this.SuspendLayout();

        //
        // AllDealersForm
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Name = "AllDealersForm";
        this.ShowIcon = false;
        this.Text = "AllDealersForm";


        this.ResumeLayout(false);

    }

    #endregion
}
