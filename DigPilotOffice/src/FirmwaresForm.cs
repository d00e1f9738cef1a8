/*
 * Shows every firmware that the administrator operations return and lets the user pick one or more
 * files to hand to the firmware upgrade form. Each navigation step replaces this window. Add opens
 * FirmwareUpgradeForm with the chosen file names, and Back or the close cross open
 * SoftwareMenuForm. Each passes GetPositionAndSize so the next window appears where this one was.
 */
using ClassDefinitions;
using DatabaseOperationsDigPilotCloud = DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using System;
using System.Windows.Forms;

public sealed class FirmwaresForm : DorneLiaStandardForm
{
    private ListViewDP listViewDPFirmwares;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPAdd;
    private System.ComponentModel.IContainer components;

    public FirmwaresForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation sizeAndLocation)
        : base(user, mainMenuForm, sizeAndLocation)
    {
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);

        listViewDPFirmwares = new ListViewDP(this, false);
        // The list is filled once here and is not reloaded while this form stays open.
        listViewDPFirmwares.AddItems(DatabaseOperationsDigPilotCloud.AdministratorOperations.GetAllFirmwares());
    }

    private void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog();
        openFileDialog.Multiselect = true;
        DialogResult result = openFileDialog.ShowDialog();
        // Both OK and Yes count as acceptance. Any other result, such as Cancel, leaves this form
        // open and unchanged.
        if (result == DialogResult.OK || result == DialogResult.Yes)
        {
            string[] fileNames = openFileDialog.FileNames;
            // Guards against an empty selection, so the upgrade form is only opened with at least
            // one file name.
            if (fileNames.Length > 0)
            {
                FirmwareUpgradeForm firmwareUpgradeForm = new FirmwareUpgradeForm(UserClass, MainMenuForm, GetPositionAndSize(), fileNames);
                firmwareUpgradeForm.Visible = true;
                firmwareUpgradeForm.Activate();
                // The upgrade form is shown before this one closes, so a window stays visible
                // throughout.
                Close();
            }
        }
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        // Opens the software menu first, then closes this form.
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SoftwareMenuForm softwareMenuForm = new SoftwareMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        softwareMenuForm.Visible = true;
        softwareMenuForm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Closing with the window cross leads to the same software menu as Back.
        ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
