/*
 * Shows the menu for one company: a title with the company's name, big buttons for its users,
 * backups and inventory, and a back button. The users and backups handlers each build the next
 * form with the same user, the main menu form and this window's position and size, show it, and
 * then close this form. The company passed in is kept in _Company and handed unchanged to those
 * two forms. Both the back button and the window's close cross lead to the cloud menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;

using ClassDefinitions;

using ObsaLin;
using ObsaLin.Controls.Forms;

using ObsaLin.Controls;

using DigPilot.LocalDatabaseOperations;



using DigPilotLanguage.Properties;

using DigPilot.DatabaseOperationsDigPilotCloud;


using DigPilotStringMethods;

using DigPilotIOMethods.ProgressbarHelper;

using DigPilotIOMethods;
using OperatingSystemMethodsDP;

public sealed class CompanyMenuForm : DorneLiaStandardForm
    {
    private ObsaLin.Controls.ButtonDP _ButtonUsers;
    private ObsaLin.Controls.ButtonDP _ButtonBackup;
    private ObsaLin.Controls.ButtonDP _ButtonBack;
    private ObsaLin.Controls.ButtonDP _ButtonInventory;

    /// <summary>
    /// Company chosen on the previous screen; the users and backups forms receive this same object.
    /// </summary>
    private CompanyClass _Company;

    private System.ComponentModel.IContainer components;


    /// <summary>
    /// company must not be null, because its Name is read for the title in the first statement.
    /// </summary>
    public CompanyMenuForm(UserClass userClass, ObsaLin.Controls.Forms.DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSaLInformation, CompanyClass company)
        : base(userClass, mainMenuForm, formSaLInformation)
        {
        this.Text = WordsDP.Company + StringDP.EndSentenceWithColonForScreen + company.Name;
        _ButtonUsers = ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, JalvaVel.ZalriViaPictures.Users(), WordsDP.Users, this);
        _ButtonUsers.Click += new EventHandler(_ButtonUsers_Click);

        _Company = company;
        
        // The button positions chain from the users button: backups sits to its right and
        // inventory below it, so moving the first button moves the others with it.
        _ButtonBackup = ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(_ButtonUsers), JalvaVel.ZalriViaPictures.Backups(), WordsDP.Backups, this);
        _ButtonBackup.Click += new EventHandler(_ButtonBackup_Click);

        _ButtonInventory = ObsaLin.Controls.Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationBelowControl(_ButtonUsers), JalvaVel.ZalriViaPictures.Inventory(), WordsDP.Inventory, this);

		_ButtonBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        _ButtonBack.Click += new EventHandler(_ButtonBack_Click);
        }






    #region Dispose
    protected override void Dispose(bool disposing)
        {
        if (disposing)
            {
            if (components != null)
                {
                components.Dispose();
                }
            }
        base.Dispose(disposing);
        }

    #endregion

    #region Windows Form Designer

    private void InitializeComponent()
        {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyMenuForm));
        this.SuspendLayout();

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDP.CompanyForm;
        this.ShowIcon = false;
        this.Text = StringDP.CompanyForm;
        this.ResumeLayout(false);
        }
    #endregion





    #region Events

    private void _ButtonBackup_Click(object sender, EventArgs e)
        {
        // GetPositionAndSize hands over this window's place, so the backups form opens where this
        // menu was.
        CompanyBackupsForm companyBackupForm = new CompanyBackupsForm(UserClass, MainMenuForm, GetPositionAndSize(), _Company);
        companyBackupForm.Visible = true;
        companyBackupForm.Activate();
        this.Close();
        }

    private void _ButtonBack_Click(object sender, EventArgs e)
        {
        ToGoWhenBackButtonPressed();
        this.Close();
        }

    /// <summary>
    /// Only opens the cloud menu. Closing this form is left to the caller, as the back button does
    /// right after this call.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
        {
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
        }

    private void _ButtonUsers_Click(object sender, EventArgs e)
        {
        // Same hand-over as backups: same user, same main menu, same position, and the company
        // this menu was built for.
        CompanyUsersForm companyUsersForm = new CompanyUsersForm(UserClass, MainMenuForm, GetPositionAndSize(), _Company);
        companyUsersForm.Activate();
        companyUsersForm.Visible = true;
        this.Close();
        }
    #endregion













    #region Form Events
    /// <summary>
    /// Closing by the cross runs the same navigation as the back button, so the user still ends up
    /// on the cloud menu.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
        {
        ToGoWhenBackButtonPressed();
        }

    #endregion
    }
