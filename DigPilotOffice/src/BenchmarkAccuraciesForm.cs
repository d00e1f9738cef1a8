/*
 * Lists a company's benchmark accuracies, loaded from the cloud database by company ID, and hands
 * off to an entry form to add or edit one. Add, Edit, double-click and Tab each open an
 * EnterBenchmarkAccuracyForm at this form's size and position and then close this form. Back and
 * the window cross open the preferences menu instead. Edit is usable only while exactly one row is
 * selected, and that row's Tag supplies the record to edit.
 */
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using System;
using System.Windows.Forms;

public sealed partial class BenchmarkAccuraciesForm : DorneLiaStandardForm
{
    /// <summary>
    /// Records as last loaded by LoadBenchmarkAccuracies; stays null if the query throws a
    /// SqlException.
    /// </summary>
    private BenchmarkAccuracyClass[] benchMarkAccuracyClassArray;

    public BenchmarkAccuraciesForm(UserClass tempUserClass, DorneLiaStandardForm tempMainMenuForm, FormSizeAndLocationInformation tempFormSize)
        : base(tempUserClass, tempMainMenuForm, tempFormSize)
    {
        //Form Properties:

        //Add Text:
        Text = DigPilotLanguage.Properties.WordsDP.FormNames_BenchmarkAccuraciesForm;

        //The Main Operations of the form:

        //Components Initializing:
        listViewDPBenchMarkAccuracies = new ListViewDP(this, false);
        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += ButtonDPBack_Click;
        buttonDPAdd = Buttons.GetAddButton(this);
        buttonDPAdd.Click += AddButtonDPPressed;
        buttonDPEdit = Buttons.GetEditButton(this);
        buttonDPEdit.Click += EditButtonDPPressed;
        this.KeyUp += new KeyEventHandler(BenchMarkAccuraciesForm_KeyUp);

        LoadBenchmarkAccuracies();

        // Overrides whatever CheckIfToGreyOutEdit set while loading, so Edit starts disabled until
        // the selection handler sees a single selected row.
        buttonDPEdit.Enabled = false;
        listViewDPBenchMarkAccuracies.DoubleClick += ListViewDPBenchMarkAccuraciesDoubleClick;
        listViewDPBenchMarkAccuracies.SelectedIndexChanged += ListViewDPBenchMarkAccuracies_SelectedIndexChanged;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BenchmarkAccuraciesForm));
        this.SuspendLayout();
        // 
        // BenchmarkAccuraciesForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = ((string)(resources.GetObject("$this.Name")));
        this.ShowIcon = false;
        this.Text = ((string)(resources.GetObject("$this.Text")));
        this.ResumeLayout(false);
    }

    #endregion

    private void ListViewDPBenchMarkAccuracies_SelectedIndexChanged(object sender, EventArgs e)
    //Only available when marked
    {
        // Zero or several selected rows both disable Edit.
        if (listViewDPBenchMarkAccuracies.SelectedIndices.Count == 1)
        {
            buttonDPEdit.Enabled = true;
        }
        else
        {
            buttonDPEdit.Enabled = false;
        }
    }
    private void ListViewDPBenchMarkAccuraciesDoubleClick(object sender, EventArgs e)
    {
        // Double-click reuses the Edit path, so it does nothing unless exactly one row is
        // selected.
        EditButtonDPPressed(this, new EventArgs());
    }
    private void BenchMarkAccuraciesForm_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyData == Keys.Tab)
        {
            // Tab opens the entry form on a new record named with the standard machine control
            // word, whether or not records already exist.
            EnterBenchmarkAccuracyForm changeBenchMarkAccuracyForm = new EnterBenchmarkAccuracyForm(UserClass, MainMenuForm, GetPositionAndSize(), new ClassDefinitions.BenchmarkAccuracyClass(DigPilotLanguage.Properties.WordsDP.StandardMachineControl), EnterBenchmarkAccuracyForm.CallerForm.InitialAssumingFromMenuForm);
            changeBenchMarkAccuracyForm.Visible = true;
            changeBenchMarkAccuracyForm.Activate();
            this.Close();
        }
    }
    private void EditButtonDPPressed(object sender, EventArgs e)
    {
        if (listViewDPBenchMarkAccuracies.SelectedIndices.Count == 1)
        {
            // The cast needs each row's Tag to hold the BenchmarkAccuracyClass it shows; closing
            // this form afterward leaves the entry form as the one on screen.
            EnterBenchmarkAccuracyForm changeBenchMarkAccuracyForm = new EnterBenchmarkAccuracyForm(UserClass, MainMenuForm, GetPositionAndSize(), (ClassDefinitions.BenchmarkAccuracyClass)listViewDPBenchMarkAccuracies.Items[listViewDPBenchMarkAccuracies.SelectedIndices[0]].Tag, EnterBenchmarkAccuracyForm.CallerForm.InitialAssumingFromMenuForm);
            changeBenchMarkAccuracyForm.Visible = true;
            changeBenchMarkAccuracyForm.Activate();
            this.Close();
        }
    }
    private void CheckIfToGreyOutEdit()
    {
        // Disables Edit when exactly one record is loaded and enables it otherwise, an empty list
        // included.
        if (listViewDPBenchMarkAccuracies.Items.Count == 1)
        {
            buttonDPEdit.Enabled = false;
        }
        else
        {
            buttonDPEdit.Enabled = true;
        }
    }
    private void LoadBenchmarkAccuracies()
    {
        try
        {
            // On a SqlException the handler below reports it and the list view gets no rows.
            benchMarkAccuracyClassArray = DigPilot.DatabaseOperationsDigPilotCloud.DocumentationOperations.GetBenchmarkAccuracies(UserClass.CompanyID);
            listViewDPBenchMarkAccuracies.AddItems(benchMarkAccuracyClassArray);
            CheckIfToGreyOutEdit();
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            DigPilot.DatabaseOperationsDigPilotCloud.DatabaseExceptionHandling.HandleSqlException(ex);
        }
    }
    private void ButtonDPBack_Click(object sender, EventArgs e)
    {
        // The preferences menu is opened before this form closes, so a form stays on screen
        // throughout.
        ToGoWhenBackButtonPressed();
        this.Close();
    }
    public override void ToGoWhenBackButtonPressed()
    {
        PreferencesMenuForm preferencesMenuForm = new PreferencesMenuForm(UserClass, MainMenuForm, GetPositionAndSize());
        preferencesMenuForm.Visible = true;
        preferencesMenuForm.Activate();
    }
    private void AddButtonDPPressed(object sender, EventArgs e)
    {
        string nameOfBenchmarkAccuracy = DigPilotLanguage.Properties.WordsDP.StandardMachineControl;
        // The first record of an empty list gets the standard machine control name; once any row
        // exists a new record starts unnamed, e.g. 0 rows give the standard name and 3 rows give
        // an empty string.
        if (listViewDPBenchMarkAccuracies.Items.Count > 0)
        {
            nameOfBenchmarkAccuracy = string.Empty;
        }
        EnterBenchmarkAccuracyForm changeBenchMarkAccuracyForm = new EnterBenchmarkAccuracyForm(UserClass, MainMenuForm, GetPositionAndSize(), new ClassDefinitions.BenchmarkAccuracyClass(nameOfBenchmarkAccuracy), EnterBenchmarkAccuracyForm.CallerForm.InitialAssumingFromMenuForm);
        changeBenchMarkAccuracyForm.Visible = true;
        changeBenchMarkAccuracyForm.Activate();
        this.Close();
    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The window cross also returns to the preferences menu, without calling Close, since the
        // form is already closing.
        ToGoWhenBackButtonPressed();
    }
}
