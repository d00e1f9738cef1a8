/*
 * Edits a site's accuracy report rules in a list view and saves them for the site. The constructor
 * loads the rules into the list. Right-clicking a cell in columns 1 to 4 opens a context menu, and
 * the chosen entry is written as text into that cell: column 1 offers every report timing value,
 * and columns 2 to 4 offer true or false. Save reads the rules back from the list and refuses to
 * store them while any enabled rule has both delivery flags false; otherwise it stores them all.
 * Back, Save and the window cross return to the benchmark tests form for the same site.
 */
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.FormExtensions;
using System;
using System.Windows.Forms;
using Properties = DigPilotLanguage.Properties;

/// <summary>
/// Adding or changing an accuracy report rule
/// </summary>
public sealed class SendReportToUsersForm : SitesStandardForm
{
    private System.ComponentModel.IContainer components;

    #region class fields
    private ListViewDP listViewDP;
    private ButtonDP buttonDPBack, buttonDPSave;
    #endregion

    #region constructors
    public SendReportToUsersForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation, SiteClass SiteClass, AccessRightsClass AccessRightsOfUserOnParticularSite)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation, SiteClass, AccessRightsOfUserOnParticularSite)
    {
        // set title for the form
        this.Text = Properties.WordsDP.FormNames_SendReportToUsersForm;

        // The list view and buttons are created before AddToListView runs, so the Save button
        // already exists if a load failure disables it.
        listViewDP = new ListViewDP(this, false);

        buttonDPBack = Buttons.GetBackButton(this);
        buttonDPBack.Click += new System.EventHandler(ButtonDPBack);

        buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Save);
        buttonDPSave.Click += new System.EventHandler(ButtonDPSave);

        listViewDP.MouseClick += new System.Windows.Forms.MouseEventHandler(ListViewDPMouseClick);
        AddToListView();
    }
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BenchmarksForm));
        this.SuspendLayout();
        // 
        // DatabasingAccuracyReportRuleForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "DatabasingAccuracyReportRuleForm";
        this.ShowIcon = false;
        this.Text = "DatabasingBackgroundMapForm";
        this.ResumeLayout(false);
    }
    #endregion
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #region eventHandlers
    private void ButtonDPSave(object FromWhere, System.EventArgs EventArgs)
    {
        // Rule i is checked against list row i, which relies on the returned array following row
        // order.
        AccuracyReportRules[] AccuracyReportRuleClasses = listViewDP.GetAccuracyReportRules();

        // A rule fails when its timing is anything but Disabled and both delivery flags are false.
        // The first such rule turns its row red, shows how delivery must be set, and returns
        // without storing. For example, a rule with an enabled timing, no office sending and no
        // email stops the save, while a Disabled rule passes even with both flags false.
        for (int i = 0; i < AccuracyReportRuleClasses.Length; i++)
            if (AccuracyReportRuleClasses[i].WhenToSendReport != AccuracyReportRules.WhenToSendReportEnum.Disabled)
                if (AccuracyReportRuleClasses[i].SendByDigPilotOffice == false)
                    if (AccuracyReportRuleClasses[i].SendByEmail == false)
                    {
                        listViewDP.Items[i].BackColor = System.Drawing.Color.Red;

                        MessageBoxDP MessageBoxDP = new MessageBoxDP(Properties.WordsDP.HowToSendMustBeSet, MessageBoxDP.MessageBoxDPButtons.Explanation);
                        MessageBoxDP.ShowDialog();

                        return;
                    }

        // Continue with storing data if validation above passed.

        SiteOperations.SaveAccuracyReportRules(this.SiteClass.ID, AccuracyReportRuleClasses);

        // Reached only when every row passed the check, after the whole rule array has been stored
        // for the site.
        ToGoWhenBackButtonPressed();
        this.Close();


    }

    private void ListViewDPMouseClick(object FromWhere, System.Windows.Forms.MouseEventArgs EventArgs)
    {
        // Clicks on empty space that hit no row return null and are ignored.
        ListViewItem ListViewItem = listViewDP.GetItemAt(EventArgs.X, EventArgs.Y);
        if (ListViewItem != null)
        {
            ListViewHitTestInfo ListViewHitTestInfo = listViewDP.HitTest(EventArgs.Location);
            // The column index is the clicked cell's position within its row, where 0 is the first
            // column.
            int ColumnIndex = ListViewHitTestInfo.Item.SubItems.IndexOf(ListViewHitTestInfo.SubItem);
            // Hands off to the overload below, which picks the menu to show by column.
            ListViewDPMouseClick(ListViewItem, EventArgs, ColumnIndex, ListViewHitTestInfo.SubItem);
        }
    }
    #endregion

    #region general methods
    /// <summary>
    /// Loading data from database.
    /// </summary>
    private void AddToListView()
    {
        try
        {
            // If loading fails, the error is handled and the list stays empty. Save is then
            // disabled, so the empty list can't replace the site's stored rules.
            listViewDP.AddItems(SiteOperations.GetAccuracyReportRules(SiteClass.ID));
        }
        catch (System.Data.SqlClient.SqlException SqlException)
        { DatabaseExceptionHandling.HandleSqlException(SqlException); buttonDPSave.Enabled = false; }
    }
    #endregion

    /// <summary>
    /// Only right clicks act. Each right click on columns 1 to 4 replaces the form's context menu
    /// with a new one, stores the clicked cell in its Tag and attaches the item handler to that new
    /// menu.
    /// </summary>
    private void ListViewDPMouseClick(ListViewItem ListViewItem, System.Windows.Forms.MouseEventArgs EventArgs, int ColumnIndex, ListViewItem.ListViewSubItem ListViewSubItem)
    {
        if (EventArgs.Button == MouseButtons.Right)
        {
            if (ColumnIndex == 1)
            {
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = ListViewSubItem;
                ToolStrip ToolStrip;

                // Adds one menu entry per report timing value, showing its localized text and
                // keeping the enum value in Tag.
                foreach (AccuracyReportRules.WhenToSendReportEnum WhenToSendReport in Enum.GetValues(typeof(AccuracyReportRules.WhenToSendReportEnum)))
                {
                    // Each entry is created on a temporary ToolStrip and then added to the context
                    // menu, which takes it over as its owner.
                    ToolStrip = new ToolStrip();
                    ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(WhenToSendReport));
                    ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = WhenToSendReport;

                    this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);
                }

                this.ContextMenuStrip.Show(listViewDP, EventArgs.Location);
                this.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
            }
            else if (ColumnIndex == 2)
            {
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = ListViewSubItem;

                ToolStrip ToolStrip;

                ToolStrip = new ToolStrip();
                // Columns 2 to 4 each offer the same localized true and false entries.
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(true));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = true;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                ToolStrip = new ToolStrip();
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(false));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = false;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                this.ContextMenuStrip.Show(listViewDP, EventArgs.Location);
                this.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
            }
            else if (ColumnIndex == 3)
            {
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = ListViewSubItem;

                ToolStrip ToolStrip;

                ToolStrip = new ToolStrip();
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(true));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = true;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                ToolStrip = new ToolStrip();
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(false));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = false;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                this.ContextMenuStrip.Show(listViewDP, EventArgs.Location);
                this.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
            }
            else if (ColumnIndex == 4)
            {
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = ListViewSubItem;

                ToolStrip ToolStrip;

                ToolStrip = new ToolStrip();
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(true));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = true;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                ToolStrip = new ToolStrip();
                ToolStrip.Items.Add(DigPilotLanguage.LanguageMethods.GetString(false));
                ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = false;
                this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);

                this.ContextMenuStrip.Show(listViewDP, EventArgs.Location);
                this.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;
            }

            else

                if (this.ContextMenuStrip != null)
                this.ContextMenuStrip.Dispose();
        }
    }

    /// <summary>
    /// Writes the chosen entry's display text into the cell held in the menu's Tag.
    /// </summary>
    private void ContextMenuStrip_ItemClicked(object FromWhere, ToolStripItemClickedEventArgs EventArgs)
    {
        ((ListViewItem.ListViewSubItem)this.ContextMenuStrip.Tag).Text = EventArgs.ClickedItem.Text;
    }

    private void ButtonDPBack(object FromWhere, System.EventArgs EventArgs)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Returns to the benchmark tests form for the same site and access rights, at this form's
        // position and size.
        BenchmarkTestsForm BenchmarkTestsForm = new BenchmarkTestsForm(UserClass, MainMenuForm, this.GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        BenchmarkTestsForm.Visible = true;
        BenchmarkTestsForm.Activate();
    }

    public override void OnCrossPressed(System.Windows.Forms.FormClosingEventArgs FormClosingEventArgs)
    {
        // The form is already closing, so only the benchmark tests form is opened.
        ToGoWhenBackButtonPressed();
    }
}
