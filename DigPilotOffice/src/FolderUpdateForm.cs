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

/// <summary>
/// Zips a chosen folder into one of two update package names and registers the package with the
/// version of the main executable found in that folder.
/// </summary>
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
    public FolderUpdateForm(UserClass UserClass, DorneLiaStandardForm FormToGoWhenBackButtonPressed, FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, FormToGoWhenBackButtonPressed, FormSizeAndLocationInformation)
    {
        Text = WordsDP.RefreshOrCreateUpdate;

        _buttonDPAdd = Buttons.GetAddButton(this);
        _buttonDPAdd.Click += new System.EventHandler(this._buttonDPAdd_Click);

        _buttonDPBack = Buttons.GetBackButton(this);
        _buttonDPBack.Click += new System.EventHandler(this._buttonDPBack_Click);

        _comboBoxDPWhichUpdateFileName = new ComboBoxDP(this);
        _comboBoxDPWhichUpdateFileName.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
        _comboBoxDPWhichUpdateFileName.Location = new System.Drawing.Point(100, 100);

        // Item order matters: the Add handler reads index 0 as the database package and index 1 as
        // the office package.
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
        string _folderBrowserDialog_SelectedPath;
        string[] FilesInDirectory;
        int Log4Net__FilenameIndex;

        // Stays true unless index 1 is selected, and is passed to InsertOfficeUpdate as the
        // package kind.
        bool Log4Net__DatabaseUpdate = true;

        if (_comboBoxDPWhichUpdateFileName.SelectedIndex == 0)
        {
            ChosenFileName = WordsDP.DatabaseUpdateFileName;
        }
        else if (_comboBoxDPWhichUpdateFileName.SelectedIndex == 1)
        {
            Log4Net__DatabaseUpdate = false;
            ChosenFileName = WordsDP.OfficeUpdateFileName;
        }

        // Only OK or Yes proceed; any other dialog result does nothing.
        switch (_folderBrowserDialog.ShowDialog())
        {
            case DialogResult.Yes:
            case DialogResult.OK:

                try
                {
                    _folderBrowserDialog_SelectedPath = _folderBrowserDialog.SelectedPath;

                    // An existing package with this name is deleted before zipping, so the folder
                    // holds only the freshly built one.
                    if (File.Exists(_folderBrowserDialog_SelectedPath + "\\" + ChosenFileName))
                    {
                        File.Delete(_folderBrowserDialog_SelectedPath + "\\" + ChosenFileName);
                    }

                    ForStartupAndDigPilotProgramUpdate.ZipMethods.ZipFilesInDirectoryToFileName(_folderBrowserDialog_SelectedPath, ChosenFileName);

                    // The listing is taken after zipping, so the new package file is among the
                    // files scanned below.
                    FilesInDirectory = DigPilotIOMethods.FileMethods.GetFilesInDirectoryAndSubDirectories(_folderBrowserDialog_SelectedPath);

                    FileStructArray = new DigPilotIOMethods.FileStruct[FilesInDirectory.Length];
                    System.Version Log4Net__MainFileVersionNumber = new System.Version();
                    bool Log4Net__MainFileNumberFilled = false;
                    // A negative index means the package was not found and fails the check below.
                    Log4Net__FilenameIndex = -3;

                    for (i = 0; i < FileStructArray.Length; i++)
                    {
                        FileStructArray[i].Name = Path.GetFileName(FilesInDirectory[i]);
                        FileStructArray[i].FullPath = FilesInDirectory[i];
                        // Path relative to the chosen folder; for example, C:\Upd\bin\a.dll with
                        // the selected path C:\Upd gives \bin\a.dll.
                        FileStructArray[i].LocalPathWithFileName = FilesInDirectory[i].Replace(_folderBrowserDialog_SelectedPath, string.Empty);
                        FileStructArray[i].VersionNumber = DigPilotStringMethods.StringDP.GetFileVersion(FilesInDirectory[i]);

                        // Name comparisons ignore case by lowering both sides; if several files
                        // match, the last one found wins.
                        if (FileStructArray[i].Name.ToLower() == "datapowerandgps.exe")
                        {
                            FileStructArray[i].MainFile = true;
                            Log4Net__MainFileVersionNumber = FileStructArray[i].VersionNumber;
                            Log4Net__MainFileNumberFilled = true;
                        }
                        else if (FileStructArray[i].Name.ToLower() == ChosenFileName.ToLower())
                        {
                            FileStructArray[i].MainFile = false;
                            Log4Net__FilenameIndex = i;
                        }
                    }

                    // Registration needs both the package and the main executable; otherwise the
                    // user sees the not-uploaded message and nothing is inserted.
                    if (Log4Net__FilenameIndex >= 0 && Log4Net__MainFileNumberFilled != false)
                    {
                        SoftwareUpdateOperationsDigPilotMachines.InsertOfficeUpdate(Log4Net__MainFileVersionNumber, FileStructArray[Log4Net__FilenameIndex].FullPath, Log4Net__DatabaseUpdate);
                    }
                    else
                    {
                        MessageBoxDP MessageBoxDP_ = new MessageBoxDP(ChosenFileName + "\n" + WordsDP.UpdateCouldNotBeUploaded, ObsaLin.Controls.MessageBoxDP.MessageBoxDPButtons.OK);
                        MessageBoxDP_.ShowDialog();
                    }
                }
                catch (SqlException Log4Net__SqlException)
                {
                    DatabaseExceptionHandling.HandleSqlException(Log4Net__SqlException);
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
        SoftwareUpdateMenuForm MainMenuForm1 = new SoftwareUpdateMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        MainMenuForm1.Visible = true;
        MainMenuForm1.Activate();
    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    #endregion
}
