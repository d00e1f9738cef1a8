/*
 * Shows the contents of a backup, held as XML bytes, in one list and lets the user step down from
 * the machines and sensors to one machine's buckets or to one coordinate control, reusing this
 * form and list. _viewData holds the level shown; Details or a double-click changes it, clears the
 * list and calls ShowItemsListView, which refills the list for that level. Back and the window's
 * close button share ToGoWhenBackButtonPressed, which opens either a fresh instance at the backup
 * level or the list chosen by _backup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotIOMethods;
using DigPilotLanguage.Properties;

public sealed partial class ViewDataBackupForm : DorneLiaStandardForm
{
    /// <summary>
    /// What the form shows: the machines and sensors of a backup, one machine, or one machine's coordinate control.
    /// </summary>
    public enum BackupOpenMode { ShowBackup, ShowMachine, ShowMachineCoordinateControl }

    /// <summary>
    /// The list that the Back button of the backup view returns to.
    /// </summary>
    public enum BackupSource { OnlyBackup, Default, GenerateAndSendViaMail, Import }

    IContainer components;
    ListViewDP listViewDPBackupCode;
    ButtonDP buttonDPBack;
    ButtonDP buttonDPPrint;
    ButtonDP buttonDPDetails;

    /// <summary>
    /// Passed in by the caller; here it is only compared with string.Empty and handed on to
    /// BackupListForm or to a new instance of this form.
    /// </summary>
    string _filePathAndName;
    /// <summary>
    /// Stays empty until ShowBackup sets it from the selected row's first column, just before
    /// ShowItemsListView passes it to GetMachineAndBuckets.
    /// </summary>
    string _machineFilePathAndName = string.Empty;
    // This form either shows a list of machines and sensors available in the specific XML file or a list of buckets in a machine selected from the list of machines.
    // When showing a machine and a list of buckets in that machine, the second selection must be
    // buckets.

    byte[][] _xmlFiles;
    /// <summary>
    /// Chooses which form Back opens at the backup level and is handed unchanged to any new
    /// instance of this form.
    /// </summary>
    BackupSource _backup;
    CompanyClass _company;
    /// <summary>
    /// ShowItemsListView switches on this field, so it must be set before each refill.
    /// </summary>
    BackupOpenMode _viewData;
    /// <summary>
    /// Set from the selected row's Tag just before the mode becomes ShowMachineCoordinateControl.
    /// </summary>
    CoordinateControlClass _coordinateControl;

    public ViewDataBackupForm(UserClass user, DorneLiaStandardForm formFromWhichThisFormWasCalled,
        FormSizeAndLocationInformation formSizeAndLocationInformation, byte[][] xmlFiles, BackupOpenMode viewData,
        CompanyClass company, BackupSource backup, string filePathAndName)
        : base(user, formFromWhichThisFormWasCalled, formSizeAndLocationInformation)
    {
        _filePathAndName = filePathAndName;
        Text = WordsDP.FormNames_ViewDataBackupForm;
        _viewData = viewData;
        _backup = backup;
        _company = company;
        listViewDPBackupCode = new ListViewDP(this, false);
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += buttonDPBack_Click;
        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += buttonDPDetails_Click;
        _xmlFiles = xmlFiles;
        buttonDPPrint = Buttons.GetPrintButton(this);
        buttonDPPrint.Click += buttonDPPrint_Click;
        // The list is filled before the selection handlers are attached and Details is disabled
        // afterwards, so only a later selection change can enable it.
        ShowItemsListView();
        listViewDPBackupCode.DoubleClick += listView_DoubleClick;
        listViewDPBackupCode.SelectedIndexChanged += listViewDPBackupCode_SelectedIndexChanged;
        buttonDPDetails.Enabled = false;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDataBackupForm));
        SuspendLayout();
        //
        // ViewDataBackupForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1325, 741);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Name = StringDecoder.GetString(65833310);
        ShowIcon = false;
        Text = StringDecoder.GetString(65833634);
        ResumeLayout(false);
    }

    void buttonDPPrint_Click(object sender, EventArgs e)
    {
        listViewDPBackupCode.Print();
    }

    void listViewDPBackupCode_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Details is enabled for exactly one selected row whose Tag is a CoordinateControlClass or
        // a string equal to the same StringDecoder value that buttonDPDetails_Click tests; any
        // other Tag, several rows or none disable it.
        if (listViewDPBackupCode.SelectedIndices.Count == 1)
        {
            if (listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag is CoordinateControlClass)//check if we are on a sensor level.)
            {
                buttonDPDetails.Enabled = true;
            }
            else
            {
                if (listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag is string)
                {
                    if ((string)listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag ==
                        StringDecoder.GetString(65833285))
                    {
                        buttonDPDetails.Enabled = true;
                    }
                    else
                    {
                        buttonDPDetails.Enabled = false;
                    }
                }
                else
                {
                    buttonDPDetails.Enabled = false;
                }
            }
        }
        else
        {
            buttonDPDetails.Enabled = false;
        }
    }

    void listView_DoubleClick(object sender, EventArgs e)
    {
        // The Details handler repeats its own selection and Tag checks, so a double-click on a row
        // that leaves Details disabled does nothing.
        buttonDPDetails_Click(this, new EventArgs());
    }

    void buttonDPDetails_Click(object sender, EventArgs e)
    {
        // If the selection is a backup (machine), show the buckets connected to that machine.
        // Using the same form.
        if (listViewDPBackupCode.SelectedIndices.Count == 1)
        {
            if (listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag is string) //check if we are on a machine level.
            {
                // The row's first column supplies the path that ShowBackup stores for the machine
                // level.
                if ((string)listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag == StringDecoder.GetString(65833285))
                {
                    ShowBackup(listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].SubItems[0].Text);
                }
            }
            else
            {
                if (listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag is CoordinateControlClass)//check if we are on a sensor level.)
                {
                    _viewData = BackupOpenMode.ShowMachineCoordinateControl;
                    // The list is refilled with just this one object.
                    _coordinateControl = (CoordinateControlClass)listViewDPBackupCode.Items[listViewDPBackupCode.SelectedIndices[0]].Tag;
                    listViewDPBackupCode.Clear(); //Clearing to configure listView below.
                    ShowItemsListView();
                }
            }
        }
    }

    void ShowBackup(string filePathAndName)
    {
        // Both fields are set before the refill because ShowItemsListView reads them.
        _viewData = BackupOpenMode.ShowMachine;
        _machineFilePathAndName = filePathAndName;
        listViewDPBackupCode.Clear();//Clearing to configure listView below.
        ShowItemsListView();
    }

    void ShowItemsListView()
    {
        switch (_viewData)
        {
            case BackupOpenMode.ShowBackup:
                string[] machineNames, machineUniqueNames, sensorNames, sensorUniqueNames;
                CoordinateControlClass[] coordinateControls;
                // Only _xmlFiles[0] is read, so the array needs at least one element in this mode
                // and in ShowMachine.
                XMLBackupImportClass.GetMachinesAndSensors(_xmlFiles[0], out machineNames, out machineUniqueNames, out sensorNames, out sensorUniqueNames, out coordinateControls );
                listViewDPBackupCode.AddItems(machineNames, machineUniqueNames, sensorNames, sensorUniqueNames, coordinateControls);
                break;
            case BackupOpenMode.ShowMachine:
                string[] machineNames2, machineUniqueNames2, machineUniqueNamesComplete, sensorNames2,
                    sensorUniqueNames2, bucketInformation;
                XMLBackupImportClass.GetMachineAndBuckets(_xmlFiles[0], out machineNames2, out machineUniqueNames2, out machineUniqueNamesComplete, out sensorNames2, out sensorUniqueNames2, out bucketInformation, _machineFilePathAndName);
                listViewDPBackupCode.AddItems(machineNames2, machineUniqueNames2, machineUniqueNamesComplete, sensorNames2, sensorUniqueNames2, bucketInformation);
                break;
            case BackupOpenMode.ShowMachineCoordinateControl:
                listViewDPBackupCode.AddItem(_coordinateControl);
                break;
            default:
                break;
        }
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// This method designates what should happen when the back button is pressed.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // Whenever the path is not empty, Back goes straight to the source list even from a lower
        // level; a null path also counts as not empty here. With an empty path, the two lower
        // levels open a new instance at the backup level, whose own Back then reaches the source
        // list.
        if (_filePathAndName != string.Empty)
        {
            _viewData = BackupOpenMode.ShowBackup;
        }

        switch (_viewData)
        {
        case BackupOpenMode.ShowBackup:
            // Only GenerateAndSendViaMail passes the path on, and only Import passes the company.
            switch (_backup)
            {
            case BackupSource.OnlyBackup:
                var form = new BackupsForm(UserClass, MainMenuForm, GetPositionAndSize() );
                form.Visible = true;
                form.Activate();
                break;
            case BackupSource.Default:
                var formDefault = new BackupMachinesForm(UserClass, MainMenuForm, GetPositionAndSize() );
                formDefault.Visible = true;
                formDefault.Activate();
                break;
            case BackupSource.GenerateAndSendViaMail:
                var formGenerateBackup = new BackupListForm(UserClass, MainMenuForm, GetPositionAndSize(), _filePathAndName );
                formGenerateBackup.Visible = true;
                formGenerateBackup.Activate();
                break;
            case BackupSource.Import:
                var formImport = new CompanyBackupsForm(UserClass, MainMenuForm, GetPositionAndSize(), _company );
                formImport.Visible = true;
                formImport.Activate();
                break;
            }
            break;
        case BackupOpenMode.ShowMachine:
        case BackupOpenMode.ShowMachineCoordinateControl:
            // The new instance gets the same bytes, company, source and path, so its ShowBackup
            // view rebuilds the same machine and sensor list.
            var formViewDataBackup = new ViewDataBackupForm(UserClass, MainMenuForm, GetPositionAndSize(), _xmlFiles, BackupOpenMode.ShowBackup, _company, _backup, _filePathAndName);
            formViewDataBackup.Visible = true;
            formViewDataBackup.Activate();
            break;
        }
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Opens the same next form as the Back button but does not call Close itself.
        ToGoWhenBackButtonPressed();
    }
}
