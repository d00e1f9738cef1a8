/*
 * A dialog that narrows a given array of list view items by name. Each edit of the name box
 * rebuilds the public filteredItems from the full array with a case-insensitive match on each
 * item's first column. The caller reads filteredItems after ShowDialog returns OK; Save returns
 * OK, and Back or the window cross return Cancel.
 */
#pragma warning disable
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using DigPilotStringMethods;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class SearchItemsForm : ObsaLin.Controls.Forms.DorneLiaStandardForm
{
    private ObsaLin.Controls.LabelDP NameLabel;
    private ObsaLin.Controls.TextBoxDP NameTextBox;
    private ObsaLin.Controls.ButtonDP SaveButton;
    private ObsaLin.Controls.ButtonDP BackButton;
    private PanelDP MyPanel;
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Rebuilt on every text change, never appended to. It stays empty if the user never types, so
    /// OK without typing yields no items.
    /// </summary>
    public List<ListViewItem> filteredItems = new List<ListViewItem>();

    /// <summary>
    /// The full set passed in, never changed, so clearing the text starts again from every item.
    /// </summary>
    private ListViewItem[] ListViewItems;

    public SearchItemsForm(UserClass UserClass, ObsaLin.Controls.Forms.DorneLiaStandardForm MainMenuForm,
        ObsaLin.Controls.Forms.FormSizeAndLocationInformation FormSizeAndLocationInformation,
        ListViewItem[] ListViewItems)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {

        this.ListViewItems = ListViewItems;
        this.MyPanel = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());
        this.BackButton = Buttons.GetBackButton(this);
        this.BackButton.Click += new EventHandler(BackButton_Click);
        this.SaveButton = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.CenterOfScreen);
        this.SaveButton.Click += new EventHandler(SaveButton_Click);


        LocationAndSizeMethods.SetInputControls(out this.NameLabel, out this.NameTextBox, this.MyPanel, 1);
        this.NameLabel.Text = WordsDP.Name;
        this.NameTextBox.TextChanged += new EventHandler(NameTextBox_TextChanged);
    }

    private void NameTextBox_TextChanged(object sender, EventArgs e)
    {
        this.filteredItems.Clear();
        this.filteredItems.AddRange(ApplyingFilter(ListViewItems, this.NameTextBox.Text));
    }

    /// <summary>
    /// Both the first column's text and the query are lowercased before StringDP.Contains, so
    /// "Alpha Unit" matches the query "unit".
    /// </summary>
    private ListViewItem[] ApplyingFilter(ListViewItem[] AllItemsInListview, string query)
    {
        List<ListViewItem> MyList = new List<ListViewItem>();
        for (int i = 0; i < AllItemsInListview.Length; i++)
        {
            if (StringDP.Contains(AllItemsInListview[i].SubItems[0].Text.ToLower(), query.ToLower()))
            {
                MyList.Add(AllItemsInListview[i]);
            }
        }
        return MyList.ToArray();
    }

    #region EventHandlerFunctions
    /// <summary>
    /// Setting DialogResult closes a form shown with ShowDialog and hands OK back to the caller.
    /// </summary>
    private void SaveButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;

    }

    private void BackButton_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
    }
    #endregion EventHandlers

    /// <summary>
    /// Closing with the window cross counts as Cancel.
    /// </summary>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        this.DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // SearchItemsForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "CorrespondenceFormFilterForm";
        this.ShowIcon = false;
        this.Text = "CorrespondenceFormFilterForm";
        this.ResumeLayout(false);

    }
}
