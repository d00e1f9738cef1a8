/*
 * Loads every error log from the database into a list when the window is built, and lets the user
 * open one of them or go back to the software menu. The buttons and the list exist before the
 * query runs, so a failed query still leaves a working, empty window. Details, a double-click and
 * Back each open the next window with this window's position and size, and then close this one.
 */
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
/// Lists the error logs uploaded by the machine controls. Details opens ErrorLogForm for the
/// selected log.
/// </summary>
public sealed class ErrorForm : DorneLiaStandardForm
{
    private ListViewDP listViewDPErrorLogs;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPDetails;
    private IContainer components;

    public ErrorForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = CommonWords.Error;

        listViewDPErrorLogs = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(ButtonDPDetails_Click);

        // If GetAllErrorLogs throws a SqlException, AddItems is never called, the list stays empty
        // and the check below turns Details off.
        try
        {
            listViewDPErrorLogs.AddItems(AdministratorOperations.GetAllErrorLogs());
        }
        catch (SqlException exception)
        {
            DatabaseExceptionHandling.HandleSqlException(exception);
        }

        // With no logs there is nothing to open.
        if (listViewDPErrorLogs.Items.Count < 1)
        {
            buttonDPDetails.Enabled = false;
        }

        listViewDPErrorLogs.DoubleClick += new EventHandler(ButtonDPDetails_Click);
    }

    /// <summary>
    /// Does nothing unless exactly one log is selected.
    /// </summary>
    private void ButtonDPDetails_Click(object sender, EventArgs e)
    {
        if (listViewDPErrorLogs.SelectedIndices.Count == 1)
        {
            // The selected row's Tag is read as the log that row shows; the cast throws if Tag
            // holds another type.
            ErrorLogClass errorLog = (ErrorLogClass)listViewDPErrorLogs.Items[listViewDPErrorLogs.SelectedIndices[0]].Tag;
            ErrorLogForm errorLogForm = new ErrorLogForm(UserClass, MainMenuForm, GetPositionAndSize(), errorLog);
            errorLogForm.Visible = true;
            errorLogForm.Activate();
            // The next window is shown before this one closes.
            Close();
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm softwareMenuForm = new SoftwareMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        softwareMenuForm.Visible = true;
        softwareMenuForm.Activate();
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
