using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;

/// <summary>
/// Shows the comment of one plan and stores it when saved. Shown as a dialog: Save returns OK,
/// Back and the cross return Cancel.
/// </summary>
public sealed class PlanCommentForm : DorneLiaStandardForm
{
    private IContainer components;
    private PanelDP panelForInput;
    private LabelDP labelComment;
    private TextBoxDP textBoxComment;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPSave;
    private PlanClass plan;

    public PlanCommentForm(UserClass userClass, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation formSizeAndLocationInformation, PlanClass plan)
        : base(userClass, mainMenuForm, formSizeAndLocationInformation)
    {
        this.plan = plan;
        this.Text = WordsDP.Comment + StringDP.EndSentenceWithColonForScreen + plan.Name + plan.FileExtension;

        panelForInput = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);
        buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Standard);
        buttonDPSave.Click += new EventHandler(ButtonDPSave_Click);

        // The multiline box runs down to the buttons.
        LocationAndSizeMethods.SetInputControls(out labelComment, out textBoxComment, panelForInput, 1, true);
        labelComment.Text = WordsDP.Comment + ":";
        textBoxComment.Text = plan.Comment;
        textBoxComment.Focus();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// On an SQL error the dialog stays open, so the comment can be saved again.
    /// </summary>
    private void ButtonDPSave_Click(object sender, EventArgs e)
    {
        try
        {
            plan.Comment = textBoxComment.Text;
            SiteOperations.UpdatePlanComment(plan);
            this.DialogResult = DialogResult.OK;
        }
        catch (SqlException exception)
        {
            DatabaseExceptionHandling.HandleSqlException(exception);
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
    /// The dialog closes with Cancel; the plans list stays as it was.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        this.DialogResult = DialogResult.Cancel;
    }
}
