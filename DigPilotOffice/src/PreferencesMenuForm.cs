/*
 * Shows three large menu buttons in a row and a back button along the bottom edge. Every click
 * handler follows one order: build the target with the same UserClass and MainMenuForm, make it
 * visible, activate it, then close this form. The user and the main menu reference are handed on
 * unchanged, and the new window is up before this one goes. No state of its own is kept beyond the
 * buttons.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using JalvaVel;
using DigPilotLanguage.Properties;
using ClassDefinitions;

/// <summary>
/// Menu of the company's preferences: benchmark accuracies, folder setups and documentation
/// setups. Each entry opens its list at this form's position and size and closes this form.
/// </summary>
public sealed class PreferencesMenuForm : DorneLiaStandardForm
{
    IContainer components;

    private ButtonDP buttonDPAccuracies;
    private ButtonDP buttonDPFolderSetups;
    private ButtonDP buttonDPDocumentationSetups;
    private ButtonDP buttonDPBack;

    public PreferencesMenuForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        Text = WordsDP.Preferences;

        // Folder setups goes right of accuracies, and documentation setups right of folder setups.
        buttonDPAccuracies = Buttons.GetBigMenuButton(LocationAndSizeMethods.LocationFirstControl, ZalriViaPictures.Benchmark(), WordsDP.Accuracy, this);
        buttonDPAccuracies.Click += new EventHandler(buttonDPAccuracies_Click);
        buttonDPFolderSetups = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(buttonDPAccuracies), ZalriViaPictures.Folder(), WordsDP.FolderStructure, this);
        buttonDPFolderSetups.Click += new EventHandler(buttonDPFolderSetups_Click);
        buttonDPDocumentationSetups = Buttons.GetBigMenuButton(LocationAndSizeMethods.GetLocationRightOfControl(buttonDPFolderSetups), ZalriViaPictures.Documentation(), WordsDP.DocumentationSetup, this);
        buttonDPDocumentationSetups.Click += new EventHandler(buttonDPDocumentationSetups_Click);

        // GetBackButton takes the first bottom-row slot from the left that no ButtonDP overlaps;
        // with no scaling, that is a 60 by 40 rectangle at x = 10 and y = client height − 10 − 40.
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void buttonDPAccuracies_Click(object sender, EventArgs e)
    {
        // GetPositionAndSize() is read while this form is still open, before Close, so the new
        // form starts with this form's position and size.
        BenchmarkAccuraciesForm benchmarkAccuraciesForm = new BenchmarkAccuraciesForm(UserClass, MainMenuForm, GetPositionAndSize());
        benchmarkAccuraciesForm.Visible = true;
        benchmarkAccuraciesForm.Activate();
        Close();
    }

    private void buttonDPFolderSetups_Click(object sender, EventArgs e)
    {
        FolderSetupsForm folderSetupsForm = new FolderSetupsForm(UserClass, MainMenuForm, GetPositionAndSize());
        folderSetupsForm.Visible = true;
        folderSetupsForm.Activate();
        Close();
    }

    private void buttonDPDocumentationSetups_Click(object sender, EventArgs e)
    {
        DocumentationSetupsForm documentationSetupsForm = new DocumentationSetupsForm(UserClass, MainMenuForm, GetPositionAndSize());
        documentationSetupsForm.Visible = true;
        documentationSetupsForm.Activate();
        Close();
    }

    private void buttonDPBack_Click(object sender, EventArgs e)
    {
        // The cloud menu opens first, then this form closes; the cross path below skips Close
        // because it receives FormClosingEventArgs from a close already under way.
        ToGoWhenBackButtonPressed();
        Close();
    }

    /// <summary>
    /// Back and the window cross both lead to the cloud menu.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // A new CloudMenuForm is built on every call, so Back and the cross never reuse an earlier
        // one.
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
