/*
 * A modal dialog that looks up a user by the numeric ID typed into its text box. Once the caller
 * confirms the match, it returns that user through GetSelectedUser and closes with DialogResult
 * OK. Back, the window cross and a declined match all set DialogResult Cancel, which closes the
 * modal dialog without a user. Each search opens a fresh connection to the office database and
 * disposes it after the lookup.
 */
using System;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using System.Data.SqlClient;
using DigPilot.DatabaseOperationsDigPilotCloud;
using System.Drawing;
using DigPilotLanguage.Properties;
using ClassDefinitions.CommonStructs;
using DigPilotStringMethods;

public sealed partial class UserSearchForm : DorneLiaStandardForm
{
    #region non public fields

    private System.ComponentModel.IContainer components;
    private ButtonDP _ButtonBack;
    private ButtonDP _ButtonOk;
    private PanelDP panelForInput;
    private LabelDP labelID;
    private TextBoxDP textBoxID;
    /// <summary>
    /// Stays null until the user confirms a match with Yes, so it should be read only after the
    /// dialog returns OK.
    /// </summary>
    private UserClass _UserIdentified;

    #endregion

    #region public properties

    #endregion

    #region public constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="userClass"></param>
    /// <param name="mainMenu"></param>
    /// <param name="location"></param>
    public UserSearchForm(UserClass userClass, DorneLiaStandardForm mainMenu, FormSizeAndLocationInformation location) :
        base(userClass, mainMenu, location)
    {
        // The input panel fills the area above the button row.
        panelForInput = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        _ButtonBack = Buttons.GetBackButton(this);
        _ButtonBack.Click += new EventHandler(ButtonBack_Click);
        _ButtonOk = Buttons.GetSearchButton(this);
        _ButtonOk.Click += new EventHandler(ButtonOk_Click);

        // Creates the ID label and text box inside the panel.
        LocationAndSizeMethods.SetInputControls(out labelID, out textBoxID, panelForInput, 1);
        labelID.Text = WordsDP.User + ConstantStrings.SpacedColon + WordsDP.ID;
    }

    #endregion

    #region protected methods

    /// <summary>
    /// Clean up any ressources uses.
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

    #endregion

    #region non public methods

    #region ComponentsDP detaljer

    /// <summary>
    /// Main detail configuration procedure
    /// </summary>
    private void InitializeForm()
    {
        // Sets the form's base look: font-based scaling, a fixed 781 by 581 client area with a
        // non-resizable border, and no icon.
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // LogonForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "IdentifyUserFromIDForm";
        this.ShowIcon = false;
        this.Text = "IdentifyUserFromIDForm";
        this.ResumeLayout(false);
    }

    #endregion

    #endregion

    #region event/delegate methods

    /// <summary>
    /// Returns the identified user
    /// </summary>
    /// <returns></returns>
    public UserClass GetSelectedUser()
    {
        return _UserIdentified;
    }

    /// <summary>
    /// Look up the user from the entered ID
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonOk_Click(object sender, EventArgs e)
    {
        UserClass UserClassTmp = new UserClass();
        bool operationResult = false;
        long ID = 0;
        // Text that is not a whole number, such as "12a", skips the database; operationResult
        // stays false, so nothing happens and the dialog stays open without a message.
        if (long.TryParse(textBoxID.Text, out ID))
        {
            using (SqlConnection DatabaseConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                DatabaseConnection.Open();
                // operationResult tells whether a user was found; without a match the dialog stays
                // open.
                UserClassTmp = UserOperations.TryToFindUserFromID(ID, out operationResult, DatabaseConnection);
            }
        }
        if (operationResult)
        {
            // The found user is shown for confirmation; Yes stores the user and closes with OK, No
            // closes with Cancel and stores nothing.
            MessageBoxDP messageBoxDP = new MessageBoxDP(UserClassTmp, WordsDP.IsThisTheRightUser, MessageBoxDP.MessageBoxDPButtons.YesNo);
            DialogResult YesOrNo = messageBoxDP.ShowDialog();
            if (YesOrNo == DialogResult.Yes)
            {
                _UserIdentified = UserClassTmp;
                this.DialogResult = DialogResult.OK;
            }
            else
                this.DialogResult = DialogResult.Cancel;
        }
    }
 
    /// <summary>
    /// Go back
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonBack_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Cross pressed when form open
    /// </summary>
    /// <param name="e"></param>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross takes the same Cancel path as Back.
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// To go when back button pressewd or cross pressed
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        this.DialogResult = DialogResult.Cancel;
    }

    #endregion
}
