/*
 * Shows the dealer news for the current user and opens a single item in full. The list is filled
 * once in the constructor, and each row keeps its NewsClass in Tag. Details and double-click load
 * that item's body over an open database connection, hand it to ViewNewsForm and close this form.
 * Add opens the compose form and is shown only to the user with ID 1. Back and the cross return to
 * the existing main menu rather than building a new one.
 */
using System.Windows.Forms;
using ObsaLin.Controls;
using DigPilot.DatabaseOperationsDigPilotCloud;
using ClassDefinitions;
using ObsaLin;
using ObsaLin.Controls.Forms;
using DigPilotLanguage.Properties;
using System.Data.SqlClient;

public sealed class NewsForm : DorneLiaStandardForm
{
    #region Fields

    private ListViewDP _listViewDPNewsform;
    private ButtonDP _buttonDPBack;
    private ButtonDP _buttonDPAdd;
    private ButtonDP _buttonDPDetails;

    private System.ComponentModel.IContainer components;

    #endregion

    #region Constructors

    public NewsForm(UserClass UserClass, DorneLiaStandardForm MainMenuForm, FormSizeAndLocationInformation FormSizeAndLocationInformation)
        : base(UserClass, MainMenuForm, FormSizeAndLocationInformation)
    {
        Text = WordsDP.FormNames_NewsForm;

        #region News

        NewsClass[] NewsClassArray = new NewsClass[0];

        NewsClassArray = NewsOperations.GetAllDealerNewsForUser(UserClass);

        _listViewDPNewsform = new ListViewDP(this, false);
        _listViewDPNewsform.AddItems(NewsClassArray);

        #endregion

        #region BackButton

        _buttonDPBack = Buttons.GetBackButton(this);
        _buttonDPBack.Click += new System.EventHandler(this._buttonDPBack_Click);

        #endregion

        #region AddButton

        _buttonDPAdd = Buttons.GetAddButton(this);
        _buttonDPAdd.Click += new System.EventHandler(this._buttonDPAdd_Click);

        #endregion

        #region DetailsButton

        _buttonDPDetails = Buttons.GetDetailsButton(this);
        _buttonDPDetails.Click += new System.EventHandler(this._buttonDPDetails_Click);

        #endregion

        _listViewDPNewsform.DoubleClick += new System.EventHandler(this._listViewDPNewsform_DoubleClick);
        // Only the user whose ID is 1 keeps the Add button; for every other ID it is hidden.
        if (UserClass.ID != 1)
        {
            _buttonDPAdd.Visible = false;
        }
    }

    #endregion
    #region EventHandler
    void _listViewDPNewsform_DoubleClick(object sender, System.EventArgs e)
    {
        // Passes the list's own sender and arguments on to the Details handler.
        _buttonDPDetails_Click(sender, e);
    }

    private void _buttonDPDetails_Click(object sender, System.EventArgs e)
    {

        // Needs exactly one selected row; with none or several selected, the nothing-selected
        // message is shown instead.
        if (_listViewDPNewsform.SelectedIndices.Count == 1)
        {
            // The connection is opened here and passed to AddBodyToNews; it is closed when the
            // using block ends, after the viewer is shown.
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            {
                connection.Open();

                NewsClass news = (NewsClass)_listViewDPNewsform.Items[_listViewDPNewsform.SelectedIndices[0]].Tag;
                // The body is loaded into news through ref before the viewer is built, so the
                // viewer receives the filled object.
                NewsOperations.AddBodyToNews(ref news, UserClass, connection);

                ViewNewsForm NewsDetailsForm = new ViewNewsForm(UserClass, MainMenuForm, GetPositionAndSize(), news);
                NewsDetailsForm.Visible = true;
                NewsDetailsForm.Activate();

            }

            // Closes only after the connection has been released.
            Close();
        }
        else
        {
            MessageBoxDP MessageBoxDP_ = new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK);
            MessageBoxDP_.ShowDialog();
        }
    }

    private void _buttonDPAdd_Click(object sender, System.EventArgs e)
    {
        NewsComposeForm newsComposeForm = new NewsComposeForm(UserClass, MainMenuForm, GetPositionAndSize());
        newsComposeForm.Visible = true;
        newsComposeForm.Activate();

        Close();
    }

    private void _buttonDPBack_Click(object sender, System.EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        Close();

    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        ToGoWhenBackButtonPressed();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // The existing main menu form is reused: it is made visible, brought to the front and
        // enabled again.
        MainMenuForm.Visible = true;
        MainMenuForm.Activate();
        MainMenuForm.Enabled = true;
    }
    #endregion

    #region Visual Studio Generated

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
        // AllDealersForm
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Name = "AllDealersForm";
        this.ShowIcon = false;
        this.Text = "AllDealersForm";


        this.ResumeLayout(false);

    }

    #endregion
}
