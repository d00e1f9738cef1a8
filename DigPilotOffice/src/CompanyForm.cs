using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

/// <summary>
/// Lists the companies that the user's company has access rights to. Details opens the company
/// menu, CompanyMenuForm, for the selected company.
/// </summary>
public sealed class CompanyForm : DorneLiaStandardForm
{
    private ListViewDP listViewDPCompanies;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPDetails;
    private IContainer components;

    public CompanyForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_CompaniesForm;

        // Starts empty so the list view still gets an array when the query fails.
        CompanyClass[] companies = new CompanyClass[0];
        try
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();
                companies = CompanyOperations.GetAllCompaniesWhereCompanyHaveAccessrights(UserClass.CompanyID, connection);
            }
        }
        catch (SqlException exception)
        {
            DatabaseExceptionHandling.HandleSqlException(exception);
        }

        listViewDPCompanies = new ListViewDP(this, false);
        listViewDPCompanies.AddItems(companies, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(ButtonDPDetails_Click);

        // With no companies there is nothing to open.
        if (listViewDPCompanies.Items.Count < 1)
        {
            buttonDPDetails.Enabled = false;
        }

        listViewDPCompanies.DoubleClick += new EventHandler(ButtonDPDetails_Click);
    }

    /// <summary>
    /// Does nothing unless exactly one company is selected.
    /// </summary>
    private void ButtonDPDetails_Click(object sender, EventArgs e)
    {
        if (listViewDPCompanies.SelectedIndices.Count == 1)
        {
            CompanyClass company = (CompanyClass)listViewDPCompanies.Items[listViewDPCompanies.SelectedIndices[0]].Tag;
            CompanyMenuForm companyMenuForm = new CompanyMenuForm(UserClass, MainMenuForm, GetPositionAndSize(), company);
            companyMenuForm.Visible = true;
            companyMenuForm.Activate();
            Close();
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// Back and the window cross both open a new administrator software menu.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareUpdateMenuForm mainMenuForm = new SoftwareUpdateMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        mainMenuForm.Visible = true;
        mainMenuForm.Activate();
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
}
