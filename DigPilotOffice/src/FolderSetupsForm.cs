/*
 * Lists the user's company folder structures and leads to FolderStructureForm, either to show the
 * selected one or to add a new top-level one. Each of those paths opens the next form at this
 * form's position and size and then closes this one. The constructor creates the list and buttons,
 * loads the structures, and only then wires double-click to the details action. Back and the
 * window cross return to PreferencesMenuForm.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using ClassDefinitions;

public sealed class FolderSetupsForm : DorneLiaStandardForm
{
    #region Constructor and Dispose
    private FolderStructureClass[] folderStructureClass;

    public FolderSetupsForm(ClassDefinitions.UserClass userClass,
        DorneLiaStandardForm mainMenuForm,
        FormSizeAndLocationInformation size) : base(userClass, mainMenuForm, size)
    {
        this.Text = WordsDP.FormNames_FolderSetupsForm;
        this.listViewDP = new ListViewDP(this, false);
        this.buttonDPBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.buttonDPBack.Click += ButtonDPBack_Click;
        this.buttonDPAdd = ObsaLin.Controls.Buttons.GetAddButton(this);
        this.buttonDPAdd.Click += ButtonDPAdd_Click;
        this.buttonDPShowDetails = ObsaLin.Controls.Buttons.GetDetailsButton(this);
        this.buttonDPShowDetails.Click += ButtonDPShowDetails_Click;
        // Runs after listViewDP exists, since loading adds items to it.
        LoadFolderStructures();
        this.listViewDP.DoubleClick += listViewDP_DoubleClick;
    }

    private void listViewDP_DoubleClick(object sender, EventArgs e)
    {
        // Double-click reuses the details handler, so the same single-selection rule applies.
        this.ButtonDPShowDetails_Click(this, new EventArgs());
    }

    private void ButtonDPShowDetails_Click(object sender, EventArgs e)
    {
        // Exactly one selection is needed; zero or several fall through to the NothingSelected
        // message. The selected item's Tag is cast to FolderStructureClass, and any other type
        // throws InvalidCastException.
        if (this.listViewDP.SelectedIndices.Count == 1)
        {
            FolderStructureForm formAddFolderStructure =
                new FolderStructureForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(),
                (FolderStructureClass)this.listViewDP.Items[this.listViewDP.SelectedIndices[0]].Tag,
                false, FolderStructureClass.TopLevelID, this.UserClass.CompanyID);
            formAddFolderStructure.Visible = true;
            formAddFolderStructure.Activate();
            this.Close();
            // Returns so the error message is not shown after navigating away.
            return;
        }
        ObsaLin.Controls.MessageBoxDP messageBoxDPError = new ObsaLin.Controls.MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
        messageBoxDPError.ShowDialog();
    }

    private void LoadFolderStructures()
    {
        try
        {
            // The array is kept in a field as well as shown. On a SqlException the handler is
            // called and the list stays empty.
            this.folderStructureClass = SiteOperations.GetAllFolderStructures(this.UserClass.CompanyID);
            this.listViewDP.AddItems(this.folderStructureClass);
        }
        catch (SqlException sqlException)
        {
            DatabaseExceptionHandling.HandleSqlException(sqlException);
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Only opens the menu; ButtonDPBack_Click closes this form afterwards.
        PreferencesMenuForm preferencesMenuForm =
            new PreferencesMenuForm(this.UserClass, this.MainMenuForm, GetPositionAndSize());
        preferencesMenuForm.Visible = true;
        preferencesMenuForm.Activate();
    }

    private void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        // Starts from a new FolderStructureClass built with TopLevelID, and passes true where the
        // details path passes false with an existing record.
        FolderStructureForm formAddFolderStructure =
            new FolderStructureForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize(),
            new FolderStructureClass(FolderStructureClass.TopLevelID),
            true, FolderStructureClass.TopLevelID, this.UserClass.CompanyID);
        formAddFolderStructure.Visible = true;
        formAddFolderStructure.Activate();
        this.Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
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
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPShowDetails;

    #endregion
    #region Designer
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderSetupsForm));
        this.SuspendLayout();
        // 
        // FolderSetupsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "FormViewFolderStructure";
        this.ShowIcon = false;
        this.Text = "FormViewFolderStructure";
        this.ResumeLayout(false);

    }
    #endregion
}
