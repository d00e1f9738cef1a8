/*
 * Lets the user type a numeric ID and fetches the correction logs for it from the cloud database.
 * The dialog ends with OK only when at least one log came back. Results go back to the caller
 * through the public CorrectionLogs array, so the caller should read it after an OK result. The
 * Back button, the window's close cross and ToGoWhenBackButtonPressed all end the dialog with
 * Cancel instead of opening another form.
 */
using ClassDefinitions;
using DatabaseOperationsDigPilotCloud = DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System;
using System.Windows.Forms;

public sealed class CorrectionLogSearchForm : DorneLiaStandardForm
{
    private LabelDP labelDPId;
    private TextBoxDP textBoxDPId;
    private ButtonDP buttonDPSearch;
    public long RequestedId;
    private ButtonDP buttonDPBack;
    private long selectedId;
    private PanelDP panelDPInput;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Starts as an empty array, so a caller that reads it after Cancel without any search finds
    /// zero entries.
    /// </summary>
    public CorrectionLogClass[] CorrectionLogs = new CorrectionLogClass[0];

    public CorrectionLogSearchForm(UserClass user, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation sizeAndLocation)
        : base(user, mainMenuForm, sizeAndLocation)
    {
        // The input panel fills the area above the buttons, and the ID label and text box are
        // placed inside it further down.
        panelDPInput = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

        buttonDPSearch = Buttons.GetSearchButton(this);
        buttonDPSearch.Click += new EventHandler(ButtonDPSearch_Click);

        LocationAndSizeMethods.SetInputControls(out labelDPId, out textBoxDPId, panelDPInput, 1);
        labelDPId.Text = WordsDP.ID;
    }

    public long GetSelectedId()
    {
        return selectedId;
    }

    public void SetSelectedId(long id)
    {
        selectedId = id;
    }

    private void ButtonDPSearch_Click(object sender, EventArgs e)
    {
        long id = 0L;
        // TryParse accepts only text that fits in a long. Letters, blanks or an out-of-range value
        // such as 99999999999999999999 fall through to the not-a-number message.
        if (long.TryParse(textBoxDPId.Text, out id))
        {
            // The array is overwritten even when the lookup finds nothing, so after a failed
            // search it holds that empty result and not an earlier hit.
            CorrectionLogs = DatabaseOperationsDigPilotCloud.SiteOperations.GetCorrectionLogs(id);
            if (CorrectionLogs.Length < 1)
            {
                MessageBoxDP notFoundMessageBox = new MessageBoxDP(WordsDP.NotFound, MessageBoxDP.MessageBoxDPButtons.OK);
                notFoundMessageBox.ShowDialog();
                return;
            }
            // Setting DialogResult closes a form shown with ShowDialog and hands OK back to its
            // caller.
            DialogResult = DialogResult.OK;
            return;
        }
        MessageBoxDP notANumberMessageBox = new MessageBoxDP(WordsDP.NotANumber, MessageBoxDP.MessageBoxDPButtons.OK);
        notANumberMessageBox.ShowDialog();
    }

    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Closing with the cross is treated like Back, so the result becomes Cancel.
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        DialogResult = DialogResult.Cancel;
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
