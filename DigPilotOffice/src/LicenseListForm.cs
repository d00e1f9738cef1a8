/*
 * Shows the licences of the logged-in user's company in a list view, loaded synchronously in the
 * constructor. Double-clicking a row or pressing Details opens an edit form for the selected
 * licence and closes this form, but only when exactly one row is selected; otherwise a "nothing
 * selected" message appears. Right-clicking a row copies its first column to the clipboard and
 * shows a small context menu confirming the copy. Back and the window cross return to the options
 * menu.
 */
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.FormExtensions;
using DigPilotLanguage.Properties;
using JalvaVel;
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class LicenseListForm : DorneLiaStandardForm
{
    private System.ComponentModel.IContainer components;
    private ObsaLin.Controls.ButtonDP buttonBack;
    private ObsaLin.Controls.ListViewDP listViewLicenses;

    private ObsaLin.Controls.ButtonDP buttonLicenseDetails;



    public LicenseListForm(UserClass loggedInUser, DorneLiaStandardForm mainMenuForm, FormSizeAndLocationInformation positionAndSize) : base(loggedInUser, mainMenuForm, positionAndSize)
    {
        listViewLicenses = new ObsaLin.Controls.ListViewDP(this, false);
        // The query runs on the UI thread, so the form waits for it; the company comes from the
        // logged-in user.
        listViewLicenses.AddItems(DigPilot.DatabaseOperationsDigPilotCloud.HardwareOperations.GetLicensesForCompany(this.UserClass.CompanyID));


        this.buttonBack = ObsaLin.Controls.Buttons.GetBackButton(this);
        this.buttonBack.Click += new EventHandler(this.buttonBack_Click);

        this.buttonLicenseDetails = ObsaLin.Controls.Buttons.GetDetailsButton(this);
        this.buttonLicenseDetails.Click += new EventHandler(this.buttonLicenseDetails_Click);

        this.listViewLicenses.DoubleClick += new EventHandler(this.listViewLicenses_DoubleClick);
        this.listViewLicenses.MouseClick += new MouseEventHandler(this.listViewLicenses_MouseClick);

    }

    private void listViewLicenses_MouseClick(object sender, MouseEventArgs e)
    {
        // Any earlier menu is disposed on every click, whichever button, before a new one may be
        // built.
        if (this.ContextMenuStrip != null)
        {
            this.ContextMenuStrip.Dispose();
        }

        if (e.Button == MouseButtons.Right)
        {
            // Clicking empty space returns null, so nothing is copied or shown.
            ListViewItem itemcurrent = listViewLicenses.GetItemAt(e.X, e.Y);
            if (itemcurrent != null)
            {
                // A hit test at the same point gives the row's index.
                ListViewHitTestInfo info = this.listViewLicenses.HitTest(e.Location);
                int tempindex = info.Item.Index;
                // SubItems[0] is the row's own text, the first column.
                Clipboard.SetText(this.listViewLicenses.Items[tempindex].SubItems[0].Text);

                // A fresh one-entry menu is built each time and shown at the click point relative
                // to the list view.
                this.ContextMenuStrip = new ContextMenuStripDP();
                ToolStrip toolStrip = new ToolStrip();
                toolStrip.Items.Add(WordsDP.No);
                this.ContextMenuStrip.Items.Add(WordsDP.Copied);

                this.ContextMenuStrip.Show(this.listViewLicenses, e.Location);
            }
        }
    }

    private void buttonLicenseDetails_Click(object sender, EventArgs e)
    {
        // Reusing the double-click handler gives both paths the same selection check.
        this.listViewLicenses_DoubleClick(this, new EventArgs());
    }

    private void listViewLicenses_DoubleClick(object sender, EventArgs e)
    {
        // Exactly one row is required; selecting two or more also leads to the message.
        if (this.listViewLicenses.SelectedIndices.Count == 1)
        {
            // The selected row's Tag must hold a PositionSystemComputerLicenseClass for the cast
            // to succeed.
            LicenseEditForm vi = new LicenseEditForm(UserClass, this.MainMenuForm, this.GetPositionAndSize(), (PositionSystemComputerLicenseClass)this.listViewLicenses.SelectedItems[0].Tag);
            vi.Visible = true;
            vi.Activate();
            this.Close();
        }
        else
        {
            // The message is modal, and this form stays open.
            MessageBoxDP mbdp = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            mbdp.ShowDialog();
        }
    }


    private void buttonBack_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // The options menu is where Back and the cross both lead.
        OptionsMenuForm cb = new OptionsMenuForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());
        cb.Visible = true;
        cb.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // Only navigation is done here, as the form is already closing.
        this.ToGoWhenBackButtonPressed();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseListForm));
        this.SuspendLayout();
        base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ClientSize = new System.Drawing.Size(881, 606);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65831457);
        base.ShowIcon = false;
        this.Text = StringDecoder.GetString(65831457);
        this.ResumeLayout(false);
    }
}
