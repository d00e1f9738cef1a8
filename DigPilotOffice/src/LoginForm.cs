/*
 * Builds a three-row login panel, fills it from the stored settings and, on OK, checks the typed
 * name and password through UserOperations. A successful check saves the login settings, gives the
 * found user to both this form and the main menu form, and only then sets DialogResult, which
 * closes the modal dialog. A failed check, including one that ended in an SqlException, leaves
 * user null and returns No without touching the settings.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilot.LocalDatabaseOperations;
using DigPilotLanguage.Properties;

/// <summary>
/// Asks for the user name and password and checks them against the cloud database. OK hands the
/// user to the main menu; a wrong login ends the dialog with No, so that MainForm asks again;
/// Cancel ends the program.
/// </summary>
public sealed class LoginForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;
    private PanelDP panelForInput;
    private LabelDP labelUsername;
    private TextBoxDP textBoxUsername;
    private LabelDP labelPassword;
    private TextBoxDP textBoxPassword;
    private LabelDP labelRemember;
    private CheckBoxDP checkBoxRemember;
    private ButtonDP buttonDPOk;
    private ButtonDP buttonDPCancel;

    public LoginForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_LoginForm;
        panelForInput = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        LocationAndSizeMethods.SetInputControls(out labelUsername, out textBoxUsername, panelForInput, 1);
        labelUsername.Text = WordsDP.Username;
        LocationAndSizeMethods.SetInputControls(out labelPassword, out textBoxPassword, panelForInput, 2);
        labelPassword.Text = WordsDP.Password;
        textBoxPassword.UseSystemPasswordChar = true;
        LocationAndSizeMethods.SetInputControls(out labelRemember, out checkBoxRemember, panelForInput, 3);
        labelRemember.Text = WordsDP.RememberUsernameAndPassword;

        string username = string.Empty;
        string password = string.Empty;
        // Both strings start empty and are filled through ref, and the returned flag ticks the
        // check box; if the call leaves the refs unchanged, both boxes stay empty.
        checkBoxRemember.Checked = ProgramSettingsOperations.ShowUserNameAndPassword(ref username, ref password);
        textBoxUsername.Text = username;
        textBoxPassword.Text = password;

        // Cancel takes the first free bottom-row slot from the left and OK the first from the
        // right, so the two end up in opposite corners.
        buttonDPCancel = Buttons.GetCloseButton(this);
        buttonDPCancel.Click += new EventHandler(ButtonDPCancel_Click);
        buttonDPOk = Buttons.GetCheckButton(this);
        buttonDPOk.Click += new EventHandler(ButtonDPOk_Click);
    }

    private void ButtonDPOk_Click(object sender, EventArgs e)
    {
        UserClass user = null;
        try
        {
            user = UserOperations.GetUserFromUsernameAndPassword(textBoxUsername.Text, textBoxPassword.Text);
        }
        catch (SqlException sqlException)
        {
            // Once the error is handled, user is still null, so the check below ends the dialog
            // with No instead of letting the exception escape.
            DatabaseExceptionHandling.HandleSqlException(sqlException);
        }
        if (user == null)
        {
            DialogResult = DialogResult.No;
            return;
        }
        // The settings are written only after a successful check, with the box's state and the
        // text exactly as typed.
        ProgramSettingsOperations.UpdateLoginSettings(checkBoxRemember.Checked, textBoxUsername.Text, textBoxPassword.Text);
        // Both forms get the user before DialogResult is set, so the user is in place by the time
        // the dialog closes.
        UserClass = user;
        MainMenuForm.UserClass = user;
        DialogResult = DialogResult.OK;
    }

    private void ButtonDPCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// The login has no form to go back to: closing it is a Cancel.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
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
}
