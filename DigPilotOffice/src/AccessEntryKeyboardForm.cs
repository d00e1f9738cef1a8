/*
 * Reads a typed user name or company name from an on-screen keyboard and resolves it to a target
 * ID stored in the shared access parameters. The target type in those parameters decides both the
 * prompt the constructor sets and the lookup Next performs. When the target resolves, Next opens
 * the set-access-rights form with the same parameters and closes this form. When it does not
 * resolve, a does-not-exist message is shown and the form stays open. Back and the window cross
 * return to the company-access form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class AccessEntryKeyboardForm : KeyBoardMenuStandardForm
{
	private SetAccessRightsForm.AccessParameters accessParameters;
	private ButtonDP searchButton;
	private System.ComponentModel.IContainer components = null;
	public AccessEntryKeyboardForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SetAccessRightsForm.AccessParameters parameters) : base(user, mainMenuForm, positionAndSize, KeyBoardStandardForm.TypeOfKeyBoard.KeyboardWithSpaceCharactersAndNumbers)
	{
		accessParameters = parameters;
		Text = WordsDP.FormNames_AccessUserOrCompany;
		buttonDPBackButton.Click += new EventHandler(BackButton_Click);
		buttonDPInfoButton.Click += new EventHandler(InfoButton_Click);
		buttonDPNextButton.Click += new EventHandler(NextButton_Click);
		// Only the Company and User target types set a prompt. Any other type leaves the keyboard
		// text as the base form left it.
		switch (accessParameters.GetTargetType())
		{
			case SetAccessRightsForm.AccessParameters.AccessTargetType.Company:
				base.KeyBoardText = WordsDP.Company + ", " + WordsDP.Name;
				break;
			case SetAccessRightsForm.AccessParameters.AccessTargetType.User:
				base.KeyBoardText = WordsDP.Username;
				break;
		}
		searchButton = ObsaLin.Controls.Buttons.GetSearchButton(this);
		searchButton.Click += new EventHandler(SearchButton_Click);
	}
	private void SearchButton_Click(object sender, EventArgs e)
	{
	}
	private void NextButton_Click(object sender, EventArgs e)
	{
		bool found = false;
		CompanyClass[] companies;
		string message = string.Empty;
		switch (accessParameters.GetTargetType())
		{
			case SetAccessRightsForm.AccessParameters.AccessTargetType.User:
				// Starts at 0 and is filled by the lookup through ref. It is stored in the
				// parameters whether or not the name was found. On a miss, Next returns before the
				// parameters reach the next form.
				long userId = 0L;
				found = UserOperations.IsUserNamePresent(base.KeyBoardText, ref userId);
				accessParameters.SetTargetUserId(userId);
				message = WordsDP.Username + ", " + WordsDP.CommonDoesNotExist.ToLower();
				break;
			case SetAccessRightsForm.AccessParameters.AccessTargetType.Company:
				companies = CompanyOperations.GetCompaniesFromName(base.KeyBoardText);
				// Exactly one company with that name sets the target directly. Several open a
				// modal list, and the company picked there becomes the target. None produces the
				// does-not-exist message.
				if (companies.Length == 1)
				{
					accessParameters.SetTargetCompanyId(companies[0].ID);
					found = true;
				}
				else
				{
					if (companies.Length > 1)
					{
						SelectFromListInCurrentWindowForm selectForm = new SelectFromListInCurrentWindowForm(UserClass, MainMenuForm, GetPositionAndSize());
						selectForm.PopulateListViewForMenu(WordsDP.Companies, companies);
						// Cancelling the list returns quietly, with no message and with the target
						// company ID left as it was.
						if (selectForm.ShowDialog() != DialogResult.OK)
						{
							return;
						}
						// Relies on an OK result coming with at least one selected row whose Tag
						// is a CompanyClass. Only the first selected row is used.
						accessParameters.SetTargetCompanyId(((CompanyClass)selectForm.listViewDP.SelectedItems[0].Tag).ID);
						found = true;
					}
					else
					{
						found = false;
						message = WordsDP.Company + ", " + WordsDP.CommonDoesNotExist.ToLower();
					}
				}
				break;
		}
		// The message was set by the branch that missed: the User case for user names, or the
		// zero-match branch for companies.
		if (!found)
		{
			MessageBoxDP messageBox = new MessageBoxDP(message, MessageBoxDP.MessageBoxDPButtons.OK);
			messageBox.ShowDialog();
			return;
		}
		SetAccessRightsForm accessRightsForm = new SetAccessRightsForm(UserClass, MainMenuForm, GetPositionAndSize(), accessParameters);
		accessRightsForm.Visible = true;
		accessRightsForm.Activate();
		Close();
	}
	private void InfoButton_Click(object sender, EventArgs e)
	{
	}
	private void BackButton_Click(object sender, EventArgs e)
	{
		ToGoWhenBackButtonPressed();
		Close();
	}
	public override void ToGoWhenBackButtonPressed()
	{
		CompanyAccessForm form = new CompanyAccessForm(UserClass, MainMenuForm, GetPositionAndSize());
		form.Visible = true;
		form.Activate();
	}
	public override void OnCrossPressed(FormClosingEventArgs e)
	{
		ToGoWhenBackButtonPressed();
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessEntryKeyboardForm));
		SuspendLayout();
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1325, 741);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		Name = "AdvancedAccessCompanyUsernameCloudZalriVia";
		ShowIcon = false;
		Text = "AdvancedAccessCompanyUsernameCloudZalriVia";
		ResumeLayout(false);
	}
}
