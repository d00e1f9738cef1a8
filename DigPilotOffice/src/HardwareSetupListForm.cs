/*
 * Fills a list with the hardware setups the user's company may use, asking the database over one
 * connection and passing the name of the current UI culture. Add opens an empty edit window.
 * Details or a double-click opens that window for the selected setup. Back or the window cross
 * returns to the inventory menu. Each move opens the next window with this window's position and
 * size and then closes this one.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

/// <summary>
/// Lists the hardware setups the user's company has access rights to, named in the current UI
/// culture. Add opens HardwareSetupEditForm for a new setup, Details for the selected one.
/// </summary>
public sealed class HardwareSetupListForm : DorneLiaStandardForm
{
    private ListViewDP listViewDPHardwareSetups;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPDetails;
    private IContainer components;

    public HardwareSetupListForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.HardwareSetup;

        listViewDPHardwareSetups = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);

        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(ButtonDPDetails_Click);

        try
        {
            // The using block disposes the connection whether the query returns or throws.
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();
                // The culture name, e.g. nb-NO, is read from this thread once, while the window is
                // built; changing the UI culture later does not rename setups already listed.
                listViewDPHardwareSetups.AddItems(HardwareOperations.GetAllHardwareSetupsWhereCompanyHaveAccessrights(Thread.CurrentThread.CurrentUICulture.Name, UserClass.CompanyID, connection));
            }
        }
        catch (SqlException exception)
        {
            // Only a SqlException is caught. When Open or the query fails, nothing is added, the
            // list stays empty and Details is turned off below.
            DatabaseExceptionHandling.HandleSqlException(exception);
        }

        // With no setups there is nothing to open.
        if (listViewDPHardwareSetups.Items.Count < 1)
        {
            buttonDPDetails.Enabled = false;
        }

        listViewDPHardwareSetups.DoubleClick += new EventHandler(ButtonDPDetails_Click);
    }

    /// <summary>
    /// Unlike Details, no setup is passed to the edit window. This list closes once that window is
    /// shown.
    /// </summary>
    private void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        HardwareSetupEditForm hardwareSetupEditForm = new HardwareSetupEditForm(UserClass, MainMenuForm, GetPositionAndSize());
        hardwareSetupEditForm.Visible = true;
        hardwareSetupEditForm.Activate();
        Close();
    }

    /// <summary>
    /// Does nothing unless exactly one setup is selected.
    /// </summary>
    private void ButtonDPDetails_Click(object sender, EventArgs e)
    {
        if (listViewDPHardwareSetups.SelectedIndices.Count == 1)
        {
            // The Tag of the selected row is cast to the setup that row shows; a different type in
            // Tag makes the cast throw.
            HardwareSetupClass hardwareSetup = (HardwareSetupClass)listViewDPHardwareSetups.Items[listViewDPHardwareSetups.SelectedIndices[0]].Tag;
            HardwareSetupEditForm hardwareSetupEditForm = new HardwareSetupEditForm(UserClass, MainMenuForm, GetPositionAndSize(), hardwareSetup);
            hardwareSetupEditForm.Visible = true;
            hardwareSetupEditForm.Activate();
            Close();
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// Both Back and the window cross lead to the inventory menu.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        InventoryMenuForm inventoryMenuForm = new InventoryMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        inventoryMenuForm.Visible = true;
        inventoryMenuForm.Activate();
    }

    /// <summary>
    /// Goes where Back goes, but does not call Close itself.
    /// </summary>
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
