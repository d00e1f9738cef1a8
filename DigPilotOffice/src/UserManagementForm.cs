/*
 * Lists the users the logged-in user has access rights to and acts as the hub for adding, editing,
 * deleting and messaging them. Add and edit open a UserEditForm and close this form. Back and the
 * window cross open a fresh CloudMenuForm. Messaging opens a modal dialog, so this form stays open
 * behind it. Deletion asks for confirmation once for each selected user and reloads the list after
 * every deletion. Without the UserAdministration right, the add and delete buttons are disabled,
 * but editing and messaging remain available.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot.Languages;

/// <summary>
/// Form for managing users.
/// </summary>
public sealed class UserManagementForm : DorneLiaStandardForm
{
	private System.ComponentModel.IContainer components;
	private ListViewDP usersListView;
	private ButtonDP addUserButton;
	private ButtonDP editUserButton;
	private ButtonDP deleteUserButton;
	private ButtonDP backButton;
	/// <summary>
	/// Holds the user most recently reloaded from the database by the edit handler, and is handed
	/// to UserEditForm.
	/// </summary>
	private UserClass currentUserClass;
    private ButtonDP messageButton;

	/// <summary>
    /// Creates the form and fills the list of users.
    /// </summary>
	/// <param name="userClass"></param>
	/// <param name="mainMenuForm"></param>
	/// <param name="positionAndSize"></param>
    public UserManagementForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize)
        : base(userClass, mainMenuForm, positionAndSize)
	{
        Text = DigPilotLanguage.Properties.WordsDP.FormNames_UsersForm;

        usersListView = new ListViewDP(this, false);
        // Filled right after the list view is created and before any buttons are attached.
        ShowUsersListView();

        backButton = Buttons.GetBackButton(this);
		backButton.Click += new EventHandler(backButton_Click);
        
        addUserButton = Buttons.GetAddButton(this);
		addUserButton.Click += new EventHandler(addUserButton_Click);

        editUserButton = Buttons.GetEditButton(this);
		editUserButton.Click += new EventHandler(editUserButton_Click);

        deleteUserButton = Buttons.GetDeleteButton(this);
		deleteUserButton.Click += new EventHandler(deleteUserButton_Click);

        messageButton = Buttons.GetMessageButtonSmall(this);
		messageButton.Click += new EventHandler(messageButton_Click);
        
        // Only add and delete depend on this right; edit and message stay enabled whatever the
        // rights are.
        if (!base.UserClass.AccessRightsInOwnCompany.UserAdministration)
		{
			deleteUserButton.Enabled = false;
			addUserButton.Enabled = false;
		} 
		
        // Message and delete work on several selected users at once, while edit acts only when
        // exactly one user is selected.
        usersListView.MultiSelect = true;

        // A double-click goes through the edit handler, so it also does nothing unless exactly one
        // row is selected.
        usersListView.DoubleClick += new EventHandler(usersListView_DoubleClick);
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserManagementForm));
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = WordsNotAssociatedWithWordListDP.ListOfUsersForm;
        this.ShowIcon = false;
        this.Text = WordsNotAssociatedWithWordListDP.ListOfUsersForm;
        this.ResumeLayout(false);

    }

    private void messageButton_Click(object sender, System.EventArgs e)
    {
        // With no selection, the user sees a notice and no message form opens.
        if (usersListView.SelectedIndices.Count < 1)
        {
            MessageBoxDP messageBox = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.NoUsersSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBox.ShowDialog();
            return;
        }
        else
        {
            List<UserClass> userClassList = new List<UserClass>();

            for (int i = 0; i < usersListView.SelectedIndices.Count; i++)
            {
                // SelectedIndices are positions in Items, and each item's Tag is cast back to the
                // UserClass it was built from.
                userClassList.Add((UserClass)usersListView.Items[usersListView.SelectedIndices[i]].Tag);
            }

            // The dialog is modal, so this handler returns only after the message form closes.
            SendMessageToUsersForm userMessageForm = new SendMessageToUsersForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), userClassList.ToArray(), new MessageClass(),false);
            userMessageForm.ShowDialog();
            return;
        }
        
    }
    
    private void usersListView_DoubleClick(object sender, System.EventArgs e)
    {
        editUserButton_Click(sender, e);
    }

    
    private void ShowUsersListView()
    {
        try
        {
            // If this query throws a SqlException, the handler reports it and the list stays as it
            // is.
            UserClass[] users = UserOperations.GetAllUsersWhereUserHaveAccessrights(base.UserClass, true);

            usersListView.AddItems(users);
        }
        catch (System.Data.SqlClient.SqlException e)
        {
            DatabaseExceptionHandling.HandleSqlException(e);
        }
        
    }

    private void editUserButton_Click(object sender, System.EventArgs e)
    {
		// Zero or several selected rows make the click do nothing, with no message.
		if (usersListView.SelectedIndices.Count == 1)
		{
			try
			{
                using (SqlConnection con = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
                {
                    con.Open();

                    // The user is loaded again by ID rather than taken from the Tag, so the editor
                    // receives the data currently stored in the database.
                    currentUserClass = UserOperations.GetUserFromID(((UserClass)usersListView.Items[usersListView.SelectedIndices[0]].Tag).ID, con);

                    // The company is built from the edited user's CompanyID, not from the
                    // logged-in user's.
                    UserEditForm userView = new UserEditForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), UserEditForm.ReturnSource.UserManagementForm, currentUserClass, new CompanyClass(currentUserClass.CompanyID));
					userView.Visible = true;
					userView.Activate();
                }

				// This is reached only when the load succeeded; after a SqlException, this form
				// stays open and no editor is shown.
				this.Close();
			}
			catch (System.Data.SqlClient.SqlException f)
			{
				DatabaseExceptionHandling.HandleSqlException(f);
			}
		}
    }

	private void deleteUserButton_Click(object sender, System.EventArgs e)
	{
        if (usersListView.SelectedIndices.Count > 0)
        {
            // Each selected user in turn is checked against the logged-in user and, if different,
            // asked about before deletion. The selection is copied first, because reloading the
            // list after a deletion clears it.
            List<UserClass> selectedUsers = new List<UserClass>();
            for (int i = 0; i < usersListView.SelectedIndices.Count; i++)
            {
                selectedUsers.Add((UserClass)usersListView.Items[usersListView.SelectedIndices[i]].Tag);
            }
            for (int i = 0; i < selectedUsers.Count; i++)
            {
                UserClass userClassInList = selectedUsers[i];

                // Users are matched by ID, so the logged-in user gets a refusal message instead of
                // a confirmation prompt.
                if (userClassInList.ID == base.UserClass.ID) //Deleting yourself is not possible
                {
                    MessageBoxDP messageBox = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.YouAreNotAllowedToDeleteYourSelf, MessageBoxDP.MessageBoxDPButtons.OK);
                    messageBox.ShowDialog();
                }
                else //All other users
                {
                    MessageBoxDP messageBox = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.AreYouSureYouWantToDelete + " " + userClassInList.Username + "?", MessageBoxDP.MessageBoxDPButtons.YesNo);
                    if (messageBox.ShowDialog() == DialogResult.Yes)
                    {
                        try
                        {
                            // After each deletion the list is cleared and refilled from the
                            // database, so it shows the current state before the next user is
                            // asked about.
                            UserOperations.DeleteUser(userClassInList.ID);

                            usersListView.Items.Clear();
                            ShowUsersListView();
                        }
                        catch (System.Data.SqlClient.SqlException f)
                        {
                            DatabaseExceptionHandling.HandleSqlException(f);
                        }
                    }
                }
            }
        }
	}

	private void addUserButton_Click(object sender, System.EventArgs e)
	{
        // New users are created under the logged-in user's company.
        UserEditForm userView = new UserEditForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize(), UserEditForm.ReturnSource.UserManagementForm, new CompanyClass(base.UserClass.CompanyID));
		userView.Visible = true;
		userView.Activate();
		// This form closes once the editor is visible.
		this.Close();
	}

    private void backButton_Click(object sender, System.EventArgs e)
	{
		// The menu form is opened first, and then this form closes.
		ToGoWhenBackButtonPressed();
		this.Close();
	}

	/// <summary>
	/// Opens the menu form that this form was reached from.
	/// </summary>
	public override void ToGoWhenBackButtonPressed()
	{
        // A new menu form is created each time, reusing the main menu reference and this form's
        // position and size.
        CloudMenuForm settingsForm = new CloudMenuForm(base.UserClass, base.MainMenuForm, base.GetPositionAndSize());
		settingsForm.Visible = true;
		settingsForm.Activate();
	}

	/// <summary>
	/// Goes back when the form is closed.
	/// </summary>
	/// <param name="e"></param>
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		// Unlike the Back button, this path does not call Close itself, because the form is
		// already closing.
		ToGoWhenBackButtonPressed();
	}
}
