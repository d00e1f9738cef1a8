/*
 * Edits one hardware setup record as rows of a three-column list view, where each row's Tag holds
 * a RowKind naming what the row stands for and a sub-item Tag holds the chosen value or object.
 * AddControls loads dealer companies, hardware setups and users over one database connection. It
 * then builds rows for a name per display culture, the type, the owner company and a part number
 * per dealer, and, for an existing record, its contact persons, sub-units and supporting
 * documents. A click on column 1 opens either the floating text box or a context menu, and the
 * chosen text and Tag are written back into the clicked cell. On save the rows are read back into
 * a fresh HardwareSetupClass, which is stored only when at least one name and one part number are
 * filled in.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Drawing;
using ClassDefinitions;
using ObsaLin.Controls;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls.FormExtensions;
using DigPilotIOMethods;
using DigPilot.DatabaseOperationsDigPilotCloud;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using DigPilotTimeAndPlace.TimeDP;

public sealed class HardwareSetupEditForm : DorneLiaStandardForm
{
    private ButtonDP BackButtonDP;
    private ButtonDP OkButtonDP;
    private ButtonDP btImportProduct;
    private ButtonDP btEditUsers;
    private ButtonDP btEditHardwareSetup;
    private TextBoxDP TextBoxDP;
    private ListViewDP lvProductInformation;
    /// <summary>
    /// Dealer companies the user's company has access rights to; AddControls builds one part-number
    /// row per entry, and the Company menu lists them.
    /// </summary>
    private CompanyClass[] DealerCompanies;
    /// <summary>
    /// Users of the user's company, loaded with the flag true; they fill the context menu of a
    /// contact person row.
    /// </summary>
    private UserClass[] AllUsers;
    /// <summary>
    /// Setups the company has access rights to, offered in the sub-unit context menu after a
    /// leading "No" entry.
    /// </summary>
    private HardwareSetupClass[] AvailableHardwareSetups;
    private HardwareSetupClass.HardwareSetupTypeEnum[] HardwareSetupTypes;
    /// <summary>
    /// Cultures from LanguageMethods.GetCulturesToDisplay; AddControls builds one name row per
    /// culture, in this order.
    /// </summary>
    private CultureInfo[] SwedishEnglishGermanNorwegian;
    /// <summary>
    /// The record being edited, or an empty one for a new record; FillInNameInCulture replaces it
    /// with an object rebuilt from the rows, and that object is what gets saved.
    /// </summary>
    private HardwareSetupClass HardwareMachineOld;
    /// <summary>
    /// Row and column of the last clicked cell, shared by the mouse click handler, the text box
    /// LostFocus handler and the context menu handler, so each edit goes to the cell clicked last.
    /// </summary>
    private ListViewItem SelectedListViewItem;
    private Int32 SelectedSubItemIndex;
    /// <summary>
    /// RowKind of the last clicked row; cmsItemClicked checks it to tell a type choice from other
    /// menu choices.
    /// </summary>
    private RowKind SelectedProductEnum;
    private IContainer components;

    #region Constructors
    /// <summary>
    /// Type last picked from the Type menu; FillInNameInCulture copies it into the rebuilt record,
    /// and SetType then overwrites it with the Type row's Tag.
    /// </summary>
    private HardwareSetupClass.HardwareSetupTypeEnum HardwareSetupType = HardwareSetupClass.HardwareSetupTypeEnum.Product;
    /// <summary>
    /// Cleared by GetNamesForProduct or GetPartNumbers when their check fails; OkButtonDP_Click
    /// resets it to true before each save attempt.
    /// </summary>
    private Boolean ValidInformation = true;
    /// <summary>
    /// True unless the record-taking constructor ran; AddControls and FillInNameInCulture branch on
    /// it.
    /// </summary>
    private Boolean NewProduct = true;

    /// <summary>
    /// Opens an existing record; NewProduct must be set before AddControls, since AddControls uses
    /// it to choose the company row and whether to list contact persons, sub-units and documents.
    /// </summary>
    public HardwareSetupEditForm(UserClass InUserClass, DorneLiaStandardForm InMainMenuForm,
        FormSizeAndLocationInformation InFormSizeAndLocationInformation, HardwareSetupClass InProduct)
        : base(InUserClass, InMainMenuForm, InFormSizeAndLocationInformation)
    {
        this.NewProduct = false;
        this.HardwareMachineOld = InProduct;
        this.AddControls();
    }

    /// <summary>
    /// Opens a new record; the empty HardwareSetupClass supplies the name and part number values
    /// shown in the new rows.
    /// </summary>
    public HardwareSetupEditForm(UserClass InUserClass, DorneLiaStandardForm InMainMenuForm,
            FormSizeAndLocationInformation InFormSizeAndLocationInformation)
        : base(InUserClass, InMainMenuForm, InFormSizeAndLocationInformation)
    {
        this.HardwareMachineOld = new HardwareSetupClass();
        this.AddControls();
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// Builds the list view, the hidden edit text box and the buttons, loads the lookup arrays from
    /// the database and fills every row from HardwareMachineOld; the click handlers depend on the
    /// arrays and row Tags set up here.
    /// </summary>
    private void AddControls()
    {
        this.SwedishEnglishGermanNorwegian = LanguageMethods.GetCulturesToDisplay();

        this.lvProductInformation = new ListViewDP(this, false);
        // The first two columns each take a third of the list width, for example 600 pixels gives
        // 200 and 200.
        Int32 WidthOfColumn = (Int32)Math.Round(this.lvProductInformation.Width / 3.0, 0);
        this.lvProductInformation.Columns.Add(string.Empty, WidthOfColumn, HorizontalAlignment.Left);
        this.lvProductInformation.Columns.Add(string.Empty, WidthOfColumn, HorizontalAlignment.Left);
        // Width -2 auto-sizes this last column to fill the space left over.
        this.lvProductInformation.Columns.Add(string.Empty, -2, HorizontalAlignment.Left);

        // Starts at a placeholder rectangle; NameInCultureSubItemClick moves and sizes it over the
        // clicked cell before showing it.
        this.TextBoxDP = new TextBoxDP(this, new Rectangle(0, 0, 100, 100), this.lvProductInformation.Font);
        this.TextBoxDP.Visible = false;
        // Leaving the text box is what commits its text into the cell, through TextEntered.
        this.TextBoxDP.LostFocus += new EventHandler(this.TextEntered);

        // All three loads share one open connection, which the using block closes once they are
        // done.
        using (SqlConnection Connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
        {
            Connection.Open();

            this.DealerCompanies
                = CompanyOperations.GetAllDealerCompaniesWhereCompanyHaveAccessrights(this.UserClass.CompanyID, Connection);

            this.AvailableHardwareSetups
                = HardwareOperations.GetAllHardwareSetupsWhereCompanyHaveAccessrights(Thread.CurrentThread.CurrentUICulture.Name, this.UserClass.CompanyID, Connection);

            this.AllUsers = CompanyOperations.GetAllUsersInCompany(this.UserClass.CompanyID, true, Connection);
        }

        // One name row per culture; the culture name kept in SubItems[0].Tag becomes the key in
        // NameCulture when the form is saved.
        for (Int32 i = 0; i < this.SwedishEnglishGermanNorwegian.Length; i++)
        {
            String[] SubItemStrings = new String[3];
            SubItemStrings[0] = WordsDP.Name;
            SubItemStrings[1] = this.HardwareMachineOld.GetNameCulture(this.SwedishEnglishGermanNorwegian[i].Name);
            SubItemStrings[2] = this.SwedishEnglishGermanNorwegian[i].DisplayName;

            ListViewItem NewListViewItem = new ListViewItem(SubItemStrings);
            NewListViewItem.Tag = RowKind.NameInCulture;
            NewListViewItem.SubItems[0].Tag = this.SwedishEnglishGermanNorwegian[i].Name;

            this.lvProductInformation.Items.Add(NewListViewItem);
        }

        String[] TypeSubItemString = new String[3];
        TypeSubItemString[0] = WordsDP.Type;
        TypeSubItemString[1] = LanguageMethods.GetString(this.HardwareMachineOld.HardwareSetupType);
        TypeSubItemString[2] = String.Empty;

        ListViewItem TypeListViewItem = new ListViewItem(TypeSubItemString);
        TypeListViewItem.Tag = RowKind.Type;
        // The enum value in SubItems[1].Tag, not the shown text, is what SetType reads back.
        TypeListViewItem.SubItems[1].Tag = this.HardwareMachineOld.HardwareSetupType;

        this.lvProductInformation.Items.Add(TypeListViewItem);

        // A new record shows the user's own company name, while an existing record shows and keeps
        // its stored owner.
        if (this.NewProduct)
        {
            String[] CompanySubItemStrings = new String[3];
            CompanySubItemStrings[0] = WordsDP.Company;
            CompanySubItemStrings[1] = this.UserClass.CompanyName;
            CompanySubItemStrings[2] = String.Empty;

            ListViewItem CompanyListViewItem = new ListViewItem(CompanySubItemStrings);
            CompanyListViewItem.Tag = RowKind.Company;

            // Starts from the first dealer and switches to any dealer whose ID matches the user's
            // company; with no match the first dealer is kept as the Tag even though the text
            // shows the user's company name.
            CompanyClass OwnCompany = this.DealerCompanies[0];
            for (Int32 i = 0; i < this.DealerCompanies.Length; i++)
                if (this.UserClass.CompanyID == this.DealerCompanies[i].ID)
                    OwnCompany = this.DealerCompanies[i];

            CompanyListViewItem.SubItems[1].Tag = OwnCompany;

            this.lvProductInformation.Items.Add(CompanyListViewItem);
        }
        else // isn't a new product
        {
            String[] CompanySubItemStrings = new String[3]; //Tillverkarens namn
            CompanySubItemStrings[0] = WordsDP.Company;
            CompanySubItemStrings[1] = this.HardwareMachineOld.CompanyOwner.Name;
            CompanySubItemStrings[2] = String.Empty;

            ListViewItem CompanyListViewItem = new ListViewItem(CompanySubItemStrings);
            CompanyListViewItem.Tag = RowKind.Company;
            CompanyListViewItem.SubItems[1].Tag = this.HardwareMachineOld.CompanyOwner;

            this.lvProductInformation.Items.Add(CompanyListViewItem);
        }

        // One part-number row per dealer, e.g. three dealers give three rows; the dealer in
        // SubItems[0].Tag supplies the ID key in GetPartNumbers.
        for (Int32 i = 0; i < this.DealerCompanies.Length; i++)
        {
            String[] SubItemStrings = new String[3];
            SubItemStrings[0] = WordsDP.PartNumber;
            SubItemStrings[1] = this.HardwareMachineOld.GetPartNumber(this.DealerCompanies[i]);
            SubItemStrings[2] = this.DealerCompanies[i].Name;

            ListViewItem NewListViewItem = new ListViewItem(SubItemStrings);
            NewListViewItem.Tag = RowKind.PartNumber;
            NewListViewItem.SubItems[0].Tag = this.DealerCompanies[i];
            this.lvProductInformation.Items.Add(NewListViewItem);
        }

        // Only an existing record has contact persons, sub-units and documents to list.
        if (this.NewProduct == false)
        {
            this.AddUsers(this.HardwareMachineOld.ContactPersons.ToArray());

            this.AddSubUnits(this.HardwareMachineOld.SubUnits.ToArray());

            this.AddSupportingDocuments(this.HardwareMachineOld.SupportingDocuments);
        }

        this.BackButtonDP = Buttons.GetBackButton(this);
        this.BackButtonDP.Click += new EventHandler(this.BackButtonDP_Click);

        this.OkButtonDP = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.CloseFormAfter);
        this.OkButtonDP.Click += new EventHandler(this.OkButtonDP_Click);

        this.btImportProduct = Buttons.GetImportButton(this);
        this.btImportProduct.Click += new EventHandler(this.btImportProduct_Click);

        this.btEditHardwareSetup = Buttons.GetHardwareSetupButton(this);
        this.btEditHardwareSetup.Click += new EventHandler(this.btEditHardwareSetup_Click);

        this.btEditUsers = Buttons.GetUserButton(this);
        this.btEditUsers.Click += new EventHandler(this.btEditUsers_Click);

        // Column clicks drive all editing; see lvProductInformation_MouseClick.
        this.lvProductInformation.MouseClick += new MouseEventHandler(this.lvProductInformation_MouseClick);
    }

    /// <summary>
    /// Opens the contact person picker and appends one row per selected user; on any result other
    /// than OK nothing is added, and earlier rows stay, so picking a user again gives a second row.
    /// </summary>
    private void btEditUsers_Click(Object sender, EventArgs e)
    {
        ContactPersonSelectionForm UserSelectionForm = new ContactPersonSelectionForm(this.UserClass, this.MainMenuForm, this.GetPositionAndSize());

        DialogResult UserSelectionFormDialogResult = UserSelectionForm.ShowDialog();
        if (UserSelectionFormDialogResult != DialogResult.OK)
            return;

        //Add users
        this.AddUsers(UserSelectionForm.SelectedUsers);

        //Close form
        UserSelectionForm.Close();
    }

    /// <summary>
    /// Appends one ContactPersons row per user, with the user object in SubItems[1].Tag, where
    /// cmsItemClicked writes and SetContactPersonsForProduct reads.
    /// </summary>
    private void AddUsers(UserClass[] InContactPersons)
    {
        for (Int32 i = 0; i < InContactPersons.Length; i++)
        {
            ListViewItem NewListViewItem;

            String[] SubItemStrings = new String[3];
            SubItemStrings[0] = WordsDP.ContactPersons;
            SubItemStrings[1] = InContactPersons[i].Username;
            SubItemStrings[2] = InContactPersons[i].CompanyName;

            NewListViewItem = new ListViewItem(SubItemStrings);
            NewListViewItem.Tag = RowKind.ContactPersons;
            NewListViewItem.SubItems[1].Tag = InContactPersons[i];
            this.lvProductInformation.Items.Add(NewListViewItem);
        }
    }

    /// <summary>
    /// Opens the hardware setup picker and appends the chosen setups as sub-unit rows; cancelling
    /// changes nothing.
    /// </summary>
    private void btEditHardwareSetup_Click(Object sender, EventArgs e)
    {
        HardwareSetupSelectionForm SubUnitSelectionForm
            = new HardwareSetupSelectionForm(base.UserClass, base.MainMenuForm, GetPositionAndSize());

        DialogResult SubUnitSelectionFormDialogResult = SubUnitSelectionForm.ShowDialog();
        if (SubUnitSelectionFormDialogResult != DialogResult.OK)
            return;

        // The selection is taken before the picker is closed.
        HardwareSetupClass[] SubUnits = SubUnitSelectionForm.SelectedHardwareSetups;

        SubUnitSelectionForm.Close();

        this.AddSubUnits(SubUnits);
    }

    /// <summary>
    /// Appends one SubUnit row per setup, with the setup in SubItems[1].Tag and its owner company
    /// name in the third column.
    /// </summary>
    private void AddSubUnits(HardwareSetupClass[] InSubUnits)
    {
        for (Int32 i = 0; i < InSubUnits.Length; i++)
        {
            ListViewItem NewListViewItem;

            String[] SubItemStrings = new String[3];
            SubItemStrings[0] = WordsDP.HardwareSetup;
            SubItemStrings[1] = InSubUnits[i].DisplayName;
            SubItemStrings[2] = InSubUnits[i].CompanyOwner.Name;

            NewListViewItem = new ListViewItem(SubItemStrings);
            NewListViewItem.SubItems[1].Tag = InSubUnits[i];
            NewListViewItem.Tag = RowKind.SubUnit;

            this.lvProductInformation.Items.Add(NewListViewItem);
        }
    }
    #endregion Methods

    #region btImportProduct_Click
    /// <summary>
    /// Turns each file chosen in a multi-select dialog into a new document row; the bytes are read
    /// only on save.
    /// </summary>
    private void btImportProduct_Click(object sender, EventArgs e)
    {
        OpenFileDialog OpenFileDialog = new OpenFileDialog();
        OpenFileDialog.Multiselect = true;

        DialogResult OpenFileDialogResult = OpenFileDialog.ShowDialog();
        if (OpenFileDialogResult != DialogResult.OK)
            return;

        List<FileInfoClass> SupportingDocuments = new List<FileInfoClass>();

        for (Int32 i = 0; i < OpenFileDialog.FileNames.Length; i++)
        {
            FileInfoClass SupportingDocument = new FileInfoClass();

            SupportingDocument.FileName = OpenFileDialog.FileNames[i];
            SupportingDocument.IsNew = true;
            // Stored as UTC; AddSupportingDocuments shows it as local time.
            SupportingDocument.TimeUpLoaded = new DateTimeDP(DateTime.Now.ToUniversalTime());

            SupportingDocuments.Add(SupportingDocument);
        }

        this.AddSupportingDocuments(SupportingDocuments);
    }

    /// <summary>
    /// Appends one row per document, showing only the file name; the FileInfoClass sits in
    /// SubItems[0].Tag for the save step.
    /// </summary>
    private void AddSupportingDocuments(List<FileInfoClass> InFileInformation)
    {
        for (Int32 j = 0; j < InFileInformation.Count; j++)
        {
            ListViewItem NewListViewItem;

            String[] SubItemStrings = new String[3];
            SubItemStrings[0] = WordsDP.SupportingDocument;
            SubItemStrings[1] = Path.GetFileName(InFileInformation[j].FileName);
            SubItemStrings[2] = InFileInformation[j].TimeUpLoaded.LocalDateTime.ToString();

            NewListViewItem = new ListViewItem(SubItemStrings);
            NewListViewItem.Tag = RowKind.SupportingDocument;
            NewListViewItem.SubItems[0].Tag = InFileInformation[j];

            this.lvProductInformation.Items.Add(NewListViewItem);
        }
    }
    #endregion btImportProduct_Click

    #region TextBoxDP_LostFocus
    void TextEntered(object sender, EventArgs e)
    {
        // Writes into whichever cell was clicked last. SelectedListViewItem and
        // SelectedSubItemIndex are set by the mouse click that opened the text box.
        this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Text = this.TextBoxDP.Text;
        this.TextBoxDP.Visible = false;
    }
    #endregion TextBoxDP_LostFocus

    #region lvProductInformation_MouseClick
    /// <summary>
    /// Finds the row and column under the mouse, remembers them for the edit handlers, then
    /// dispatches by row kind; a click below the last row finds no item and is ignored.
    /// </summary>
    void lvProductInformation_MouseClick(object sender, MouseEventArgs e)
    {
        ListViewItem SelectedRow = this.lvProductInformation.GetItemAt(e.X, e.Y);

        if (SelectedRow != null) // a row is selected
        {
            ListViewHitTestInfo info = this.lvProductInformation.HitTest(e.Location);

            // Column index of the clicked cell, e.g. 1 for the value column that every editable
            // row uses.
            Int32 iSelectedSubItem = info.Item.SubItems.IndexOf(info.SubItem);

            this.SelectedListViewItem = SelectedRow;
            this.SelectedSubItemIndex = iSelectedSubItem;

            this.lvProductInformation_MouseClick(e, info.SubItem);
        }
    }

    /// <summary>
    /// Chooses the editor from the row's RowKind; each kind reacts only to column 1, and a click on
    /// another column of most kinds disposes any open context menu.
    /// </summary>
    private void lvProductInformation_MouseClick(MouseEventArgs e, ListViewItem.ListViewSubItem SelectedListViewSubItem)
    {
        this.SelectedProductEnum = (RowKind)this.SelectedListViewItem.Tag;

        switch (this.SelectedProductEnum)
        {
            case RowKind.NameInCulture:
                if (this.SelectedSubItemIndex != 1)
                {
                    if (this.ContextMenuStrip != null)
                        this.ContextMenuStrip.Dispose();

                    break;
                }
                this.NameInCultureSubItemClick();
                break;
            case RowKind.SubUnit:
                if (this.SelectedSubItemIndex != 1)
                {
                    if (this.ContextMenuStrip != null)
                        this.ContextMenuStrip.Dispose();

                    break;
                }
                // Every menu item is first created in a throwaway ToolStrip and then added to the
                // menu, which moves it there; the "No" entry has no Tag, so picking it leaves a
                // null Tag on the cell.
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = SelectedListViewSubItem;

                ToolStrip NoToolStrip = new ToolStrip();
                NoToolStrip.Items.Add(WordsDP.No);
                this.ContextMenuStrip.Items.Add(NoToolStrip.Items[NoToolStrip.Items.Count - 1]);

                for (Int32 i = 0; i < this.AvailableHardwareSetups.Length; i++)
                {
                    ToolStrip ToolStrip = new ToolStrip();
                    ToolStrip.Items.Add(this.AvailableHardwareSetups[i].DisplayName);
                    ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = this.AvailableHardwareSetups[i];
                    this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);
                }

                this.ContextMenuStrip.Show(this.lvProductInformation, e.Location);
                // The handler writes the picked item's text and Tag into the cell remembered at
                // click time.
                this.ContextMenuStrip.ItemClicked +=
                    new ToolStripItemClickedEventHandler(this.cmsItemClicked);
                break;
            case RowKind.Type:
                if (this.SelectedSubItemIndex != 1)
                {
                    if (this.ContextMenuStrip != null)
                        this.ContextMenuStrip.Dispose();

                    break;
                }
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = SelectedListViewSubItem;

                ToolStrip TypeToolStrip = new ToolStrip();

                // Lists every value of the enum, shown through LanguageMethods.GetString and
                // tagged with the value itself so SetType can read it back.
                Array HardwareSetupTypes = Enum.GetValues(typeof(HardwareSetupClass.HardwareSetupTypeEnum));

                foreach (HardwareSetupClass.HardwareSetupTypeEnum HardwareSetupType in HardwareSetupTypes)
                {
                    TypeToolStrip = new ToolStrip();
                    TypeToolStrip.Items.Add(LanguageMethods.GetString(HardwareSetupType));
                    TypeToolStrip.Items[TypeToolStrip.Items.Count - 1].Tag = HardwareSetupType;
                    this.ContextMenuStrip.Items.Add(TypeToolStrip.Items[TypeToolStrip.Items.Count - 1]);
                }

                this.ContextMenuStrip.Show(this.lvProductInformation, e.Location);
                this.ContextMenuStrip.ItemClicked +=
                    new ToolStripItemClickedEventHandler(this.cmsItemClicked);
                break;

            case RowKind.Company:

                if (this.SelectedSubItemIndex != 1)
                {
                    if (this.ContextMenuStrip != null)
                        this.ContextMenuStrip.Dispose();

                    break;
                }

                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = SelectedListViewSubItem;

                // Lists the dealer companies with each CompanyClass as Tag, which GetCompanyClass
                // later returns as the owner.
                for (Int32 i = 0; i < this.DealerCompanies.Length; i++)
                {
                    ToolStrip ToolStrip = new ToolStrip();
                    ToolStrip.Items.Add(this.DealerCompanies[i].Name);
                    ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = this.DealerCompanies[i];
                    this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);
                }

                this.ContextMenuStrip.Show(this.lvProductInformation, e.Location);
                this.ContextMenuStrip.ItemClicked +=
                    new ToolStripItemClickedEventHandler(this.cmsItemClicked);
                break;

            case RowKind.ContactPersons:
                if (this.SelectedSubItemIndex != 1)
                {
                    if (this.ContextMenuStrip != null)
                        this.ContextMenuStrip.Dispose();
                    break;
                }
                this.ContextMenuStrip = new ContextMenuStripDP();
                this.ContextMenuStrip.Tag = SelectedListViewSubItem;

                // Lists all users of the company; the picked UserClass replaces the one in the
                // clicked contact person cell.
                for (Int32 i = 0; i < this.AllUsers.Length; i++)
                {
                    ToolStrip ToolStrip = new ToolStrip();
                    ToolStrip.Items.Add(this.AllUsers[i].Username);
                    ToolStrip.Items[ToolStrip.Items.Count - 1].Tag = this.AllUsers[i];
                    this.ContextMenuStrip.Items.Add(ToolStrip.Items[ToolStrip.Items.Count - 1]);
                }

                this.ContextMenuStrip.Show(this.lvProductInformation, e.Location);
                this.ContextMenuStrip.ItemClicked +=
                    new ToolStripItemClickedEventHandler(this.cmsItemClicked);
                break;
            // Part numbers are free text, so they reuse the same floating text box as names.
            case RowKind.PartNumber:
                if (this.SelectedSubItemIndex == 1)
                    this.NameInCultureSubItemClick();
                break;
            // Document rows have no editor.
            case RowKind.SupportingDocument:
                break;
        }
    }

    /// <summary>
    /// Lays the text box over the clicked cell with the cell's text, size and place. Cell bounds
    /// are relative to the list view, so the list view's Location is added: a cell at (200, 34) in
    /// a list at (12, 40) puts the box at (212, 74).
    /// </summary>
    private void NameInCultureSubItemClick()
    {
        this.TextBoxDP.BringToFront();
        // A hidden box can't take the focus, so it is shown first.
        this.TextBoxDP.Visible = true;
        this.TextBoxDP.Focus();
        this.TextBoxDP.Text = this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Text;
        this.TextBoxDP.Location = this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Bounds.Location;
        this.TextBoxDP.Location =
                new Point(this.TextBoxDP.Location.X + this.lvProductInformation.Location.X,
                        this.TextBoxDP.Location.Y + this.lvProductInformation.Location.Y);
        this.TextBoxDP.Size = this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Bounds.Size;
        // Capture routes mouse input to the text box while it is open.
        this.TextBoxDP.Capture = true;
    }

    /// <summary>
    /// Copies the picked menu item's text and Tag into the remembered cell; for a Type row the
    /// picked enum value is also kept in HardwareSetupType.
    /// </summary>
    void cmsItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Text = e.ClickedItem.Text;
        this.SelectedListViewItem.SubItems[this.SelectedSubItemIndex].Tag = e.ClickedItem.Tag;

        if (this.SelectedProductEnum == RowKind.Type)
            this.HardwareSetupType = (HardwareSetupClass.HardwareSetupTypeEnum)e.ClickedItem.Tag;
    }
    #endregion lvProductInformation_MouseClick

    #region OkButtonDP_Click
    /// <summary>
    /// Disables the form while rows are read back and checked; on failure it is enabled again and
    /// stays open, otherwise the record is saved, the list form is opened and this form closes.
    /// </summary>
    private void OkButtonDP_Click(object sender, EventArgs e)
    {
        this.ValidInformation = true;

        this.Enabled = false;

        // Rebuilds HardwareMachineOld and sets ValidInformation, so it must run before the check
        // below.
        this.FillInNameInCulture();

        if (this.ValidInformation == false)
        {
            this.Enabled = true;
            return;
        }

        //Save the changes
        HardwareOperations.InsertOrUpdateHardwareSetup(this.HardwareMachineOld);

        //Go back to previous interface and close form
        this.ToGoWhenBackButtonPressed();
        // The list form is opened before this form closes, so the view is handed over first.
        this.Close();
    }

    /// <summary>
    /// Replaces HardwareMachineOld with a new object filled from the rows, so rows removed or
    /// changed in the view are what get saved, not the loaded lists. The ID is carried over only
    /// for an existing record. Both checks run and each shows its own message, so a save with no
    /// name and no part number reports both. HardwareMachineOld is replaced even when a check
    /// fails.
    /// </summary>
    private void FillInNameInCulture()
    {
        Int64 OldHardwareMachineID = this.HardwareMachineOld.ID;
        this.HardwareMachineOld = new HardwareSetupClass(); // creates a new object

        if (this.NewProduct == false)
            this.HardwareMachineOld.ID = OldHardwareMachineID;

        this.HardwareMachineOld.CreatedByUserID = this.UserClass.ID;
        this.HardwareMachineOld.CompanyOwner = this.GetCompanyClass();
        // A first value for the type; SetType below sets the final one from the Type row.
        this.HardwareMachineOld.HardwareSetupType = this.HardwareSetupType;

        this.GetNamesForProduct();

        this.GetPartNumbers();

        this.SetContactPersonsForProduct();

        this.SetSubUnits();

        this.SetType();

        this.AddSupportingDocuments();
    }

    /// <summary>
    /// Collects each document row's FileInfoClass; when its ByteArray has length zero the file is
    /// read from its FileName path so the bytes go with the save.
    /// </summary>
    private void AddSupportingDocuments()
    {
        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.SupportingDocument:
                        this.HardwareMachineOld.SupportingDocuments.Add((FileInfoClass)this.lvProductInformation.Items[i].SubItems[0].Tag);
                        if (this.HardwareMachineOld.SupportingDocuments[this.HardwareMachineOld.SupportingDocuments.Count - 1].ByteArray.Length == 0)
                            this.HardwareMachineOld.SupportingDocuments[this.HardwareMachineOld.SupportingDocuments.Count - 1].ByteArray = FileMethods.ReadAllBytes(this.HardwareMachineOld.SupportingDocuments[this.HardwareMachineOld.SupportingDocuments.Count - 1].FileName);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the Tag of the first Company row, or a CompanyClass built with 0 when the list has
    /// no such row.
    /// </summary>
    private CompanyClass GetCompanyClass()
    {
        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.Company:
                        return (CompanyClass)this.lvProductInformation.Items[i].SubItems[1].Tag;
                }
            }
        }

        return new CompanyClass(0);
    }

    /// <summary>
    /// Adds every part-number row keyed by its dealer's ID, empty texts included, and accepts the
    /// record only if at least one text is not empty.
    /// </summary>
    private void GetPartNumbers()
    {
        Boolean atLeastOnePartNumberSelected = false;

        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.PartNumber:
                        this.HardwareMachineOld.PartNumbers.Add(((CompanyClass)this.lvProductInformation.Items[i].SubItems[0].Tag).ID,
                            this.lvProductInformation.Items[i].SubItems[1].Text);

                        if (!atLeastOnePartNumberSelected && this.lvProductInformation.Items[i].SubItems[1].Text != string.Empty)
                            atLeastOnePartNumberSelected = true;
                        break;
                }
            }
        }

        if (!atLeastOnePartNumberSelected)
        {
            MessageBoxDP InfoBox = new MessageBoxDP(WordsDP.PartNumberMissing, MessageBoxDP.MessageBoxDPButtons.OK);
            InfoBox.ShowDialog();
        }

        // Keeps an earlier failure: false stays false, while true takes this check's result.
        this.ValidInformation = this.ValidInformation == false ? false : atLeastOnePartNumberSelected;
    }

    /// <summary>
    /// Adds the UserClass from column 1 of each contact person row, in row order.
    /// </summary>
    private void SetContactPersonsForProduct()
    {
        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.ContactPersons:
                        this.HardwareMachineOld.ContactPersons.Add((UserClass)this.lvProductInformation.Items[i].SubItems[1].Tag);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Adds the HardwareSetupClass from column 1 of each sub-unit row, in row order.
    /// </summary>
    private void SetSubUnits()
    {
        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind) // it's a RowKind
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.SubUnit:
                        this.HardwareMachineOld.SubUnits.Add((HardwareSetupClass)this.lvProductInformation.Items[i].SubItems[1].Tag);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Takes the type from the Type row's Tag; with more than one such row the last would win.
    /// </summary>
    private void SetType()
    {
        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.Type:
                        this.HardwareMachineOld.HardwareSetupType = (HardwareSetupClass.HardwareSetupTypeEnum)this.lvProductInformation.Items[i].SubItems[1].Tag;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Stores each non-empty name under its culture name and fails the check when every name is
    /// empty.
    /// </summary>
    private void GetNamesForProduct()
    {
        Boolean atLeastOneNameSelected = false;

        for (Int32 i = 0; i < this.lvProductInformation.Items.Count; i++)
        {
            if (this.lvProductInformation.Items[i].Tag is RowKind)
            {
                RowKind TagAsProduct = (RowKind)this.lvProductInformation.Items[i].Tag;

                switch (TagAsProduct)
                {
                    case RowKind.NameInCulture:
                        // Empty names are skipped, so only cultures that were filled in are
                        // stored.
                        if (this.lvProductInformation.Items[i].SubItems[1].Text != string.Empty)
                        {
                            this.HardwareMachineOld.NameCulture.Add(
                            (String)this.lvProductInformation.Items[i].SubItems[0].Tag,
                            this.lvProductInformation.Items[i].SubItems[1].Text);

                            atLeastOneNameSelected = true;
                        }

                        break;
                }
            }
        }

        if (!atLeastOneNameSelected)
        {
            MessageBoxDP InfoBox = new MessageBoxDP(WordsDP.NameNeedToBeFilledIn, MessageBoxDP.MessageBoxDPButtons.OK);
            InfoBox.ShowDialog();
        }

        // Keeps an earlier failure: false stays false, while true takes this check's result.
        this.ValidInformation = this.ValidInformation == false ? false : atLeastOneNameSelected;
    }
    #endregion OkButtonDP_Click

    #region BackButton Clicked
    /// <summary>
    /// Leaves without saving: opens the list form, then closes this one.
    /// </summary>
    private void BackButtonDP_Click(object sender, EventArgs e)
    {
        this.ToGoWhenBackButtonPressed();

        this.Close();
    }

    /// <summary>
    /// Function to be called when back button is pressed
    /// in this form. This operation is sometimes called from 
    /// outside
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        // A new list form each time, with this form's position and size.
        HardwareSetupListForm HardwareSetupListForm
             = new HardwareSetupListForm(this.UserClass,
             this.MainMenuForm, this.GetPositionAndSize());

        HardwareSetupListForm.Visible = true;
        HardwareSetupListForm.Activate();
    }
    /// <summary>
    /// Function to implement the system when the user presses 
    /// the cross at this form
    /// </summary>
    /// <param name="e"></param>
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The window's close cross leads to the same list form as the back button.
        this.ToGoWhenBackButtonPressed();
    }
    #endregion BackButton Clicked

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Frees designer components, if any, before the base form cleanup.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyDetailForm));
        this.SuspendLayout();
        // 
        // ProductInformationForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(781, 581);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "ProductInformationForm";
        this.ShowIcon = false;
        this.Text = "ProductInformationForm";
        this.ResumeLayout(false);

    }

    #endregion
    /// <summary>
    /// Marker kept in each row's Tag; every read-back loop and the click dispatch switch on it to
    /// know what the row and its sub-item Tags hold.
    /// </summary>
    private enum RowKind
    {
        NameInCulture,
        SubUnit,
        Company,
        PartNumber,
        SupportingDocument,
        ContactPersons,
        Type
    }
}
