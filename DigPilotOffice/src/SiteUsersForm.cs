/*
 * Lists the users who have access to one site and lets the viewer message, remove or add them. The
 * constructor loads the site's users once, fills the list and wires the buttons to their handlers.
 * Add and Back each open another form and close this one, passing on the signed-in user, main
 * menu, window position and size, site and access rights. Delete writes to the database and then
 * reloads the list from it.
 */
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class SiteUsersForm : SitesAccessStandardForm
{
    private ButtonDP button_DatabasesSiteNameAccessExistingUsers_Message;
    /// <summary>
    /// Snapshot taken in the constructor and handed to the add form; deleting users reloads the
    /// list but does not update this array.
    /// </summary>
    private UserClass[] users;
    private IContainer components;

    public SiteUsersForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formPositionAndSize, SiteClass site, AccessRightsClass siteAccess) : base(user, mainMenuForm, formPositionAndSize, site, siteAccess)
    {
        this.users = SiteOperations.GetAllUsersOnSite(base.SiteClass.ID);
        this.Text = WordsDP.FormNames_CompanyAccessForm;
        this.buttonDPBackButton.Click += new EventHandler(this.buttonDPBackButton_Click);
        this.buttonDPDeleteButton.Click += new EventHandler(this.buttonDPDeleteButton_Click);
        this.buttonDPEditButton.Click += new EventHandler(this.buttonDPEditButton_Click);
        this.buttonDPAddButton.Click += new EventHandler(this.buttonDPAddButton_Click);
        this.button_DatabasesSiteNameAccessExistingUsers_Message = Buttons.GetMessageButtonSmall(this);
        this.button_DatabasesSiteNameAccessExistingUsers_Message.Click += new EventHandler(this.button_SiteAccessExistingUsers_Message_Click);
        this.listViewDP.AddItems(this.users);
        // With no rows there is nothing to delete, so the delete button is hidden.
        if (this.listViewDP.Items.Count < 1)
        {
            this.buttonDPDeleteButton.Visible = false;
        }
        // Without site administration rights, edit and delete stay visible but cannot be clicked.
        if (!base.AccessRightsOfUserOnParticularSite.SiteAdministration)
        {
            this.buttonDPEditButton.Enabled = false;
            this.buttonDPDeleteButton.Enabled = false;
        }
        this.buttonDPEditButton.Visible = false;
    }

    private void button_SiteAccessExistingUsers_Message_Click(object sender, EventArgs e)
    {
        if (this.listViewDP.SelectedIndices.Count < 1)
        {
            new MessageBoxDP(WordsDP.NoUsersSelected, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
            return;
        }
        List<UserClass> users = new List<UserClass>();
        // Each selected row's Tag is cast to UserClass, so every row must carry one.
        for (int i = 0; i < this.listViewDP.SelectedIndices.Count; i++)
        {
            users.Add((UserClass) this.listViewDP.Items[this.listViewDP.SelectedIndices[i]].Tag);
        }
        // ShowDialog is modal, so this form stays open and blocked until the message form closes.
        new SendMessageToUsersForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), users.ToArray(), new MessageClass(), false).ShowDialog();
    }

    private void buttonDPAddButton_Click(object sender, EventArgs e)
    {
        SelectUsersForSiteForm item = new SelectUsersForSiteForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), base.SiteClass, base.AccessRightsOfUserOnParticularSite, this.users);
        item.Visible = true;
        item.Activate();
        // The next form is shown before this one closes, so the application is never left without
        // a visible window.
        base.Close();
    }

    private void buttonDPDeleteButton_Click(object sender, EventArgs e)
    {
        if (this.listViewDP.SelectedIndices.Count > 0)
        {
            List<UserClass> users = new List<UserClass>();
            for (int i = 0; i < this.listViewDP.SelectedIndices.Count; i++)
            {
                users.Add((UserClass) this.listViewDP.Items[this.listViewDP.SelectedIndices[i]].Tag);
            }
            SiteOperations.DeleteUsersFromSite(users.ToArray(), base.SiteClass.ID);
            // Clearing first keeps rows from appearing twice, since the list is rebuilt from a
            // fresh database read.
            this.listViewDP.Items.Clear();
            this.listViewDP.AddItems(SiteOperations.GetAllUsersOnSite(base.SiteClass.ID));
        }
    }

    private void buttonDPEditButton_Click(object sender, EventArgs e)
    {
    }

    private void buttonDPBackButton_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
        base.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm form = new SiteForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), base.SiteClass, base.AccessRightsOfUserOnParticularSite);
        form.Visible = true;
        form.Activate();
    }

    /// <summary>
    /// The window is already closing when the close box is used, so this only opens the site form
    /// and does not call Close.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool disposing)
    {
        // The designer container may be null if no components were created.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(CompanyAccessForm));
        base.SuspendLayout();
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(1325, 741);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.Name = "DatabasesSiteNameAccessExistingUsers";
        base.ShowIcon = false;
        this.Text = "DatabasesSiteNameAccessExistingUsers";
        base.ResumeLayout(false);
    }
}
