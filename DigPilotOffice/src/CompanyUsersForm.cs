/*
 * Lists the users of one company and lets the operator message, edit, add or delete them. The
 * constructor fills the list through SearchUsers and then wires the buttons; every handler reads
 * the UserClass back from the Tag of each selected row. Edit and Add open UserEditForm and close
 * this form. Back and the window cross open CompanyMenuForm for the same company. Message opens
 * SendMessageToUsersForm as a modal dialog. Database reads open their own short-lived connection,
 * and any SqlException goes to DatabaseExceptionHandling instead of leaving the handler.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin.Controls.Forms;

public sealed class CompanyUsersForm : DorneLiaStandardForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    ListViewDP listViewDPUsers;
    ButtonDP ButtonDPBack;
    ButtonDP ButtonDPAdd;
    ButtonDP ButtonDPEdit;
    ButtonDP ButtonDPDelete;
    /// <summary>
    /// Holds the user record that ButtonDPEditClick reloads from the database. It is separate from
    /// the inherited UserClass, the logged-in user that Delete compares against.
    /// </summary>
    UserClass userClass;
    ButtonDP ButtonDPMessage;
    /// <summary>
    /// The company whose users are listed. It is also handed to UserEditForm and CompanyMenuForm,
    /// so navigation stays within this company.
    /// </summary>
    CompanyClass SelectedCompany;
    public CompanyUsersForm(UserClass UserClass,
        DorneLiaStandardForm parentForm,
        FormSizeAndLocationInformation formSizeAndLocationInformation,
        CompanyClass Selected)
        : base(UserClass, parentForm, formSizeAndLocationInformation)
    {
        this.Text = WordsDP.FormNames_UsersForm;
        SelectedCompany = Selected;
        listViewDPUsers = new ListViewDP(this, false);
        // Rows are loaded before the buttons are created, since SearchUsers only needs the list
        // view that was just built.
        SearchUsers();


        ButtonDPBack = Buttons.GetBackButton(this);
        ButtonDPBack.Click += new EventHandler(ButtonDPBackClick);

        ButtonDPAdd = Buttons.GetAddButton(this);
        ButtonDPAdd.Click += new EventHandler(ButtonDPAddClick);

        ButtonDPEdit = Buttons.GetEditButton(this);
        ButtonDPEdit.Click += new EventHandler(ButtonDPEditClick);

        ButtonDPDelete = Buttons.GetDeleteButton(this);
        ButtonDPDelete.Click += new EventHandler(ButtonDPDeleteClick);

        ButtonDPMessage = Buttons.GetMessageButtonSmall(this);
        ButtonDPMessage.Click += new EventHandler(ButtonDPMessageClick);


        // Without user-administration rights only Add and Delete are disabled; Edit, Message and
        // double-click stay available.
        if (UserClass.AccessRightsInOwnCompany.UserAdministration == false)
        {
            ButtonDPDelete.Enabled = false;
            ButtonDPAdd.Enabled = false;
        }

        // Multi-select lets Message and Delete act on several users at once, while Edit only
        // proceeds when exactly one row is selected.
        listViewDPUsers.MultiSelect = true;
        listViewDPUsers.DoubleClick += new EventHandler(ListViewDPUsers_DoubleClick);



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


    void ButtonDPMessageClick(object sender, EventArgs e)
    {
        // With nothing selected, a notice is shown and no message form opens.
        if (listViewDPUsers.SelectedIndices.Count < 1)
        {
            MessageBoxDP messageBox = new MessageBoxDP(WordsDP.NoUsersSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBox.ShowDialog();
            return;
        }
        List<UserClass> sendUsersClassesList = new List<UserClass>();
        // Selected rows become recipients in the order of SelectedIndices.
        for (int i = 0; i < listViewDPUsers.SelectedIndices.Count; i++)
        {
            sendUsersClassesList.Add((UserClass)listViewDPUsers.Items[listViewDPUsers.SelectedIndices[i]].Tag);
        }
        MessageClass messageClass = new MessageClass();
        SendMessageToUsersForm FormSendMessage = new SendMessageToUsersForm(
            UserClass,
            MainMenuForm,
            GetPositionAndSize(),
            sendUsersClassesList.ToArray(),
            messageClass,
            false);
        // ShowDialog blocks until the message form closes, so this form stays open underneath it.
        FormSendMessage.ShowDialog();

    }

    private void ListViewDPUsers_DoubleClick(object sender, EventArgs e)
    {
        // Double-click reuses the Edit path, including its exactly-one-selection check.
        ButtonDPEditClick(sender, e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyUsersForm));
        this.SuspendLayout();
        // 
        // ZalriViaOfficeUserForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ZalriViaOfficeUserForm";
        this.ShowIcon = false;
        this.Text = "ZalriViaOfficeUserForm";
        this.ResumeLayout(false);

    }
    #endregion

    void ButtonDPEditClick(object sender, EventArgs e)
    {
        // With zero or several rows selected, Edit does nothing and shows no notice.
        if (listViewDPUsers.SelectedIndices.Count == 1)
        {

            try
            {
                SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase);
                using (conn)
                {
                    conn.Open();
                    // Reads the user again by the ID from the selected row's Tag, so the edit form
                    // receives the stored record rather than the object held in the list.
                    userClass = UserOperations.GetUserFromID(
                    ((UserClass)listViewDPUsers.Items[listViewDPUsers.SelectedIndices[0]].Tag).ID, conn);

                    UserEditForm FormUserDetails = new UserEditForm(
                    UserClass,
                    MainMenuForm,
                    GetPositionAndSize(),
                    UserEditForm.ReturnSource.CompanyUsersForm,
                    userClass,
                    SelectedCompany);
                    FormUserDetails.Visible = true;
                    FormUserDetails.Activate();
                }
                // Reached only when no SqlException occurred, after the using block has disposed
                // the connection. On a database error this form stays open.
                this.Close();
            }
            catch (SqlException exc)
            {
                DatabaseExceptionHandling.HandleSqlException(exc);
            }
        }
    }

    void ButtonDPDeleteClick(object sender, EventArgs e)
    {

        if (listViewDPUsers.SelectedIndices.Count > 0)
        {
            // Selected users are copied out first because each deletion clears and reloads the
            // list view, which would drop the selection the loop reads.
            List<UserClass> selectedUsers = new List<UserClass>();
            for (int i = 0; i < listViewDPUsers.SelectedIndices.Count; i++)
            {
                selectedUsers.Add((UserClass)listViewDPUsers.Items[listViewDPUsers.SelectedIndices[i]].Tag);
            }

            for (int i = 0; i < selectedUsers.Count; i++)
            {
                UserClass user = selectedUsers[i];
                // The logged-in user's own row is refused with a notice and skipped, while the
                // other selected users are still processed.
                if (user.ID == UserClass.ID)
                {
                    MessageBoxDP messageBoxBk = new MessageBoxDP(WordsDP.YouAreNotAllowedToDeleteYourSelf, MessageBoxDP.MessageBoxDPButtons.OK);
                    messageBoxBk.ShowDialog();
                    continue;
                }
                // Each user gets a separate Yes/No prompt naming the username; No leaves that user
                // untouched.
                MessageBoxDP messageBox = new MessageBoxDP(WordsDP.AreYouSureYouWantToDelete + ": " + user.Username + "?", MessageBoxDP.MessageBoxDPButtons.YesNo);
                if (messageBox.ShowDialog() == DialogResult.Yes)
                {
                    try
                    {
                        UserOperations.DeleteUser(user.ID);
                        // The list is reloaded after every single deletion, so it reflects the
                        // earlier deletions even if a later one fails.
                        listViewDPUsers.Items.Clear();
                        SearchUsers();
                    }
                    catch (SqlException exc)
                    {
                        DatabaseExceptionHandling.HandleSqlException(exc);
                    }
                }
            }
        }
    }

    void SearchUsers()
    {

        try
        {
            SqlConnection conn = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase);
            using (conn)
            {

                conn.Open();
                // A fresh connection is opened per call and disposed by the using block, even when
                // GetAllUsersInCompany throws.
                UserClass[] users = CompanyOperations.GetAllUsersInCompany(SelectedCompany.ID, true, conn);
                listViewDPUsers.AddItems(users);
            }
        }
        catch (SqlException exc)
        {
            DatabaseExceptionHandling.HandleSqlException(exc);
        }
    }

    void ButtonDPAddClick(object sender, System.EventArgs e)
    {
        // Uses the UserEditForm overload without a user argument, for the selected company; this
        // form closes right after.
        UserEditForm FormUserDetails = new UserEditForm(
            UserClass,
            MainMenuForm,
            GetPositionAndSize(),
            UserEditForm.ReturnSource.CompanyUsersForm,
             SelectedCompany);
        FormUserDetails.Visible = true;
        FormUserDetails.Activate();
        this.Close();
    }


    private void ButtonDPBackClick(object sender, System.EventArgs e)
    {
        // Opens the company menu before closing, so that menu is showing when this form goes.
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {

        CompanyMenuForm FormCompanyMenu = new CompanyMenuForm(
                UserClass,
                MainMenuForm,
                GetPositionAndSize(),
                SelectedCompany);
        FormCompanyMenu.Visible = true;
        FormCompanyMenu.Activate();

    }
    public override void OnCrossPressed(FormClosingEventArgs f)
    {
        // Runs while the window is already closing from its cross, so it only opens the company
        // menu and does not call Close.
        ToGoWhenBackButtonPressed();
    }
}
