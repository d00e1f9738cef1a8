/*
 * Shows which users and companies have access rights to the logged-in user's company and lets the
 * user start adding a new access right. The constructor loads the companies the user may grant
 * rights from, then fills the inherited list view according to company type. Adding hands an
 * AccessParameters object to the next form in the add flow and closes this one. Back and the close
 * cross open a new cloud menu.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using JalvaVel;
using DigPilotLanguage.Properties;
using ObsaLin;
using DigPilot.DatabaseOperationsDigPilotCloud;

#endregion

/// <summary>
/// Access form.
/// </summary>
public sealed class CompanyAccessForm : AccessStandardForm
{
    /// <summary>
    /// Companies the user can give access rights from. Its length decides whether Add is enabled
    /// and whether the company choice step is skipped.
    /// </summary>
    CompanyClass[] CompanyClassArray;
    IContainer components;

    /// <summary>
    /// Show Access between companies.
    /// </summary>
    /// <param name="aUserClass">The user that is logged in.</param>
    /// <param name="MainMenuForm">The main menu form.</param>
    /// <param name="SizeAndLocation">The size and location of the form.</param>
    public CompanyAccessForm(UserClass aUserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation SizeAndLocation) 
        : base (aUserClass, MainMenuForm, SizeAndLocation)
    {
        CompanyClassArray = CompanyOperations.GetAllCompaniesWhereUserCanGiveAccessrights(UserClass);
        base.Text = WordsDP.FormNames_CompanyAccessForm;
        this.buttonDPBackButton.Click += new EventHandler(ButtonBackClick);
        this.buttonDPDeleteButton.Click += new EventHandler(ButtonDeleteClick);
        this.buttonDPAddButton.Click += new EventHandler(ButtonAddClick);

        // Each array starts empty because the database calls take them by ref, and a ref argument
        // must be definitely assigned. A company type with no case below leaves them all empty, so
        // the list gets no rows.
        UserClass[] UserArray = new UserClass[0];
        AccessRightsClass[] AccessRightsUsersArray = new AccessRightsClass[0];
        CompanyClass[] CompanyArray = new CompanyClass[0];
        AccessRightsClass[] AccessRightsCompaniesArray = new AccessRightsClass[0];
        CompanyClass[] SubCompanyArray = new CompanyClass[0];
        CompanyClass[] CompaniesAddArray = new CompanyClass[0];

        switch (UserClass.CompanyType)
        {
            case CompanyType.Manufacturer:
                // A manufacturer sees only who has access to its own company.
                AccessOperations.GetUsersAndCompaniesThatHaveAccessToCompany(
                    UserClass.CompanyID,
                    ref UserArray, ref AccessRightsUsersArray,
                    ref CompanyArray, ref AccessRightsCompaniesArray
                    );
                listViewDP.AddItems(UserArray, AccessRightsUsersArray, CompanyArray, AccessRightsCompaniesArray, false);
                break;
            case CompanyType.Dealer:
                // A dealer's query also returns sub-companies and companies that can be added, and
                // the list receives all six arrays.
                AccessOperations.GetUsersAndCompaniesThatHaveAccessToCompanyAndSubCompanies(
                    UserClass.CompanyID,
                    ref UserArray, ref AccessRightsUsersArray,
                    ref CompanyArray, ref AccessRightsCompaniesArray,
                    ref SubCompanyArray, ref CompaniesAddArray
                    );
                listViewDP.AddItems(
                    UserArray, AccessRightsUsersArray,
                    CompanyArray, AccessRightsCompaniesArray,
                    SubCompanyArray, CompaniesAddArray
                    );
                break;
        }

        // With no rows Delete is hidden. With no grantable companies Add is disabled, so
        // ButtonAddClick does not run with an empty array.
        if (this.listViewDP.Items.Count < 1)
        {
            this.buttonDPDeleteButton.Visible = false;
        }
        if (CompanyClassArray.Length == 0)
        {
            this.buttonDPAddButton.Enabled = false;
        }

    }

    private void ButtonAddClick(object sender, EventArgs e)
    {
        SetAccessRightsForm.AccessParameters NewCompany = new SetAccessRightsForm.AccessParameters();

        // The new request starts with blank access rights and the full list of companies the
        // rights could come from.
        NewCompany.SetAccessRights(new AccessRightsClass());
        NewCompany.SetCompanies(CompanyClassArray);
        // With exactly one company there is nothing to choose, so it becomes the giving company
        // and the flow jumps to picking the access type. Otherwise AccessCompanyForm asks which
        // company gives the rights.
        if (CompanyClassArray.Length == 1)
        {
            NewCompany.SetGivingCompanyId(CompanyClassArray[0].ID);
            SelectAccessTypeForm WAddRights = new SelectAccessTypeForm(UserClass,
                MainMenuForm, GetPositionAndSize(), NewCompany);
            WAddRights.Visible = true;
            WAddRights.Activate();
        }
        else
        {
            AccessCompanyForm WChooseCompanyForm = new AccessCompanyForm(UserClass,
                MainMenuForm, GetPositionAndSize(), NewCompany);
            WChooseCompanyForm.Visible = true;
            WChooseCompanyForm.Activate();
        }
        // This form closes whichever branch ran, leaving the next form open.
        this.Close();
    }

    private void ButtonDeleteClick(object sender, EventArgs e)
    {

    }
    private void ButtonBackClick(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    public override void ToGoWhenBackButtonPressed()
    {
        // A fresh cloud menu is built at this form's position and size.
        CloudMenuForm wMenu = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        wMenu.Visible = true;
        wMenu.Activate();
    }
    /// <summary>
    /// The cross opens the menu the same way, but leaves closing to the form's own closing path.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyAccessForm));
        this.SuspendLayout();
        // 
        // CompanyAccessForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CompanyAccessForm";
        this.ShowIcon = false;
        this.Text = "CompanyAccessForm";
        this.ResumeLayout(false);

    }
}
