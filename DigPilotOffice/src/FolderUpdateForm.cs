/*
 * Builds a software update package from a chosen folder and registers it in the database. The user
 * picks a database or an office update in the combo box, whose order (0 for database, 1 for
 * office) the Add handler relies on, and then picks a folder. The handler zips that folder into a
 * file with the chosen name and lists every file below the folder. It then looks for both the main
 * executable and the new archive by name. The update is inserted with the main executable's
 * version only when both are found.
 */
using System.Windows.Forms;
using ObsaLin.Controls;
using ObsaLin;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using System.IO;
using System.Data.SqlClient;

public sealed class FolderUpdateForm : DorneLiaStandardForm
{
    #region Fields
    private System.ComponentModel.IContainer components;

    private ButtonDP _buttonDPAdd;
    private ButtonDP _buttonDPBack;

    private ComboBoxDP _comboBoxDPWhichUpdateFileName;

    private FolderBrowserDialog _folderBrowserDialog = new FolderBrowserDialog();

    #endregion
    #region Constructors & Destructors
    public FolderUpdateForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        Text = WordsDP.RefreshOrCreateUpdate;

        _buttonDPAdd = Buttons.GetAddButton(this);
        _buttonDPAdd.Click += new System.EventHandler(this._buttonDPAdd_Click);

        _buttonDPBack = Buttons.GetBackButton(this);
        _buttonDPBack.Click += new System.EventHandler(this._buttonDPBack_Click);

        _comboBoxDPWhichUpdateFileName = new ComboBoxDP(this);
        _comboBoxDPWhichUpdateFileName.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        _comboBoxDPWhichUpdateFileName.Location = new System.Drawing.Point(100, 100);

        // Entry order matters: in the Add handler, index 0 maps to a database update and index 1
        // to an office update.
        _comboBoxDPWhichUpdateFileName.Items.Add(WordsDP.DatabaseUpdateFileName);
        _comboBoxDPWhichUpdateFileName.Items.Add(WordsDP.OfficeUpdateFileName);

    }

    #endregion
    #region Methods
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }
    #endregion
    #region Visual Studio Generated

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderUpdateForm));

        this.SuspendLayout();

        //
        // ManageUpdateForm			
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Name = "ManageUpdateForm";
        this.ShowIcon = false;
        this.Text = "ManageUpdateForm";

        this.ResumeLayout(false);

    }

    #endregion
    #region EventHandler

    private void _buttonDPAdd_Click(object sender, System.EventArgs e)
    {
        int i;
        DigPilotIOMethods.FileStruct[] FileStructArray;
        string ChosenFileName = string.Empty;
        string SelectedPath;
        string[] FilesInDirectory;
        int FilenameIndex;

        // Stays true unless the office entry is chosen; any other index, such as -1 when no entry
        // is chosen, leaves both locals at their start values.
        bool DatabaseUpdate = true;

        if (_comboBoxDPWhichUpdateFileName.SelectedIndex == 0)
        {
            ChosenFileName = WordsDP.DatabaseUpdateFileName;
        }
        else if (_comboBoxDPWhichUpdateFileName.SelectedIndex == 1)
        {
            DatabaseUpdate = false;
            ChosenFileName = WordsDP.OfficeUpdateFileName;
        }

        // Yes and OK go on; no other result has a case, so for any other result the handler ends
        // here.
        switch (_folderBrowserDialog.ShowDialog())
        {
            case DialogResult.Yes:
            case DialogResult.OK:

                try
                {
                    SelectedPath = _folderBrowserDialog.SelectedPath;

                    // An older file of the same name is deleted first, so the zip below starts
                    // without it.
                    if (File.Exists(SelectedPath + "\\" + ChosenFileName))
                    {
                        File.Delete(SelectedPath + "\\" + ChosenFileName);
                    }

                    // The archive has to end up inside the chosen folder tree, because the search
                    // below finds it there by name.
                    ForStartupAndDigPilotProgramUpdate.ZipMethods.ZipFilesInDirectoryToFileName(SelectedPath, ChosenFileName);

                    // The listing covers subfolders too and is taken after zipping, so it can
                    // contain the new archive.
                    FilesInDirectory = DigPilotIOMethods.FileMethods.GetFilesInDirectoryAndSubDirectories(SelectedPath);

                    FileStructArray = new DigPilotIOMethods.FileStruct[FilesInDirectory.Length];
                    System.Version MainFileVersionNumber = new System.Version();
                    bool MainFileNumberFilled = false;
                    // A negative value means the archive was not found; a match sets it to that
                    // file's index.
                    FilenameIndex = -3;

                    for (i = 0; i < FileStructArray.Length; i++)
                    {
                        FileStructArray[i].Name = Path.GetFileName(FilesInDirectory[i]);
                        FileStructArray[i].FullPath = FilesInDirectory[i];
                        // Path relative to the chosen folder: with folder C:\Upd, C:\Upd\sub\a.dll
                        // becomes \sub\a.dll. Replace removes every occurrence of the folder text,
                        // not just the leading one.
                        FileStructArray[i].LocalPathWithFileName = FilesInDirectory[i].Replace(SelectedPath, string.Empty);
                        FileStructArray[i].VersionNumber = DigPilotStringMethods.StringDP.GetFileVersion(FilesInDirectory[i]);

                        // Names are compared in lower case. If several files match, for example in
                        // different subfolders, the last one listed wins, both for the main
                        // executable and for the archive.
                        if (FileStructArray[i].Name.ToLower() == "datapowerandgps.exe")
                        {
                            FileStructArray[i].MainFile = true;
                            MainFileVersionNumber = FileStructArray[i].VersionNumber;
                            MainFileNumberFilled = true;
                        }
                        else if (FileStructArray[i].Name.ToLower() == ChosenFileName.ToLower())
                        {
                            FileStructArray[i].MainFile = false;
                            FilenameIndex = i;
                        }
                    }

                    // Both the archive and the main executable must be found; otherwise the user
                    // is told the update could not be uploaded and nothing is inserted.
                    if (FilenameIndex >= 0 && MainFileNumberFilled != false)
                    {
                        // The version recorded is the main executable's, not the archive's;
                        // DatabaseUpdate tells which kind of update is stored.
                        SoftwareUpdateOperationsDigPilotMachines.InsertOfficeUpdate(MainFileVersionNumber, FileStructArray[FilenameIndex].FullPath, DatabaseUpdate);
                    }
                    else
                    {
                        MessageBoxDP messageBox = new MessageBoxDP(ChosenFileName + "\n" + WordsDP.UpdateCouldNotBeUploaded, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
                        messageBox.ShowDialog();
                    }
                }
                catch (SqlException sqlException)
                {
                    DatabaseExceptionHandling.HandleSqlException(sqlException);
                }

                break;
        }
    }

    private void _buttonDPBack_Click(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();

    }
    /// <summary>
    /// Back and the window cross open a new software update menu rather than showing the existing one
    /// again.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareUpdateMenuForm softwareUpdateMenuForm = new SoftwareUpdateMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        softwareUpdateMenuForm.Visible = true;
        softwareUpdateMenuForm.Activate();
    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    #endregion
}
