using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;


/// <summary>
/// This form contains the selection of an access point for a user or a company.
/// </summary>
public sealed partial class SetAccessRightsForm : SetAccessParametersStandardFormMenu
{
    AccessParameters _accessUserAndCompanyRegistry;
    IContainer components;
    /// <summary>
    /// This is the constructor for the SetAccessRightsForm form.
    /// This form contains the selection of access rights for a user or company.
    /// </summary>
    /// <param name="user">Holds information of the current user.</param>
    /// <param name="formFromWhichThisFormWasCalled">The form from which this form was called.</param>
    /// <param name="formSizeAndLocationInformation">Location and size information for the form about to be called.</param>
    /// <param name="accessUserAndCompanyRegistry">The registry that contains the information on the user and the company whose access access points is to be determined.</param>
    public SetAccessRightsForm(UserClass user, DorneLiaStandardForm formFromWhichThisFormWasCalled,
        FormSizeAndLocationInformation formSizeAndLocationInformation, AccessParameters accessUserAndCompanyRegistry)
        : base(user, formFromWhichThisFormWasCalled, formSizeAndLocationInformation)
    {
        _accessUserAndCompanyRegistry = accessUserAndCompanyRegistry;
        Text = WordsDP.FormNames_AccessUserOrCompany;
        buttonDPBack.Click += buttonDPBack_Click;
        buttonDPNext.Click += buttonDPNext_Click;
        listViewDP.PopulateListViewMenu(_accessUserAndCompanyRegistry.AccessRights);
    }

    void buttonDPNext_Click(object sender, EventArgs e)
    {
        _accessUserAndCompanyRegistry.AccessRights = listViewDP.AccessRights;
        switch (_accessUserAndCompanyRegistry.AccessUserOrCompany)
        {
            case AccessParameters.AccessTargetType.User:
                {
                    AccessOperations.CreateNewAccessRightsUser(_accessUserAndCompanyRegistry.GivingCompanyId, _accessUserAndCompanyRegistry.User,
                        listViewDP.AccessRights);
                    break;
                }
            case AccessParameters.AccessTargetType.Company:
                AccessOperations.CreateNewAccessRightsCompany(_accessUserAndCompanyRegistry.GivingCompanyId, _accessUserAndCompanyRegistry.Companies,
                        listViewDP.AccessRights);
                break;
        }
        var formMenu = new CompanyAccessForm(UserClass, MainMenuForm, GetPositionAndSize());
        formMenu.Visible = true;
        formMenu.Activate();
        Close();
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// This method designates what should happen when the back button is pressed.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        var formMenu = new CompanyAccessForm(UserClass, MainMenuForm, GetPositionAndSize());
        formMenu.Visible = true;
        formMenu.Activate();
    }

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
    
    void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAccessRightsForm));
        SuspendLayout();
        //
        // FormAccessPoint
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1325, 741);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Name = @"FormAccessPoint";
        ShowIcon = false;
        Text = @"FormAccessPoint";
        ResumeLayout(false);
    }

    /// <summary>
    /// Holds the information on the user and the companies whose access rights are to be set.
    /// </summary>
    public partial struct AccessParameters
    {
        CompanyClass[] _companies;
        long _givingCompanyId;
        long _user;
        long _companyId;
        AccessTargetType _accessUserOrCompany;
        AccessRightsClass _accessRights;

        /// <summary>
        /// Whether the rights go to one user or to a company.
        /// </summary>
        public enum AccessTargetType { User, Company }

        /// <summary>
        /// The rights to give.
        /// </summary>
        public AccessRightsClass AccessRights
        {
            get { return _accessRights; }
            set { _accessRights = value; }
        }

        /// <summary>
        /// Whether the rights go to one user or to a company.
        /// </summary>
        public AccessTargetType AccessUserOrCompany
        {
            get { return _accessUserOrCompany; }
            set { _accessUserOrCompany = value; }
        }

        /// <summary>
        /// The ID of the company that gives the rights.
        /// </summary>
        public long GivingCompanyId
        {
            get { return _givingCompanyId; }
        }

        /// <summary>
        /// The ID of the user who gets the rights.
        /// </summary>
        public long User
        {
            get { return _user; }
        }

        /// <summary>
        /// The company that gets the rights.
        /// </summary>
        public CompanyClass[] Companies
        {
            get { return new CompanyClass[] { new CompanyClass(_companyId) }; }
        }

        /// <summary>
        /// The IDs of the companies that the user may give rights from.
        /// </summary>
        public long[] Users
        {
            get { return System.Array.ConvertAll(_companies, company => company.ID); }
        }

        public CompanyClass[] GetCompanies()
        {
            return _companies;
        }

        public AccessTargetType GetTargetType()
        {
            return _accessUserOrCompany;
        }

        public void SetAccessRights(AccessRightsClass accessRights)
        {
            _accessRights = accessRights;
        }

        public void SetCompanies(CompanyClass[] companies)
        {
            _companies = companies;
        }

        /// <summary>
        /// Sets the company that gives the rights, chosen from the list or the only one.
        /// </summary>
        public void SetGivingCompanyId(long companyId)
        {
            _givingCompanyId = companyId;
        }

        public void SetTargetCompanyId(long companyId)
        {
            _companyId = companyId;
        }

        public void SetTargetUserId(long userId)
        {
            _user = userId;
        }
    }
}
