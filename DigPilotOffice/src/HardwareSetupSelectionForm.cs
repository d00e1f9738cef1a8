/*
 * Shows the hardware setups that the logged-in user's company has access rights to, as a checkbox
 * list, and returns the user's choice through DialogResult. The constructor creates the list view,
 * fills it from the database using the current UI culture and the company ID, and then attaches
 * the buttons. OK copies the Tag of every checked item into SelectedHardwareSetups before setting
 * DialogResult.OK. Back and the window cross both go through ToGoWhenBackButtonPressed and set
 * Cancel, so a caller should read SelectedHardwareSetups only after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot.Languages;

/// <summary>
/// Dialog for selecting hardware setups that the company has access rights to.
/// </summary>
public sealed class HardwareSetupSelectionForm : DorneLiaStandardForm
{
    private ObsaLin.Controls.ListViewDP HardwareSetupsListView;
    private ObsaLin.Controls.ButtonDP backButton;
    private ObsaLin.Controls.ButtonDP okButton;

    /// <summary>
    /// The hardware setups that were checked when OK was pressed.
    /// </summary>
    public HardwareSetupClass[] SelectedHardwareSetups;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="userClass"></param>
    /// <param name="mainMenuForm"></param>
    /// <param name="positionAndSize"></param>
    public HardwareSetupSelectionForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize)
        : base(userClass, mainMenuForm, positionAndSize)
    {
        Text = DigPilotLanguage.Properties.WordsDP.FormNames_SelectUsersForSiteForm;

        HardwareSetupsListView = new ListViewDP(this, false);
        HardwareSetupsListView.CheckBoxes = true;

        // The list view must exist before this call because Fill adds items to it. If a
        // SqlException occurs, the dialog still opens with an empty list.
        Fill();

        backButton = Buttons.GetBackButton(this);
        backButton.Click += new EventHandler(backButton_Click);

        okButton = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.OK_SaveMenuButton);
        okButton.Click += new EventHandler(okButton_Click);
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        List<HardwareSetupClass> checkedHardwareSetups = new List<HardwareSetupClass>();

        // Items are visited in list order. If items 0 and 2 of three are checked, the result holds
        // two setups, in that order.
        for (int i = 0; i < HardwareSetupsListView.Items.Count; i++)
        {
            if (HardwareSetupsListView.Items[i].Checked)
            {
                // The cast relies on each item's Tag holding the HardwareSetupClass it was built
                // from.
                checkedHardwareSetups.Add((HardwareSetupClass)HardwareSetupsListView.Items[i].Tag);
            }
        }

        // When nothing is checked, this is an empty array rather than null.
        SelectedHardwareSetups = checkedHardwareSetups.ToArray();

        // Setting DialogResult on a form shown with ShowDialog closes it.
        this.DialogResult = DialogResult.OK;
    }

    private void Fill()
    {
        try
        {
            // The connection exists only for this one query and is disposed when the block is
            // left, including when an exception is thrown.
            using(System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                con.Open();

                // The culture name, such as "en-US", is passed along with the company ID.
                HardwareSetupsListView.AddItems(HardwareOperations.GetAllHardwareSetupsWhereCompanyHaveAccessrights(Thread.CurrentThread.CurrentUICulture.Name, base.UserClass.CompanyID,con));
            }
        }
        catch (System.Data.SqlClient.SqlException e)
        {
            // The exception is handled here and not rethrown, so construction of the form
            // continues.
            DatabaseExceptionHandling.HandleSqlException(e);
        }
    }

    private void backButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Closes the dialog without a selection.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // SelectedHardwareSetups is not touched here, so it keeps any earlier value, or null if OK
        // was never pressed.
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Closes the dialog without a selection.
    /// </summary>
    /// <param name="e"></param>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Closing with the window cross follows the same cancel path as the Back button.
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"></param>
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectUsersForSiteForm));
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = WordsNotAssociatedWithWordListDP.SelectHardwareSetupForSite;
        this.ShowIcon = false;
        this.Text = WordsNotAssociatedWithWordListDP.SelectHardwareSetupForSite;
        this.ResumeLayout(false);


    }
}
