/*
 * Fills a list with kits read for the user's company, and lets the user add a kit, open the
 * selected one or return to the cloud menu. The query runs after the list and buttons exist, so a
 * failure leaves an empty list with Details turned off. Every move to another window shows that
 * window first, with this window's position and size, and then closes this one.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

/// <summary>
/// Lists the kits of the companies the user's company sees. Add opens KitEditForm for a new kit,
/// Details for the selected one.
/// </summary>
public sealed class KitsForm : DorneLiaStandardForm
{
    private ListViewDP listViewDPKits;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPDetails;
    private IContainer components;

    public KitsForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.Kits;

        listViewDPKits = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);

        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(ButtonDPDetails_Click);

        try
        {
            // A SqlException from GetAllKits skips AddItems, so the list stays empty.
            listViewDPKits.AddItems(BackupOperations.GetAllKits(UserClass.CompanyID));
        }
        catch (SqlException exception)
        {
            DatabaseExceptionHandling.HandleSqlException(exception);
        }

        // With no kits there is nothing to open.
        if (listViewDPKits.Items.Count < 1)
        {
            buttonDPDetails.Enabled = false;
        }

        listViewDPKits.DoubleClick += new EventHandler(ButtonDPDetails_Click);
    }

    private void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        KitEditForm kitEditForm = new KitEditForm(UserClass, MainMenuForm, GetPositionAndSize());
        kitEditForm.Visible = true;
        kitEditForm.Activate();
        Close();
    }

    /// <summary>
    /// Does nothing unless exactly one kit is selected.
    /// </summary>
    private void ButtonDPDetails_Click(object sender, EventArgs e)
    {
        if (listViewDPKits.SelectedIndices.Count == 1)
        {
            // Tag holds a boxed KitStruct. The cast unboxes a copy, so changes KitEditForm makes
            // to its kit do not reach the row's Tag. A null Tag makes the unboxing throw.
            KitStruct kit = (KitStruct)listViewDPKits.Items[listViewDPKits.SelectedIndices[0]].Tag;
            KitEditForm kitEditForm = new KitEditForm(UserClass, MainMenuForm, GetPositionAndSize(), kit);
            kitEditForm.Visible = true;
            kitEditForm.Activate();
            Close();
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        // Opens the cloud menu first, then closes this form.
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// Both Back and the window cross lead to the cloud menu.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // The new menu gets this window's position and size, so it opens where this one stood.
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
    }

    /// <summary>
    /// Like Back, but without calling Close.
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
