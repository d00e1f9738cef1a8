/*
 * Lists the dealer features available to the current user and lets the user open one in a details
 * form or go to a new message form. The constructor fetches the features, fills the list view, and
 * wires the back, add and details buttons, with a double-click on the list sent to the details
 * handler. Each forward step builds the next form from the same user, main menu and current
 * position and size, shows it, then closes this form. Back and the window cross return to the
 * stored main menu form instead of building a new one.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Text;

using ClassDefinitions;

using ObsaLin;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls;

using JalvaVel;

using DigPilotLanguage.Properties;

using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;

using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class DealerFeaturesForm : DorneLiaStandardForm
{
    private ListViewDP listView;

    private ButtonDP buttonBack;
    private ButtonDP buttonAdd;
    private ButtonDP buttonDetails;
    private IContainer components;

    public DealerFeaturesForm(UserClass theUser, DorneLiaStandardForm theMenuForm, FormSizeAndLocationInformation theSize)
        : base(theUser, theMenuForm, theSize)
    {
        this.Text = WordsDP.FormNames_FeaturesForm;
        FeaturesClass[] arrayWithFeatures = new FeaturesClass[0];
        // The empty array is replaced at once by the fetched features. buttonDetails_Click casts
        // each item's Tag back to FeaturesClass, so the items added here must carry their feature
        // in Tag.
        arrayWithFeatures = FeaturesOperations.GetAllDealerFeaturesForUser(this.UserClass);
        this.listView = new ListViewDP(this, false);
        this.listView.AddItems(arrayWithFeatures);

        this.buttonBack = Buttons.GetBackButton(this);
        this.buttonBack.Click += new EventHandler(this.buttonBack_Click);

        this.buttonAdd = Buttons.GetAddButton(this);
        this.buttonAdd.Click += new EventHandler(buttonAdd_Click);

        this.buttonDetails = Buttons.GetDetailsButton(this);
        this.buttonDetails.Click += new EventHandler(buttonDetails_Click);

        // Double-clicking a row behaves exactly like pressing details, including the
        // single-selection check.
        listView.DoubleClick += new EventHandler(
            delegate(object o, EventArgs e)
            {
                this.buttonDetails_Click(o, e);
            });
    }

    private void buttonDetails_Click(object sender, EventArgs e)
    {
        // Exactly one selected row is required. With zero or several rows selected, the
        // nothing-selected message is shown and this form stays open.
        if (this.listView.SelectedIndices.Count == 1)
        {
            using (SqlConnection sQL = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                sQL.Open();
                FeaturesClass theFeatures = (FeaturesClass)this.listView.Items[this.listView.SelectedIndices[0]].Tag;
                ProgressWatcher pw = new ProgressWatcher();
                // The body is loaded on demand through the connection opened above, before the
                // details form receives the feature. Passing by ref lets the call replace the
                // local instance.
                FeaturesOperations.AddBodyToFeatures(ref theFeatures, this.UserClass, sQL);
                // and then open the details form
                FeatureDetailsForm frm = new FeatureDetailsForm(
                    this.UserClass,
                    this.MainMenuForm,
                    this.GetPositionAndSize(),
                    theFeatures);
                frm.Visible = true;
                frm.Activate();
            }
            // Close runs after the using block has disposed the connection, and only on the
            // one-row path.
            this.Close();
        }
        else
        {
            MessageBoxDP mDP = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            mDP.ShowDialog();
        }
    }

    private void buttonAdd_Click(object sender, EventArgs e)
    {
        NewMessageForm frm = new NewMessageForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
        this.Close();
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        this.ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // Back reuses the existing main menu instance rather than creating a form. The menu is
        // re-enabled as well as shown.
        DorneLiaStandardForm frm = this.MainMenuForm;
        frm.Visible = true;
        frm.Activate();
        frm.Enabled = true;
    }

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyManagementForm));
        this.SuspendLayout();
        // 
        // DealerFeaturesForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65834216);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65834216);
        this.ResumeLayout(false);
    }
}
