/*
 * Lists the position systems on a site and lets the user assign a benchmark accuracy to one of
 * them. The constructor loads the benchmark accuracies for the site's company, then Fill loads the
 * site's position systems into the list view. A mouse click is hit-tested to find the clicked
 * column. A click in the fifth column opens a menu of accuracies, and choosing one writes its name
 * into that cell and stores the link through DocumentationOperations. The edit button is hidden
 * and disabled; back or the close cross return to SiteForm.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using ClassDefinitions;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ObsaLin.Controls.FormExtensions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Fonts;
using DigPilotLanguage.Properties;
using ObsaLin;

public sealed class SitePositionSystemsForm : SitesStandardForm
{
    private System.ComponentModel.IContainer components = null;

    private ObsaLin.Controls.ListViewDP ItemsControl;

    private ObsaLin.Controls.ButtonDP BackButton;

    private ObsaLin.Controls.ButtonDP EditButton;

    /// <summary>
    /// Filled by Fill and passed to the list view.
    /// </summary>
    private PositionSystemClass[] PositionSystemsToDisplay;
            
    private BenchmarkAccuracyClass[] BenchmarkAccuracysToDisplay;

    /// <summary>
    /// Set on each row click and read by ContextMenu_Click when a benchmark accuracy is chosen.
    /// </summary>
    private PositionSystemClass ClickedPositionSystem;

    public SitePositionSystemsForm(UserClass pUserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation PositionAndSize, SiteClass pSiteClass, AccessRightsClass AccessRightsOfUserOnParticularSite) : base(pUserClass, MainMenuForm, PositionAndSize, pSiteClass, AccessRightsOfUserOnParticularSite)
    {
        Text = WordsDP.FormNames_NavigationSystemsOnSiteForm;

        ItemsControl = new ListViewDP(this, false);

        BackButton = Buttons.GetBackButton(this);
        BackButton.Click += new System.EventHandler(BackButton_Click);
        EditButton = Buttons.GetEditButton(this);
        EditButton.Click += new System.EventHandler(EditButton_Click);

        // Loaded before any click, since the context menu is built from this array each time it
        // opens.
        BenchmarkAccuracysToDisplay = DocumentationOperations.GetBenchmarkAccuracies(SiteClass.CompanyID);

        Fill();
        // Fill may have enabled the edit button through SetEditButtonEnabled; it is switched off
        // and hidden afterwards.
        EditButton.Enabled = false;
        EditButton.Visible = false;
        ItemsControl.MouseClick += new System.Windows.Forms.MouseEventHandler(BevelControl_MouseClick);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SitePositionSystemsForm));
        this.SuspendLayout();
        
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "NavigationSystemsOnOfflineForm";
        this.ShowIcon = false;
        this.Text = "NavigationSystemsOnCompanyForm";

        this.ResumeLayout(false);
    }

    private void BevelControl_MouseClick(object sender, MouseEventArgs e)
    {
        System.Windows.Forms.ListViewItem Item = ItemsControl.GetItemAt(e.X, e.Y);
        if (Item != null)
        {
            System.Windows.Forms.ListViewHitTestInfo Hit = ItemsControl.HitTest(e.Location);
            // The clicked sub-item's position within its row gives the column index; 0 is the
            // row's own text.
            int Index = Hit.Item.SubItems.IndexOf(Hit.SubItem);
            ItemsControl_MouseClick(Item, e, Index, Hit.SubItem);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void ItemsControl_MouseClick(object sender, EventArgs e)
    {
        EditButton_Click(this, new System.EventArgs());
    }

    private void EditButton_Click(object sender, EventArgs e)
    {

    }

    private void ItemsControl_MouseClick(System.Windows.Forms.ListViewItem Item, MouseEventArgs EventArg, int Index, System.Windows.Forms.ListViewItem.ListViewSubItem SubItem)
    {
        // Each row's Tag is cast to PositionSystemClass and kept for the later menu choice.
        ClickedPositionSystem = (PositionSystemClass)Item.Tag;            
        if (Index == 4)
        {
            // The menu of an earlier click is disposed before the new one replaces it.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
            }
            ContextMenuStrip = new ContextMenuStripDP();
            // The clicked cell is stored on the menu so ContextMenu_Click knows which cell to
            // update.
            ContextMenuStrip.Tag = SubItem;
            for (int Nr = 0; Nr < BenchmarkAccuracysToDisplay.Length; ++Nr)
            {
                // Each menu entry is created on a throwaway ToolStrip, tagged with its
                // BenchmarkAccuracyClass, and then added to the context menu.
                System.Windows.Forms.ToolStrip Temp = new System.Windows.Forms.ToolStrip();
                Temp.Items.Add(BenchmarkAccuracysToDisplay[Nr].Name);
                Temp.Items[Temp.Items.Count - 1].Tag = BenchmarkAccuracysToDisplay[Nr];
                ContextMenuStrip.Items.Add(Temp.Items[Temp.Items.Count - 1]);
            }
            ContextMenuStrip.Show(ItemsControl, EventArg.Location);
            ContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(ContextMenu_Click);
        }
        else
        {
            // A click on any other column disposes any menu left from an earlier click.
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
            }
        }
    }

    private void ContextMenu_Click(object sender, ToolStripItemClickedEventArgs e)
    {
        ((System.Windows.Forms.ListViewItem.ListViewSubItem)ContextMenuStrip.Tag).Text = (e.ClickedItem.Text);
        BenchmarkAccuracyClass BenchmarkAccuracy = ((BenchmarkAccuracyClass)e.ClickedItem.Tag);
        // The link is stored with the device name, site ID, chosen accuracy ID and position system
        // ID.
        DocumentationOperations.InsertLinkMeasuringDeviceBenchmarkAccuracy(ClickedPositionSystem.CurrentDeviceOnUnitName, SiteClass.ID, BenchmarkAccuracy.ID, ClickedPositionSystem.ID);
    }

    private void Fill()
    {
        try
        {
            // The connection is opened only for loading the position systems and is disposed when
            // the using block ends.
            using (SqlConnection Connection = new SqlConnection(DigPilot.DatabaseOperationsDigPilotCloud.RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                Connection.Open();                    
                PositionSystemsToDisplay = SiteOperations.GetAllPositionSystemsOnSite(SiteClass, WordsDP.StandardMachineControl, Connection);
                ItemsControl.AddItems(PositionSystemsToDisplay);
                SetEditButtonEnabled();
            }
        }
        catch (SqlException Exception)
        {
            // If loading fails, the database error is handled and the list stays as it was.
            DatabaseExceptionHandling.HandleSqlException(Exception);
        }
    }

    private void SetEditButtonEnabled()
    {
        if (ItemsControl.Items.Count > 0)
        {
            EditButton.Enabled = true;
        }
        else
        {
            EditButton.Enabled = false;
        }
    }

    private void BackButton_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        SiteForm Forms = new SiteForm(UserClass, MainMenuForm, GetPositionAndSize(), SiteClass, AccessRightsOfUserOnParticularSite);
        Forms.Visible = true;
        Forms.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }
}
