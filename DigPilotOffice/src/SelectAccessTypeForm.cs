using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;


/// <summary>
/// This form shows the possible access codes for a user or company.
/// </summary>
public sealed class SelectAccessTypeForm : SelectFromListViewStandardForm
{
    IContainer components;
    SetAccessRightsForm.AccessParameters _accessUserAndCompanyRegistry;
    /// <summary>
    /// This is the constructor for the SelectAccessTypeForm form.
    /// This form shows the possible access codes for a user or company.
    /// </summary>
    /// <param name="user">Holds information of the current user.</param>
    /// <param name="formFromWhichThisFormWasCalled">The form from which this form was called.</param>
    /// <param name="formSizeAndLocationInformation">Location and size information for the form about to be called.</param>
    /// <param name="accessUserAndCompanyRegistry">Holds information about the users and companies that will be updated for access points.</param>
    public SelectAccessTypeForm(UserClass user, DorneLiaStandardForm formFromWhichThisFormWasCalled,
        FormSizeAndLocationInformation formSizeAndLocationInformation, SetAccessRightsForm.AccessParameters accessUserAndCompanyRegistry)
        : base(user, formFromWhichThisFormWasCalled, formSizeAndLocationInformation)
    {
        _accessUserAndCompanyRegistry = accessUserAndCompanyRegistry;
        Text = WordsDP.FormNames_AccessUserOrCompany;
        buttonDPBackButton.Click += buttonDPBackButton_Click;
        buttonDPInfoButton.Click += buttonDPInfoButton_Click;
        buttonDPNextButton.Click += buttonDPNextButton_Click;
        listViewDP.AddItemsForMenu(WordsDP.GiveAccessTo, new[] { WordsDP.Company, WordsDP.User });
        listViewDP.Items[0].Selected = true;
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
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAccessTypeForm));
        SuspendLayout();
        //
        // FormAccessUserOrCompany
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1325, 741);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Name = @"FormAccessUserOrCompany";
        ShowIcon = false;
        Text = @"FormAccessUserOrCompany";
        ResumeLayout(false);
    }

    void buttonDPNextButton_Click(object sender, EventArgs e)
    {
        if (listViewDP.Items[0].Selected) //Indexing from 0. First value, 0, then entry value, 1
        {
            _accessUserAndCompanyRegistry.AccessUserOrCompany =
                SetAccessRightsForm.AccessParameters.AccessTargetType.Company;
        }
        else
        {
            _accessUserAndCompanyRegistry.AccessUserOrCompany =
                SetAccessRightsForm.AccessParameters.AccessTargetType.User;
        }
        var formAccessPoint = new AccessEntryKeyboardForm(UserClass, MainMenuForm, GetPositionAndSize(), _accessUserAndCompanyRegistry);
        formAccessPoint.Visible = true;
        formAccessPoint.Activate();
        Close();
    }

    void buttonDPInfoButton_Click(object sender, EventArgs e)
    {
    }

    void buttonDPBackButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// This method designates what should happen when the back button is pressed.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        if (_accessUserAndCompanyRegistry.Users.Length == 1)
        {
            var formMenu = new CompanyAccessForm(UserClass, MainMenuForm, GetPositionAndSize());
            formMenu.Visible = true;
            formMenu.Activate();
        }
        else
        {
            var formSelectAccessRightsToChange = new AccessCompanyForm(UserClass, MainMenuForm, GetPositionAndSize(), _accessUserAndCompanyRegistry);
            formSelectAccessRightsToChange.Visible = true;
            formSelectAccessRightsToChange.Activate();
        }
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
