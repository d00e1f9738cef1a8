/*
 * Lets the user pick, from the companies held in the shared access parameters, the company that
 * gives access, and then passes those parameters on to the access-type form. The constructor fills
 * a single-select list and preselects the user's own company. Next writes the chosen company's ID
 * into the parameters, opens the next form and closes this one. Back and the window cross both
 * open the company-access form instead, which gets no parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class AccessCompanyForm : SelectFromListViewStandardForm
{
	/// <summary>
	/// The same object is passed along by the forms on the forward path. This form writes the
	/// giving company's ID into it.
	/// </summary>
	private SetAccessRightsForm.AccessParameters accessParameters;
	private System.ComponentModel.IContainer components = null;
	public AccessCompanyForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize, SetAccessRightsForm.AccessParameters parameters) : base(user, mainMenuForm, positionAndSize)
	{
		accessParameters = parameters;
		Text = WordsDP.FormNames_AccessUserOrCompany;
		buttonDPBackButton.Click += new EventHandler(BackButton_Click);
		buttonDPInfoButton.Click += new EventHandler(InfoButton_Click);
		buttonDPNextButton.Click += new EventHandler(NextButton_Click);
		listViewDP.AddItemsForMenu(WordsDP.CompanyThatGivesAccess, accessParameters.GetCompanies());
		// Row index i is used as company index i, so the list rows must follow the order of the
		// GetCompanies array. If no company matches, no row is selected and Next shows the
		// nothing-selected message.
		for (int i = 0; i < accessParameters.GetCompanies().Length; i++)
		{
			if (accessParameters.GetCompanies()[i].ID == UserClass.CompanyID)
			{
				listViewDP.Items[i].Selected = true;
				break;
			}
		}
		listViewDP.MultiSelect = false;
	}

	private void NextButton_Click(object sender, EventArgs e)
	{
		// Each item's Tag holds its CompanyClass. The giving company's ID must be set before the
		// parameters go to the next form, so a company must be selected.
		if (listViewDP.SelectedIndices.Count < 1)
		{
			new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
			return;
		}
		accessParameters.SetGivingCompanyId(((CompanyClass) listViewDP.Items[listViewDP.SelectedIndices[0]].Tag).ID);
		SelectAccessTypeForm form = new SelectAccessTypeForm(UserClass, MainMenuForm, GetPositionAndSize(), accessParameters);
		form.Visible = true;
		form.Activate();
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
	/// <summary>
	/// Shared by Back and the window cross, so leaving either way lands on the company-access form.
	/// </summary>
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
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessCompanyForm));
		SuspendLayout();
		AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1325, 741);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		Name = "FormCompaniesThatGivesAccessCloudZalriVia";
		ShowIcon = false;
 		Text = "FormCompaniesThatGivesAccessCloudZalriVia";
		ResumeLayout(false);
	}
}
