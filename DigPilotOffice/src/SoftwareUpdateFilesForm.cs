/*
 * Manages the stored software update files through SoftwareUpdateOperationsDigPilotMachines. The
 * list shows the stored files; Delete removes the selected ones after a single confirmation, and
 * Add uploads every file under a chosen folder. Add builds a FileStruct for each file with its
 * name, full path, relative path and version, and marks the file whose lowercased name equals a
 * StringDecoder string as the main file. It stamps every entry with that file's version, then asks
 * which files already exist, prompts for each existing file before updating it, and inserts the
 * rest. Every change ends with the list being cleared and reloaded.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using ObsaLin.Controls;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using ObsaLin;
using ObsaLin.Controls.Forms;
using DigPilotIOMethods;
using System.Data.SqlClient;
using System.IO;

public sealed class SoftwareUpdateFilesForm : DorneLiaStandardForm
{
    ListViewDP SoftwareUpdates;
    ButtonDP buttonDPBack;
    ButtonDP buttonDPAdd;
    ButtonDP buttonDPDelete;



    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public SoftwareUpdateFilesForm(UserClass UserClass,
        DorneLiaStandardForm parentForm,
        FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(UserClass, parentForm, formSizeAndLocationInformation)
    {
        this.Text = StringDecoder.GetString(65833802);
        SoftwareUpdates = new ListViewDP(this, true);
        SetListViewSoftwareUpdate();


        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(buttonDPAddClick);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBackClick);

        buttonDPDelete = Buttons.GetDeleteButton(this);
        buttonDPDelete.Click += new EventHandler(DeleteClick);

    }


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


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoftwareUpdateFilesForm));
        this.SuspendLayout();
        // 
        // ZalriViaOfficeUpdateSoftwareForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ZalriViaOfficeUpdateSoftwareForm";
        this.ShowIcon = false;
        this.Text = "ZalriViaOfficeUpdateSoftwareForm";
        this.ResumeLayout(false);

    }
    #endregion
    private void DeleteClick(object sender, EventArgs e)
    {
        // Nothing happens without a selection; with one, a single prompt covers all selected
        // files.
        if (SoftwareUpdates.SelectedIndices.Count > 0)
        {
            MessageBoxDP messageBox = new MessageBoxDP(WordsDP.AreYouSureYouWantToDelete + "?", MessageBoxDP.MessageBoxDPButtons.YesNo);
            if (messageBox.ShowDialog() == DialogResult.Yes)
            {
                try
                {
                    FileStruct[] selectedFileStructs = SoftwareUpdates.GetSelectedFiles();
                    foreach (FileStruct selectedFileStruct in selectedFileStructs)
                    {
                        // Files are deleted one by one; an SqlException stops the remaining
                        // deletions and skips the reload.
                        SoftwareUpdateOperationsDigPilotMachines.DeleteFileFromSoftwareUpdateMachineControl(selectedFileStruct);
                    }
                    SoftwareUpdates.Items.Clear();
                    SetListViewSoftwareUpdate();
                }
                catch (SqlException exc)
                {
                    DatabaseExceptionHandling.HandleSqlException(exc);
                }
            }
        }

    }

    void SetListViewSoftwareUpdate()
    {
        try
        {
            // Starts as an empty array passed by ref, so AddItems receives an array even if the
            // call leaves it unchanged.
            FileStruct[] InfoOnSoftwareUpdatesFilesStructs = new FileStruct[0];
            SoftwareUpdateOperationsDigPilotMachines.GetAllSoftwareUpdateZalriViaMachineControlFiles(ref InfoOnSoftwareUpdatesFilesStructs);


            SoftwareUpdates.AddItems(InfoOnSoftwareUpdatesFilesStructs);
        }
        catch (SqlException exc)
        {
            DatabaseExceptionHandling.HandleSqlException(exc);
        }
    }



    /// <summary>
    /// A single dialog instance is kept for the form's life, so a later Add starts from the
    /// previously chosen folder.
    /// </summary>
    FolderBrowserDialog fbd = new FolderBrowserDialog();

    private void buttonDPAddClick(object sender, EventArgs e)
    {

        switch (fbd.ShowDialog())
        {
            // OK and Yes both proceed; any other result does nothing.
            case DialogResult.OK:
            case DialogResult.Yes:

                try
                {


                    string[] FilesToBeStored;
                    FileStruct[] Files;




                    string DirectoryWithFiles = fbd.SelectedPath;

                    // Includes files in subfolders, so Files gets one entry per file found at any
                    // depth.
                    FilesToBeStored = FileMethods.GetFilesInDirectoryAndSubDirectories(DirectoryWithFiles);



                    Files = new FileStruct[FilesToBeStored.Length];

                    // Keeps the default Version when no file is recognized as the main file; if
                    // several files match, the last one wins.
                    System.Version VersionNumberMainFile = new System.Version();
                    for (int i = 0; i < Files.Length; i++)
                    {
                        Files[i].Name = System.IO.Path.GetFileName(FilesToBeStored[i]);
                        Files[i].FullPath = FilesToBeStored[i];
                        // Gives the path relative to the chosen folder: with folder C:\Upd and
                        // file C:\Upd\bin\a.dll, this yields \bin\a.dll.
                        Files[i].LocalPathWithFileName = FilesToBeStored[i].Replace(DirectoryWithFiles, string.Empty);

                        Files[i].VersionNumber = StringDP.GetFileVersion(FilesToBeStored[i]);
                        if (Files[i].Name.ToLower() == StringDecoder.GetString(65833153))
                        {
                            Files[i].MainFile = true;
                            VersionNumberMainFile = Files[i].VersionNumber;
                        }
                        else
                        {
                            Files[i].MainFile = false;
                        }
                    }
                    // A second pass is needed because the main file's version is known only after
                    // every file has been examined.
                    for (int i = 0; i < Files.Length; i++)
                    {
                        Files[i].VersionNumberMainFile = VersionNumberMainFile;
                    }

                    bool DoesExist;
                    // Parallel to Files: doesFilesExist[i] tells whether Files[i] is already
                    // stored.
                    bool[] doesFilesExist = new bool[FilesToBeStored.Length];

                    SoftwareUpdateOperationsDigPilotMachines.DoesFilesExistZalriViaMachineControl(
                        Files,
                        ref doesFilesExist);

                    for (int i = 0; i < Files.Length; i++)
                    {
                        if (doesFilesExist[i])
                        {


                            MessageBoxDP mb = new MessageBoxDP(
                                StringDecoder.GetString(65832960) + Files[i].Name + "?",
                                MessageBoxDP.MessageBoxDPButtons.YesNoCancel);
                            // Reset for every existing file. Only Yes sets it to true, so No and
                            // Cancel both pass false to the update call, and the loop continues
                            // either way.
                            DoesExist = false;
                            if (mb.ShowDialog() == DialogResult.Yes)
                            {
                                DoesExist = true;
                            }




                            SoftwareUpdateOperationsDigPilotMachines.UpdateSoftwareUpdateZalriViaMachineControlFiles(
                                Files[i],
                                DoesExist);
                        }
                        else
                        {
                            // Files not yet stored are inserted without a prompt.
                            SoftwareUpdateOperationsDigPilotMachines.InsertSoftwareUpdateMachineControlFiles(Files[i]);
                        }
                    }










                    // The list is reloaded only after the whole folder has been handled. An
                    // SqlException skips the reload and leaves the remaining files unprocessed.
                    SoftwareUpdates.Items.Clear();
                    SetListViewSoftwareUpdate();
                }
                catch (SqlException exc)
                {
                    DatabaseExceptionHandling.HandleSqlException(exc);
                }


                break;
            default:




                break;
        }
    }


    private void ButtonDPBackClick(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Opens the software update menu. The Back handler closes this form itself, while the cross path relies
    /// on the form already closing.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareUpdateMenuForm FormSoftwareUpdateMenu = new SoftwareUpdateMenuForm(
                        UserClass,
                        MainMenuForm,
                        GetPositionAndSize());
        FormSoftwareUpdateMenu.Visible = true;
        FormSoftwareUpdateMenu.Activate();
    }



    public override void OnCrossPressed(FormClosingEventArgs f)
    {
        ToGoWhenBackButtonPressed();
    }
}
