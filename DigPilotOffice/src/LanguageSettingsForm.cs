/*
 * Lets the user pick the program's UI language from a combo box and applies it when Back is
 * pressed. Cultures and the combo items are filled in the same order, so a combo index addresses
 * the same CultureInfo in Cultures. On Back, the choice is written to the thread's
 * CurrentUICulture, stored through ProgramSettingsOperations and announced to MainMenuForm before
 * the cloud menu opens. The window cross opens the cloud menu without applying the choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DigPilot.LocalDatabaseOperations;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotStringMethods;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using System.Threading;
using System.Globalization;

public sealed class LanguageSettingsForm : DorneLiaStandardForm
{
    /// <summary>
    /// Parallel to cb.Items: entry i is the culture shown at combo index i.
    /// </summary>
    private System.Globalization.CultureInfo[] Cultures;

    ButtonDP ButtonDPBack;

    PanelDP inputPanel;
    ComboBoxDP cb;
    LabelDP label;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public LanguageSettingsForm(UserClass UserClass,
    DorneLiaStandardForm parentForm,
    FormSizeAndLocationInformation FormSizeAndLocationInformation)
    : base(UserClass, parentForm, FormSizeAndLocationInformation)
    {
        inputPanel = LocationAndSizeMethods.SetPanelInputParameters(this);


        LocationAndSizeMethods.SetInputControls(out label, out cb, inputPanel, 1);
        label.Text = WordsDP.Language;

        Cultures = LanguageMethods.GetAllCulturesInProgram();

        for (int i = 0; i < Cultures.Length; i++)
        {
            // The culture with an empty name takes its display text from the NativeName of another
            // culture, built from a StringDecoder string, rather than from its own.
            if (Cultures[i].Name == "")
            {
                cb.Items.Add(new System.Globalization.CultureInfo(StringDecoder.GetString(65831897)).NativeName);
            }
            else
            {
                cb.Items.Add(Cultures[i].NativeName);
            }
        }

        // Preselects the entry whose name matches the current UI culture; the loop stops at the
        // first match.
        for (int i = 0; i < cb.Items.Count; i++)
        {
            if (Cultures[i].Name == System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
            {
                cb.SelectedIndex = i;
                break;
            }
        }
        // If no culture matches, the first entry is selected, so Back has a valid index to read.
        if (cb.SelectedIndex < 0)
        {
            cb.SelectedIndex = 0;
        }

        ButtonDPBack = Buttons.GetBackButton(this);
        ButtonDPBack.Click += new System.EventHandler(this.ButtonBack_Click);
    }

    private void ButtonBack_Click(object sender, System.EventArgs e)
    {
        // The culture is set on the thread first and only then is its Name stored and MainMenuForm
        // told, so both see the new value.
        System.Threading.Thread.CurrentThread.CurrentUICulture = Cultures[this.cb.SelectedIndex];
        ProgramSettingsOperations.StoreCurrentCulture(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        MainMenuForm.CultureChanged();
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        CloudMenuForm cloudMenuForm = new CloudMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        cloudMenuForm.Visible = true;
        cloudMenuForm.Activate();
        this.Close();
    }
    /// <summary>
    /// Closing from the cross skips the culture change; only Back applies the selection.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs f)
    {
        ToGoWhenBackButtonPressed();
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloudMenuForm));
        this.SuspendLayout();
        // 
        // ZalriViaOfficeLanguage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(881, 606);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ZalriViaOfficeLanguage";
        this.ShowIcon = false;
        this.Text = "ZalriViaOfficeLanguage";
        this.ResumeLayout(false);

    }
    #endregion
}
