/*
 * Shows the current company's documentation code lists and opens CodeListEntryForm to view one or
 * add a new one. LoadCodeLists fills the rows from DocumentationOperations, using the logged-in
 * user's CompanyID. The entry form receives this form as an argument, and this form stays open.
 * CallableFromOtherForms clears and reloads the rows so the list can be refreshed from outside.
 * Back and the window cross open CloudMenuForm instead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using ObsaLin.Controls;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin;
using ObsaLin.Controls.Forms;

public sealed class DocumentationSetupsForm : DorneLiaStandardForm
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    ListViewDP listViewDPCodelist;
    ButtonDP ButtonDPBack;
    ButtonDP ButtonDPAdd;
    ButtonDP ButtonDPDetails;
    /// <summary>
    /// Holds the last array read by LoadCodeLists and is overwritten on every reload.
    /// </summary>
    CodeListClass[] CodeListClasses;
    public DocumentationSetupsForm(UserClass UserClass,
        DorneLiaStandardForm parentForm,
        FormSizeAndLocationInformation formSizeAndLocationInformation
        )
        : base(UserClass, parentForm, formSizeAndLocationInformation)
    {
        this.Text = WordsDP.FormNames_DocumentationetupsForm;
        listViewDPCodelist = new ListViewDP(this, false);



        ButtonDPBack = Buttons.GetBackButton(this);
        ButtonDPBack.Click += new EventHandler(ButtonDPBackClick);

        ButtonDPAdd = Buttons.GetAddButton(this);
        ButtonDPAdd.Click += new EventHandler(ButtonDPAddClick);
        ButtonDPDetails = Buttons.GetDetailsButton(this);
        ButtonDPDetails.Click += new EventHandler(ButtonDPDetailsClick);
        // Called after the buttons exist. A load failure goes to DatabaseExceptionHandling and
        // leaves the list empty.
        LoadCodeLists();

        listViewDPCodelist.DoubleClick += new EventHandler(ListViewDocumentation_DoubleClick);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentationSetupsForm));
        this.SuspendLayout();
        // 
        // ZalriViaOfficeSetupForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ZalriViaOfficeSetupForm";
        this.ShowIcon = false;
        this.Text = "Piping documentation";
        this.ResumeLayout(false);

    }
    #endregion

    private void ListViewDocumentation_DoubleClick(object sender, EventArgs e)
    {
        // Behaves exactly like Details, including the nothing-selected notice.
        ButtonDPDetailsClick(sender, e);
    }

    void ButtonDPDetailsClick(object sender, EventArgs e)
    {
        // Exactly one row is required; none or several rows show the NothingSelected notice.
        if (listViewDPCodelist.SelectedIndices.Count == 1)
        {
            // This form is not closed after opening the entry form, so it remains available for
            // CallableFromOtherForms.
            CodeListEntryForm FormCodeList = new CodeListEntryForm(
                UserClass,
                MainMenuForm,
                GetPositionAndSize(),
                this,
                (CodeListClass)listViewDPCodelist.SelectedItems[0].Tag,
                UserClass.CompanyID,
                false);


            FormCodeList.Visible = true;
            FormCodeList.Activate();
        }
        else
        {
            MessageBoxDP messageBox = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            messageBox.ShowDialog();
        }
    }

    private void LoadCodeLists()
    {
        try
        {
            // No connection is passed here; GetAllCodeLists takes only the company ID.
            CodeListClasses = DocumentationOperations.GetAllCodeLists(UserClass.CompanyID);
            listViewDPCodelist.AddItems(CodeListClasses);
        }
        catch (SqlException exc)
        {
            DatabaseExceptionHandling.HandleSqlException(exc);
        }
    }

    /// <summary>
    /// Public refresh hook: the rows are removed before LoadCodeLists adds the current code lists
    /// again.
    /// </summary>
    public override void CallableFromOtherForms()
    {
        listViewDPCodelist.Items.Clear();
        LoadCodeLists();
    }
    private void ButtonDPBackClick(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm FormCloudMenu = new CloudMenuForm(
                UserClass,
                MainMenuForm,
                GetPositionAndSize());
        FormCloudMenu.Visible = true;
        FormCloudMenu.Activate();


    }
    private void ButtonDPAddClick(object sender, System.EventArgs e)
    {
        // Matches Details except for two things: a fresh CodeListClass carrying IdWhenNotSet, and
        // true as the last argument instead of false. No selection is needed.
        CodeListEntryForm FormCodeList = new CodeListEntryForm(
               UserClass,
               MainMenuForm,
               GetPositionAndSize(),
               this,
               new CodeListClass(CodeListClass.IdWhenNotSet),
               UserClass.CompanyID,
               true);


        FormCodeList.Visible = true;
        FormCodeList.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs f)
    {
        // Only opens the cloud menu, since the window is already closing.
        ToGoWhenBackButtonPressed();
    }
}
