/*
 * Composes a news item with a subject, a body and file attachments, building on the inherited
 * SendMessageForm, which supplies the Back and Send buttons, the text boxes and the input panel.
 * Attach adds the chosen file paths to Attachments. Send wraps the subject and body in a NewsClass
 * and passes it, with those paths and the author's ID, to NewsOperations.InsertNews. Send, Back
 * and the window cross all return to NewsForm.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using DigPilotStringMethods;
using ObsaLin;
using ObsaLin.Controls;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin.Controls.Forms;

public sealed class NewsComposeForm : SendMessageForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;



    #region Variables

    ButtonDP ButtonDPAttach;
    LabelDP labelDPSite;
    /// <summary>
    /// Holds a single fixed, preselected entry; the send handler does not read it.
    /// </summary>
    ComboBoxDP comboBoxDPSite;


    /// <summary>
    /// File paths gathered across Attach clicks, kept for the form's lifetime and read only by
    /// Send.
    /// </summary>
    List<string> Attachments = new List<string>();
    #endregion

    public NewsComposeForm(UserClass UserClass,
        DorneLiaStandardForm parentForm,
        ObsaLin.Controls.Forms.FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(UserClass, parentForm, formSizeAndLocationInformation)
    {
        // These handlers attach to controls created by the base constructor, which has already run
        // at this point.
        buttonDPBack.Click += new EventHandler(buttonDPBackMenuClick);
        buttonDPSend.Click += new EventHandler(buttonDPSendClick);

        this.Text = WordsDP.FormNames_NewMessageForm;
        LocationAndSizeMethods.SetInputControls(out labelDPSite,
            out comboBoxDPSite,
            panelDP,
            1);

        ButtonDPAttach = Buttons.GetAttachButton(this);
        ButtonDPAttach.Click += new EventHandler(buttonDPAttachDrawingClick);

        labelDPSite.Text = WordsDP.Site + ":";

        comboBoxDPSite.Items.Add(StringDecoder.GetString(65831686));
        comboBoxDPSite.SelectedIndex = 0;

    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    #region Windows Form Designer generated code


    private void buttonDPAttachDrawingClick(object sender, EventArgs e)
    {
        System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
        // Several files can be chosen at once. Cancel returns early and leaves Attachments
        // unchanged, while repeated picks append, so the same path can appear twice.
        ofd.Multiselect = true;
        DialogResult dr = ofd.ShowDialog();
        if (dr != DialogResult.OK)
        {
            return;
        }
        Attachments.AddRange(ofd.FileNames);
    }

    private void buttonDPSendClick(object sender, EventArgs e)
    {
        NewsClass news = new NewsClass();
        news.Body = textBoxDPBody.Text;
        news.Subject = textBoxDPSubject.Text;
        // Attachments are sent as local paths together with the logged-in user's ID; the news menu
        // opens only after InsertNews returns.
        NewsOperations.InsertNews(news, Attachments, UserClass.ID);
        ToGoWhenBackButtonPressed();
        this.Close();
    }



    private void buttonDPBackMenuClick(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    public override void OnCrossPressed(FormClosingEventArgs f)
    {
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        NewsForm FormNews = new NewsForm(UserClass, MainMenuForm, GetPositionAndSize());
        FormNews.Visible = true;
        FormNews.Activate();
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
        // ZalriViaOfficeSendMessageForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ZalriViaOfficeSendMessageForm";
        this.ShowIcon = false;
        this.Text = "ZalriViaOfficeSendMessageForm";
        this.ResumeLayout(false);

    }
    #endregion
}
