using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;

/// <summary>
/// Defines the <see cref="SelectUsersForSiteForm" />
/// </summary>
public sealed class SelectUsersForSiteForm : SitesStandardForm
{
    ////Members:

    #region private members

    /// <summary>
    /// Defines the listViewInformation
    /// </summary>
    private ListViewDP listViewInformation;

    /// <summary>
    /// Defines the backButton
    /// </summary>
    private ButtonDP backButton;

    /// <summary>
    /// Defines the saveButton
    /// </summary>
    private ButtonDP saveButton;

    /// <summary>
    /// Defines the searchButton
    /// </summary>
    private ButtonDP searchButton;

    /// <summary>
    /// Defines the usersClasses
    /// </summary>
    private UserClass[] usersClasses;

    /// <summary>
    /// Defines the components
    /// </summary>
    private System.ComponentModel.IContainer components;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SelectUsersForSiteForm"/> class.
    /// </summary>
    /// <param name="userClass">The userClass<see cref="UserClass"/></param>
    /// <param name="mainMenuForm">The mainMenuForm<see cref="DorneLiaStandardForm"/></param>
    /// <param name="positionAndSize">The positionAndSize<see cref="FormSizeAndLocationInformation"/></param>
    /// <param name="siteClass">The siteClass<see cref="SiteClass"/></param>
    /// <param name="accessRightsOfUserOnParticularSite">The accessRightsOfUserOnParticularSite<see cref="AccessRightsClass"/></param>
    /// <param name="usersClasses">The usersClasses<see cref="UserClass[]"/></param>
    public SelectUsersForSiteForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SiteClass siteClass, AccessRightsClass accessRightsOfUserOnParticularSite, UserClass[] usersClasses) : base(userClass, mainMenuForm, positionAndSize, siteClass, accessRightsOfUserOnParticularSite)
    {
        //Name, Text:
        this.Text = WordsDP.FormNames_SelectUsersForSiteForm;

        //Add controls:
        this.listViewInformation = new ListViewDP(this, false);
        // Checkboxes mark which listed users are passed on when saving. Unchecked rows are left
        // out.
        listViewInformation.CheckBoxes = true;

        // This must be set before FillInInformation, which reads it. A null array throws there,
        // outside the SqlException catch.
        this.usersClasses = usersClasses;

        //Fill in information:
        FillInInformation();

        this.backButton = ObsaLin.Controls.Buttons.GetBackButton(this);
        backButton.Click += new EventHandler(this.OnBackButtonClicked);

        saveButton = ObsaLin.Controls.Buttons.GetSaveButton(this, ObsaLin.Controls.Buttons.TypeOfMenuButton.SmallButton);
        saveButton.Click += new EventHandler(this.OnSaveButtonClicked);

        this.searchButton = ObsaLin.Controls.Buttons.GetSearchButton(this);
        this.searchButton.Click += new System.EventHandler(this.OnSearchButtonClicked);
    }
    #endregion

    #region private events

    /// <summary>
    /// The OnSearchButtonClicked
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnSearchButtonClicked(object sender, EventArgs e)
    {
        // The search is modal. Only an OK result adds a user; cancelling leaves the list
        // unchanged.
        UserSearchForm allUsers = new UserSearchForm(UserClass, MainMenuForm, GetPositionAndSize());
        DialogResult result = allUsers.ShowDialog();

        if (result != DialogResult.OK)
        {
            return;
        }

        listViewInformation.AddItem(allUsers.GetSelectedUser(), true);
    }

    /// <summary>
    /// The OnSaveButtonClicked
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnSaveButtonClicked(object sender, EventArgs e)
    {

        //Go through and add users to this site:
        List<UserClass> userClasses = new List<UserClass>();
        // Only checked rows are collected, so with none checked an empty array is sent for this
        // site. Every row's Tag must hold a UserClass or the cast throws.
        for (int i = 0; i < listViewInformation.Items.Count; i++)
        {
            if (listViewInformation.Items[i].Checked)
            {
                userClasses.Add((UserClass)listViewInformation.Items[i].Tag);
            }
        }

        //Update user rights:
        SiteOperations.SetUsersForSite(userClasses.ToArray(), SiteClass.ID);

        ToGoWhenBackButtonPressed();
        this.Close();
    }
    #endregion

    #region private methods

    /// <summary>
    /// The FillInInformation
    /// </summary>
    private void FillInInformation()
    {
        try
        {
            List<UserClass> items = new List<UserClass>();
            // Candidates are the users the current user has access rights over, minus any whose ID
            // already appears in usersClasses. Example: 5 users returned, 2 of them matching IDs
            // in usersClasses, gives 3 rows. An empty usersClasses lists all of them.
            UserClass[] users = UserOperations.GetAllUsersWhereUserHaveAccessrights(this.UserClass, true);
            for (int i = 0; i < users.Length; i++)
            {
                bool add = false;
                for (int j = 0; j < usersClasses.Length; j++)
                {
                    if (users[i].ID == usersClasses[j].ID)
                    {
                        add = true;
                    }
                }
                if (!add)
                {
                    items.Add(users[i]);
                }
            }

            listViewInformation.AddItems(items.ToArray());
        }
        catch (SqlException exp)
        {
            // On a database error the list stays empty and the form still opens.
            DatabaseExceptionHandling.HandleSqlException(exp);
        }
    }

    /// <summary>
    /// The OnBackButton
    /// </summary>
    /// <param name="sender">The sender<see cref="object"/></param>
    /// <param name="e">The e<see cref="EventArgs"/></param>
    private void OnBackButtonClicked(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    #region events for DigPilotStandardForm
    /// <summary>
    /// The ToGoWhenBackButtonPressed
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Reopens SiteUsersForm for the same site and access rights, at this form's position
        // and size.
        SiteUsersForm menu =
            new SiteUsersForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(), this.SiteClass, this.AccessRightsOfUserOnParticularSite);
        menu.Visible = true;
        menu.Activate();
    }

    /// <summary>
    /// The OnCrossPressed
    /// </summary>
    /// <param name="eventArguments">The eventArguments<see cref="FormClosingEventArgs"/></param>
    public override void OnCrossPressed(System.Windows.Forms.FormClosingEventArgs eventArguments)
    {
        // The window is already closing, so only the next screen is opened here. The close button
        // and the back button end on the same screen.
        this.ToGoWhenBackButtonPressed();
    }
    #endregion
    #endregion

    #region Designer

    /// <summary>
    /// The Dispose
    /// </summary>
    /// <param name="disposing">The disposing<see cref="bool"/></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            // components is never assigned in this class, so the null check is what keeps this
            // branch from running.
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The InitializeComponent
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectUsersForSiteForm));
        this.SuspendLayout();
        // 
        // SelectUsersForSiteForm form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "SelectUsersForSite";
        this.ShowIcon = false;
        this.Text = "SelectUsersForSite";
        this.ResumeLayout(false);
    }
    #endregion
}
