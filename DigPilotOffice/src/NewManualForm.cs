/*
 * Collects metadata for a manual file chosen elsewhere and stores the file together with it. The
 * constructor only remembers the path. Controls are built in the Load handler, which shows the
 * file name and extension as labels and fills combo boxes with system cultures, product types and
 * manual types. Save reads the three selections back by index and builds a ManualClass tagged with
 * the uploader's ID. It passes that object and the path to ManualOperations.StoreManual, then
 * moves to a fresh ManualsForm. Back and the window cross also open a new ManualsForm.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.IO;

using ClassDefinitions;

using ObsaLin;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls;

using JalvaVel;

using DigPilotLanguage;
using DigPilotLanguage.Properties;

using DigPilotIOMethods;
using DigPilotIOMethods.ProgressbarHelper;

using DigPilot.DatabaseOperationsDigPilotCloud;

public sealed class NewManualForm : DorneLiaStandardForm
{
    #region Fields
    private LabelDP labelName;
    private LabelDP labelNameValue;
    private LabelDP labelFileType;
    private LabelDP labelFileTypeValue;
    private LabelDP labelLanguage;
    private ComboBoxDP comboBoxLanguage;
    private LabelDP labelProduct;
    private ComboBoxDP comboBoxProduct;
    private LabelDP labelManualType;
    private ComboBoxDP comboBoxManualType;
    private ButtonDP buttonBack;
    private ButtonDP buttonSave;

    private String _filePath;
    private PanelDP panelInfo;
    private IContainer components;
    #endregion

    public NewManualForm(UserClass theUser, DorneLiaStandardForm theMenuForm, FormSizeAndLocationInformation theSize, String file)
        : base(theUser, theMenuForm, theSize)
    {
        // The Load handler splits this path into name and extension, and Save passes the full path
        // to storage.
        this._filePath = file;

        // Controls are created in Load rather than in the constructor, so every control field
        // stays null until the form is first loaded.
        this.Load += new EventHandler(NewManualForm_Load);
    }

    private void NewManualForm_Load(object sender, EventArgs e)
    {
        this.Text = WordsDP.FormNames_NewManual;

        this.panelInfo = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

        // The last argument is the row inside panelInfo, so the five label/value pairs stack in
        // rows 1 to 5 in this order.
        LocationAndSizeMethods.SetInputControls(out this.labelName, out this.labelNameValue, this.panelInfo, 1);
        LocationAndSizeMethods.SetInputControls(out this.labelFileType, out this.labelFileTypeValue, this.panelInfo, 2);
        LocationAndSizeMethods.SetInputControls(out this.labelLanguage, out this.comboBoxLanguage, this.panelInfo, 3);
        LocationAndSizeMethods.SetInputControls(out this.labelProduct, out this.comboBoxProduct, this.panelInfo, 4);
        LocationAndSizeMethods.SetInputControls(out this.labelManualType, out this.comboBoxManualType, this.panelInfo, 5);

        this.labelName.Text = WordsDP.Name;
        // For a path ending in "Guide.pdf", the name label shows "Guide" and the type label shows
        // ".pdf", because Path.GetExtension keeps the leading dot.
        this.labelNameValue.Text = Path.GetFileNameWithoutExtension(this._filePath);
        this.labelFileType.Text = WordsDP.Type;
        this.labelFileTypeValue.Text = Path.GetExtension(this._filePath);

        this.labelLanguage.Text = WordsDP.Language;
        CultureInfo[] cultures = LanguageMethods.GetAllCulturesInSystem();
        // Only the culture whose name matches the thread's UI culture is preselected. If none
        // matches, nothing here sets the index, and Save refuses a negative one.
        for (int i = 0; i < cultures.Length; i++)
        {
            this.comboBoxLanguage.AddItem(cultures[i]);
            if (cultures[i].Name == Thread.CurrentThread.CurrentUICulture.Name)
                this.comboBoxLanguage.SelectedIndex = i;
        }

        this.labelProduct.Text = WordsDP.Product;
        foreach (ManualClass.ProductType productType in Enum.GetValues(typeof(ManualClass.ProductType)))
            this.comboBoxProduct.AddItem(productType);
        // Product and manual type both start on their first enum value, so Save indexes them
        // without a check.
        this.comboBoxProduct.SelectedIndex = 0;

        this.labelManualType.Text = WordsDP.Type;
        foreach (ManualClass.TypeOfManual manualType in Enum.GetValues(typeof(ManualClass.TypeOfManual)))
            this.comboBoxManualType.AddItem(manualType);
        this.comboBoxManualType.SelectedIndex = 0;

        this.buttonBack = Buttons.GetBackButton(this);
        this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
        // BringToFront raises each button above controls created earlier in Load, such as
        // panelInfo.
        this.buttonBack.BringToFront();

        this.buttonSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.LabelX);
        this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
        this.buttonSave.BringToFront();
    }

    private void buttonSave_Click(object sender, EventArgs e)
    {
        // Without a picked language there is nothing to store the manual under.
        if (this.comboBoxLanguage.SelectedIndex < 0)
        {
            new MessageBoxDP(WordsDP.NothingSelected, MessageBoxDP.MessageBoxDPButtons.OK).ShowDialog();
            return;
        }
        ManualClass mC = new ManualClass();
        // ObjectArrayOfItems is read at the selected index, so each cast depends on the items
        // having been added in Load with this type. That means CultureInfo here and the enum
        // values below.
        mC.CultureName = ((CultureInfo)this.comboBoxLanguage.ObjectArrayOfItems[this.comboBoxLanguage.SelectedIndex]).Name;
        mC.DigPilotProductType = (ManualClass.ProductType)(this.comboBoxProduct.ObjectArrayOfItems[this.comboBoxProduct.SelectedIndex]);
        // File name and type are taken from the labels filled in Load, not parsed again from the
        // path.
        mC.FileName = this.labelNameValue.Text;
        mC.FileType = this.labelFileTypeValue.Text;
        mC.ManualType = (ManualClass.TypeOfManual)(this.comboBoxManualType.ObjectArrayOfItems[this.comboBoxManualType.SelectedIndex]);
        mC.UserIDOfUploader = this.UserClass.ID;
        // The navigation and Close below run only after StoreManual returns.
        ManualOperations.StoreManual(mC, this._filePath);
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    public override void ToGoWhenBackButtonPressed()
    {
        // A new ManualsForm is built each time, placed at this form's position and size, rather
        // than reusing MainMenuForm.
        ManualsForm frm = new ManualsForm(
            this.UserClass,
            this.MainMenuForm,
            this.GetPositionAndSize());
        frm.Visible = true;
        frm.Activate();
    }

    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The window cross leads to the same ManualsForm as Back. This handler does not call Close
        // itself.
        this.ToGoWhenBackButtonPressed();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualsForm));
        this.SuspendLayout();
        // 
        // NewManualForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1325, 741);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = StringDecoder.GetString(65833714);
        this.ShowIcon = false;
        this.Text = StringDecoder.GetString(65833714);
        this.ResumeLayout(false);
    }
}
