using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ClassDefinitions;
using ClassDefinitions.CommonStructs;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;

/// <summary>
/// Lists each machine-control serial number of the given backups once, so that one can be picked.
/// Shown as a dialog: OK with one serial selected returns OK, Back and the cross return Cancel.
/// </summary>
public sealed class BackupFilterForm : DorneLiaStandardForm
{
    private IContainer components;
    private ListViewDP listViewDPSerialNumbers;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPOk;
    private int coordinatorSerialNumber;

    public BackupFilterForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, BackupStruct[] backups)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_BackupsForm;

        listViewDPSerialNumbers = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);
        buttonDPOk = Buttons.GetCheckButton(this);
        buttonDPOk.Click += new EventHandler(ButtonDPOk_Click);

        // A serial with several backups is listed once, in the order it first appears.
        List<string> serialNumbers = new List<string>();
        for (int i = 0; i < backups.Length; i++)
        {
            string serialNumber = backups[i].CoordinatorSerialNumber.ToString();
            if (!serialNumbers.Contains(serialNumber))
            {
                serialNumbers.Add(serialNumber);
            }
        }
        listViewDPSerialNumbers.AddItemsForMenu(WordsDP.MachineControID, serialNumbers.ToArray());
        // The menu list turns scrolling off; a long list of serials must still be reachable.
        listViewDPSerialNumbers.Scrollable = true;

        listViewDPSerialNumbers.DoubleClick += new EventHandler(ButtonDPOk_Click);
    }

    /// <summary>
    /// The serial picked when the dialog returned OK.
    /// </summary>
    public int GetCoordinatorSerialNumber()
    {
        return coordinatorSerialNumber;
    }

    /// <summary>
    /// Does nothing unless one serial is selected.
    /// </summary>
    private void ButtonDPOk_Click(object sender, EventArgs e)
    {
        if (listViewDPSerialNumbers.SelectedIndices.Count == 1)
        {
            coordinatorSerialNumber = int.Parse(listViewDPSerialNumbers.Items[listViewDPSerialNumbers.SelectedIndices[0]].Text);
            this.DialogResult = DialogResult.OK;
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// The window cross gives the same Cancel result as Back.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    /// <summary>
    /// The dialog closes with Cancel, so the caller keeps the rows it shows.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        this.DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
