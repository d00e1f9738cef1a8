/*
 * Shows database and server information in a read-only list. The constructor opens a SQL
 * connection from the office connection string and hands it to
 * AdministratorOperations.GetDataBaseAndServerInfo, then adds the results to the list view. Both
 * the back button and the window cross open SoftwareMenuForm at this form's position and size.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

public sealed class DatabaseInfoForm : DorneLiaStandardForm
{
    #region Constructor and Dispose

    public DatabaseInfoForm(ClassDefinitions.UserClass userClass,
        DorneLiaStandardForm mainMenuForm,
        FormSizeAndLocationInformation size) : base(userClass, mainMenuForm, size)
    {
        this.Text = string.Empty;
        listViewDP = new ListViewDP(this, false);
        try
        {
            SqlConnection myConnection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase);
            try
            {
                myConnection.Open();
                this.listViewDP.AddItems(AdministratorOperations.GetDataBaseAndServerInfo(myConnection));
            }
            finally
            {
                // Disposal sits in finally so the connection is released even when the query
                // throws; the outer catch then handles both open and query failures, leaving the
                // list empty.
                myConnection.Dispose();
            }
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
        }
        // Created after the try/catch, so the back button exists even when the database call
        // failed.
        this.buttonDPBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.buttonDPBack.Click += ButtonDPBack_Click;
    }

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private ListViewDP listViewDP;
    private ButtonDP buttonDPBack;
    #endregion
    #region Designer
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseInfoForm));
        this.SuspendLayout();
        // 
        // DatabaseInfoForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "FormViewDataBaseAndServerConfiguration";
        this.ShowIcon = false;
        this.Text = "FormViewDataBaseAndServerConfiguration";
        this.ResumeLayout(false);

    }
    #endregion
    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// Only opens the menu form; ButtonDPBack_Click closes this form itself afterwards, while
    /// OnCrossPressed runs from a closing event and does not call Close.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm f = new SoftwareMenuForm(this.UserClass, this.MainMenuForm, GetPositionAndSize());
        f.Visible = true;
        f.Activate();
    }
}
