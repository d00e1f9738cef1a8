using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// This form is for adding a folder in the folder structure.
/// </summary>
public sealed class AddFolderForm : DorneLiaStandardForm
{
    IContainer components;
    ButtonDP buttonDPBack;
    ButtonDP buttonDPSave;
    bool _memory;
    FolderStructureClass _folderStructure;
    long _currentFolderID;
    ListViewDPCodeList _listViewDPCodeList;
    LabelDP labelDPName;
    TextBoxDP textBoxDPName;

    /// <summary>
    /// This is the constructor for the AddFolderForm form.
    /// This form is for adding a folder in the folder structure.
    /// </summary>
    /// <param name="user">Holds information of the current user.</param>
    /// <param name="formFromWhichThisFormWasCalled">The form from which this form was called.</param>
    /// <param name="formSizeAndLocationInformation">Location and size information for the form about to be called.</param>
    /// <param name="folderStructure">The folderstructure in which the folder shall be added.</param>
    /// <param name="listViewDpCodeList">If the list view shall be updated after the folder has been added for the user to see, this listview is passed on here.</param>
    /// <param name="currentFolderID">The ID of the folder the user is currently in.</param>
    /// <param name="memory">Indicates if this form handles a local folder structure in memory (true) or the company's overall folder structure.</param>
    public AddFolderForm(UserClass user, DorneLiaStandardForm formFromWhichThisFormWasCalled,
        FormSizeAndLocationInformation formSizeAndLocationInformation, FolderStructureClass folderStructure, ref ListViewDPCodeList listViewDpCodeList, long currentFolderID, bool memory)
        : base(user, formFromWhichThisFormWasCalled, formSizeAndLocationInformation)
    {
        KeyPreview = true;
        _memory = memory;
        _folderStructure = folderStructure;
        _currentFolderID = currentFolderID;
        Text = WordsDP.FormNames_AddFolderForm;
        _listViewDPCodeList = listViewDpCodeList;
        _folderStructure = folderStructure;
        LocationAndSizeMethods.SetInputControls(out labelDPName, out textBoxDPName, this, 1 );
        labelDPName.Text = WordsDP.Name;
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.NextButton);
        buttonDPBack.Click += buttonDPBack_Click;
        buttonDPSave.Click += buttonDPSave_Click;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFolderForm));
        SuspendLayout();
        //
        // AddFolderForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1325, 741);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Name = StringDecoder.GetString(65834885);
        ShowIcon = false;
        Text = StringDecoder.GetString(65833634);
        ResumeLayout(false);
    }

    void buttonDPSave_Click(object sender, EventArgs e)
    {
        if (ValidateChildren())
        {
            FolderStructureClass.FolderStructure folderStructureSingle = new FolderStructureClass.FolderStructure();
            folderStructureSingle.ParentID = _currentFolderID;
            folderStructureSingle.Name = textBoxDPName.Text;
            folderStructureSingle.ID = _folderStructure.GetNewFolderID();
            if (_folderStructure.DoesStructureAlreadyExist(folderStructureSingle))
            {
                var messageBoxDP = new MessageBoxDP(WordsDP.NameExists,
                    MessageBoxDP.MessageBoxDPButtons.OK);
                messageBoxDP.ShowDialog();
                DialogResult = DialogResult.Cancel;
                return;
            }
            _folderStructure.Folders.Add(folderStructureSingle);
            if (!_memory)
            {
                SiteOperations.StoreNewFolder(_folderStructure, folderStructureSingle);
            }
            _listViewDPCodeList.AddFolderItem(folderStructureSingle);
            DialogResult = DialogResult.OK;
        }
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// This method designates what should happen when the back button is pressed.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        DialogResult = DialogResult.Cancel;
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
