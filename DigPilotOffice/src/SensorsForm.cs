/*
 * Shows every sensor returned by the hardware operations in a list. The sensors are loaded once by
 * LoadSensors from the constructor and kept in the sensors field. Double-clicking a row calls the
 * Details click handler directly, so both routes go through one handler. Back and the close cross
 * open OptionsMenuForm at this window's position and size.
 */
using ClassDefinitions;
using DatabaseOperationsDigPilotCloud = DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public sealed class SensorsForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;
    private ListViewDP listViewDPSensors;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPDetails;
    private ButtonDP buttonDPSearch;
    /// <summary>
    /// Holds the same list that LoadSensors hands to the list view.
    /// </summary>
    private List<SensorClass> sensors;

    public SensorsForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation sizeAndLocation)
        : base(user, mainMenuForm, sizeAndLocation)
    {
        Text = WordsDP.FormNames_AllSensorsForm;
        listViewDPSensors = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPSearch = Buttons.GetSearchButton(this);
        buttonDPSearch.Click += new EventHandler(ButtonDPSearch_Click);

        buttonDPDetails = Buttons.GetDetailsButton(this);
        buttonDPDetails.Click += new EventHandler(ButtonDPDetails_Click);

        // Loading runs after all buttons exist, and the double-click handler is attached only
        // after the list has been filled.
        LoadSensors();
        listViewDPSensors.DoubleClick += new EventHandler(ListViewDPSensors_DoubleClick);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void ListViewDPSensors_DoubleClick(object sender, EventArgs e)
    {
        // Passes this form as sender with empty event arguments, since the Details handler
        // receives the same call as a button click.
        ButtonDPDetails_Click(this, new EventArgs());
    }

    private void ButtonDPDetails_Click(object sender, EventArgs e)
    {
    }

    private void ButtonDPSearch_Click(object sender, EventArgs e)
    {
    }

    private void LoadSensors()
    {
        // The query runs on the window's thread inside the constructor, so the form appears only
        // after all sensors have been read.
        sensors = DatabaseOperationsDigPilotCloud.HardwareOperations.GetAllSensors();
        listViewDPSensors.AddItems(sensors);
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Back and the close cross both open the options menu at this window's position and size.
        OptionsMenuForm optionsMenuForm = new OptionsMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        optionsMenuForm.Visible = true;
        optionsMenuForm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
