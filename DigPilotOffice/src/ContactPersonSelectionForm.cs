/*
 * Lets the user tick users in a checkbox list and hands the ticked ones back to the caller when
 * shown as a modal dialog. The constructor builds the list view, fills it with the users returned
 * for the current user's access rights, and wires the back, save and search buttons. Search opens
 * a UserSearchForm and appends the chosen user. Save copies the Tag of each checked item into
 * SelectedUsers and then sets DialogResult to OK. Back and the close cross set Cancel and leave
 * SelectedUsers unset.
 */
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

public sealed class ContactPersonSelectionForm : DorneLiaStandardForm
{

	#pragma warning disable
	private ObsaLin.Controls.ListViewDP _listViewDP1;
	private ButtonDP _backButtonDP;
	private ButtonDP _saveButtonDP;
	private ButtonDP _searchButtonDP;
	/// <summary>
	/// Filled only by the save handler, so it stays null if the form is cancelled.
	/// </summary>
	public UserClass[] SelectedUsers;
	private IContainer components;
	#pragma warning restore


	public ContactPersonSelectionForm(UserClass userClass, DorneLiaStandardForm mainMenuForm,
		FormSizeAndLocationInformation formSizeAndLocationInformation)
		: base(userClass, mainMenuForm, formSizeAndLocationInformation)
	{
		Text = WordsDP.FormNames_SelectUsersForSiteForm;

		// Init
		this._listViewDP1 = new ListViewDP(this, false);
		this._listViewDP1.CheckBoxes = true;
		// Must run after the list view exists, because it adds items to it.
		this.InitListViewWithUsers();
		this._backButtonDP = Buttons.GetBackButton(this);
		this._backButtonDP.Click += this.BackButtonDP_Click;
		this._saveButtonDP = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.FolderDown);
		this._saveButtonDP.Click += this.SaveButtonDP_Click;
		this._searchButtonDP = Buttons.GetSearchButton(this);
		this._searchButtonDP.Click += this.SearchButtonDP_Click;

	}



	private void SearchButtonDP_Click(object sender, EventArgs e)
	{
		var userSearchForm = new UserSearchForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());

		DialogResult dialogResult = userSearchForm.ShowDialog();

		if (dialogResult != DialogResult.OK)
		{
			return;
		}



		// Reached only when the search dialog returned OK.
		this._listViewDP1.AddItem(userSearchForm.GetSelectedUser(), true);
	}

	private void SaveButtonDP_Click(object sender, EventArgs e)
	{
		List<UserClass> listOfUsers = new List<UserClass>();
		for (int i = 0; i < _listViewDP1.Items.Count; i++)
		{
			if (_listViewDP1.Items[i].Checked)
			{
				// The cast assumes every item's Tag holds a UserClass.
				listOfUsers.Add((UserClass)_listViewDP1.Items[i].Tag);
			}
		}



		this.SelectedUsers = listOfUsers.ToArray();

		// Setting DialogResult closes the modal form and returns OK to the ShowDialog caller.
		this.DialogResult = DialogResult.OK;
	}

	private void InitListViewWithUsers()
	{
		try
		{
			_listViewDP1.AddItems(UserOperations.GetAllUsersWhereUserHaveAccessrights(UserClass, true));


		}
		catch (SqlException e)
		{

			// On a database error the list is left without the queried users, and the form still
			// opens.
			DatabaseExceptionHandling.HandleSqlException(e);
		}

	}

	private void BackButtonDP_Click(object sender, EventArgs e)
	{
		this.ToGoWhenBackButtonPressed();
	}

	public override void ToGoWhenBackButtonPressed()
	{
		this.DialogResult = DialogResult.Cancel;
	}

	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		// Closing with the cross is treated like pressing back, so the caller receives Cancel.
		this.ToGoWhenBackButtonPressed();
	}



	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		new System.ComponentModel.ComponentResourceManager(typeof(SelectUsersForSiteForm));
		this.SuspendLayout();
		// 
		// ContactPersonSelectionForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(781, 581);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.Name = StringDecoder.GetString(65834679);
		this.ShowIcon = false;
		this.Text = StringDecoder.GetString(65834679);
		this.ResumeLayout(false);

	}




}
