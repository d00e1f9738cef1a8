/*
 * Edits one code list: a name plus rows of codes grouped by category, shown in listViewDPCodeList
 * with each row's Tag holding its SingleCodeList. Rows are added or edited in an EditCodeForm
 * dialog, categories are renamed across all rows from a right-click menu, and the whole list can
 * be replaced from or written to a CSV file. Saving runs the Validating handlers through the
 * isEverythingOk flag, rebuilds codeListClass from the view, and inserts or updates it in the
 * cloud database for the company. Back, the cross and a successful save all show formToReturnTo
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObsaLin.Controls;
using ClassDefinitions;
using ObsaLin.Controls.Forms;

public sealed partial class CodeListEntryForm : InputToListViewWithComboForm
{
    /// <summary>
    /// True when the list is inserted rather than updated; Save can switch it to true when an
    /// existing list is renamed.
    /// </summary>
    private bool isNew;
    private CompanyClass companyClass;
    private CodeListClass codeListClass;
    /// <summary>
    /// Combo box that receives a newly saved list; null when the company-ID constructor is used, in
    /// which case Save calls formToReturnTo.CallableFromOtherForms instead.
    /// </summary>
    private ComboBoxDP ownerControl;
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPImport;
    private ButtonDP buttonDPExport;
    /// <summary>
    /// Written by both Validating handlers and reset to true by Save before ValidateChildren; Save
    /// goes ahead only if it is still true afterward.
    /// </summary>
    private bool isEverythingOk;
    /// <summary>
    /// Separate providers let the empty-list error and the name error be shown and cleared
    /// independently.
    /// </summary>
    ErrorProvider errorProviderCodeList = new ErrorProvider();
    ErrorProvider errorProviderName = new ErrorProvider();

    public CodeListEntryForm(UserClass tempUserClass, DorneLiaStandardForm tempMainMenuForm, FormSizeAndLocationInformation tempFormSize,
        DorneLiaStandardForm tempFormToReturnTo, CodeListClass tempCodeList, CompanyClass tempCompany, bool tempIsNew, ref ComboBoxDP tempOwnerControl)
        : base(tempUserClass, tempMainMenuForm, tempFormSize, tempFormToReturnTo)
    {
        // Lets the form's KeyUp see the Tab key even while a child control has focus.
        this.KeyPreview = true;
        //Normal Variables used later on for form:
        ownerControl = tempOwnerControl;
        codeListClass = tempCodeList;
        isNew = tempIsNew;
        companyClass = tempCompany;
        //Form Properties:
        //Add Text:
        Text = DigPilotLanguage.Properties.WordsDP.FormNames_EnterCodeListForm;
        labelDPName.Text = DigPilotLanguage.Properties.WordsDP.Name;
        //Add Click event to left cross/back button:
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
        buttonDPSave.Click += new EventHandler(ButtonDPSave_Click);
        listViewDPCodeList.PopulateListView(tempCodeList);
        textBoxDPName.Text = tempCodeList.Name;
        textBoxDPName.Validating += new System.ComponentModel.CancelEventHandler(TextBoxDPName_Validating);
        KeyUp += new System.Windows.Forms.KeyEventHandler(CodeListEntryForm_KeyUp);
        buttonDPDelete.Click += new EventHandler(buttonDPDelete_Click);
        listViewDPCodeList.SelectedIndexChanged += new EventHandler(ListViewDPView_SelectedIndexChanged);
        listViewDPCodeList.DoubleClick += new EventHandler(listViewDPCodeList_DoubleClick);
        // Delete starts disabled and is enabled by the selection handler once any row is selected.
        buttonDPDelete.Enabled = false;
        listViewDPCodeList.MultiSelect = true;
        //The Main Operations of the form:
        //Components Initializing:
        buttonDPAdd = ObsaLin.Controls.Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);
        listViewDPCodeList.Validating += new System.ComponentModel.CancelEventHandler(ListViewDPCodeList_Validating);
        buttonDPImport = ObsaLin.Controls.Buttons.GetImportButton(this);
        buttonDPImport.Click += new EventHandler(ButtonDPImport_Click);
        buttonDPExport = ObsaLin.Controls.Buttons.GetExportButton(this);
        buttonDPExport.Click += new EventHandler(ButtonDPExport_Click);
    }
    /// <summary>
    /// Same setup as the other constructor, but builds the company from its ID and leaves
    /// ownerControl null.
    /// </summary>
    public CodeListEntryForm(UserClass tempUserClass, DorneLiaStandardForm tempMainMenuForm, FormSizeAndLocationInformation tempFormSize,
        DorneLiaStandardForm tempFormToReturnTo, CodeListClass tempCodeList, long tempCompanyId, bool tempIsNew)
        : base(tempUserClass, tempMainMenuForm, tempFormSize, tempFormToReturnTo)
    {
        this.KeyPreview = true;
        //Normal Variables used later on for form:
        codeListClass = tempCodeList;
        isNew = tempIsNew;
        companyClass = new CompanyClass(tempCompanyId);
        //Form Properties:
        //Add Text:
        Text = DigPilotLanguage.Properties.WordsDP.FormNames_EnterCodeListForm;
        labelDPName.Text = DigPilotLanguage.Properties.WordsDP.Name;
        //Add Click event to left cross/back button:
        buttonDPBack.Click += new EventHandler(buttonDPBack_Click);
        buttonDPSave.Click += new EventHandler(ButtonDPSave_Click);
        listViewDPCodeList.PopulateListView(tempCodeList);
        textBoxDPName.Text = tempCodeList.Name;
        textBoxDPName.Validating += new System.ComponentModel.CancelEventHandler(TextBoxDPName_Validating);
        KeyUp += new System.Windows.Forms.KeyEventHandler(CodeListEntryForm_KeyUp);
        buttonDPDelete.Click += new EventHandler(buttonDPDelete_Click);
        listViewDPCodeList.SelectedIndexChanged += new EventHandler(ListViewDPView_SelectedIndexChanged);
        listViewDPCodeList.DoubleClick += new EventHandler(listViewDPCodeList_DoubleClick);
        buttonDPDelete.Enabled = false;
        listViewDPCodeList.MultiSelect = true;
        //The Main Operations of the form:
        //Components Initializing:
        buttonDPAdd = ObsaLin.Controls.Buttons.GetAddButton(this);
        buttonDPAdd.Click += new EventHandler(ButtonDPAdd_Click);
        listViewDPCodeList.Validating += new System.ComponentModel.CancelEventHandler(ListViewDPCodeList_Validating);
        buttonDPImport = ObsaLin.Controls.Buttons.GetImportButton(this);
        buttonDPImport.Click += new EventHandler(ButtonDPImport_Click);
        buttonDPExport = ObsaLin.Controls.Buttons.GetExportButton(this);
        buttonDPExport.Click += new EventHandler(ButtonDPExport_Click);
    }
    void ButtonDPExport_Click(object sender, EventArgs e)
    {
        FolderBrowserDialog folderDialog = new FolderBrowserDialog();
        folderDialog.Description = DigPilotLanguage.Properties.WordsDP.ChooseFolderToExportTo;
        // Yes and OK are both treated as acceptance; any other result does nothing.
        switch (folderDialog.ShowDialog())
        {
            case DialogResult.Yes:
            case DialogResult.OK:
                // The file takes its name from the name box plus .csv, e.g. the name Sewer writes
                // Sewer.csv inside the chosen folder.
                codeListClass.ExportToCSV(System.IO.Path.Combine(folderDialog.SelectedPath, textBoxDPName.Text + ".csv"));
                MessageBoxDP temp = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.Finished, MessageBoxDP.MessageBoxDPButtons.OK);
                temp.ShowDialog();
                break;
        }
    }
    void ButtonDPImport_Click(object sender, EventArgs e)
    {
        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
        openFileDialog.Multiselect = false;

        switch (openFileDialog.ShowDialog())
        {
            case DialogResult.Yes:
            case DialogResult.OK:
                // The list is emptied before reading. If the import fails, or the file can't be
                // read, codeListClass stays empty while the view keeps its old rows, and saving
                // refills the list from the view.
                codeListClass.ClearCodeList();
                try
                {
                    // Only a true result clears the view and refills it from codeListClass; a
                    // false result or a read error leaves the view's rows as they were.
                    if (codeListClass.ImportFromCSV(System.IO.File.ReadAllLines(openFileDialog.FileName, System.Text.Encoding.Default)))
                    {
                        //Remove current:
                        listViewDPCodeList.Items.Clear();
                        listViewDPCodeList.AddSingleCode(codeListClass);
                    }
                    else
                    {
                        MessageBoxDP failed = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.ImportFailed, MessageBoxDP.MessageBoxDPButtons.OK);
                        failed.ShowDialog();
                    }
                }
                catch (Exception exception) when (exception is System.IO.IOException || exception is UnauthorizedAccessException)
                {
                    MessageBoxDP failed = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.ImportFailed, MessageBoxDP.MessageBoxDPButtons.OK);
                    failed.ShowDialog();
                }
                break;

        }
    }
    private void ListViewDPCodeList_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // At least one row sets the flag true and clears the error; an empty view fails.
        if (listViewDPCodeList.Items.Count > 0)
        {
            isEverythingOk = true;
            errorProviderCodeList.SetError(listViewDPCodeList, string.Empty);
        }
        else
        {
            isEverythingOk = false;
            errorProviderCodeList.SetError(listViewDPCodeList, DigPilotLanguage.Properties.WordsDP.NoItemsExist);
        }
    }

    void ButtonDPAdd_Click(object sender, EventArgs e)
    {
        //Add
        ListViewPressedButNotOnExistingItem();
    }
    private void listViewDPCodeList_DoubleClick(object sender, EventArgs e)
    {
        if (listViewDPCodeList.SelectedIndices.Count == 1)
        {

            ListViewItem selectedEditItem = listViewDPCodeList.Items[listViewDPCodeList.SelectedIndices[0]];
            // The dialog gets the existing category names to choose from and the row by ref, so it
            // may edit the row in place or hand back a different item.
            EditCodeForm editCode = new EditCodeForm(UserClass, MainMenuForm, GetPositionAndSize(), ListViewToGetAllCategoryNamesFrom(), ref selectedEditItem);
            DialogResult result = editCode.ShowDialog();

            // Any result other than OK keeps the row as it was.
            if (result != DialogResult.OK)
            {
                return;
            }
            // When the dialog returned a different item, it replaces the row at the selected
            // position, e.g. with row 2 selected Items[2] becomes the returned item.
            if (listViewDPCodeList.Items[listViewDPCodeList.SelectedIndices[0]] != selectedEditItem)
            {
                listViewDPCodeList.Items[listViewDPCodeList.SelectedIndices[0]] = selectedEditItem;
            }
        }
    }
    void ListViewDPView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Delete works on any number of selected rows, since MultiSelect is on.
        if (listViewDPCodeList.SelectedIndices.Count > 0)
        {
            buttonDPDelete.Enabled = true;
        }
        else
        {
            buttonDPDelete.Enabled = false;
        }
    }
    /// <summary>
    /// Removes the selected rows from the highest index down, so each removal leaves the lower
    /// indices still to visit unchanged; e.g. with rows 1 and 4 selected, row 4 goes first and row
    /// 1 keeps its index.
    /// </summary>
    void buttonDPDelete_Click(object sender, EventArgs e)
    {
        //Marked items:
        for (int i = listViewDPCodeList.SelectedIndices.Count - 1; i >= 0; i--)
        {
            //Loop trough the indices, and remove them one by one from the back forward:
            listViewDPCodeList.Items[listViewDPCodeList.SelectedIndices[i]].Remove();
        }
        listViewDPCodeList.Refresh();
    }

    private void CodeListEntryForm_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyData == Keys.Tab)
        {
            // Tab opens the dialog for a new row, the same as the Add button.
            ListViewPressedButNotOnExistingItem();
        }
    }
    void TextBoxDPName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // An empty name fails. The name is checked against the company's names in the database
        // for a new list and for a renamed one; an existing list that keeps its name skips that
        // check.
        if (textBoxDPName.Text.Length < 1)
        {
            isEverythingOk = false;
            errorProviderName.SetError(textBoxDPName, DigPilotLanguage.Properties.WordsDP.MustBeAtLeastFourCharacters);
        }

        else if (isNew || codeListClass.Name != textBoxDPName.Text)
        {
            // This database query runs each time the name box is validated, on leaving it or
            // during Save.
            if(DigPilot.DatabaseOperationsDigPilotCloud.DocumentationOperations.DoesNameExist(companyClass.ID,textBoxDPName.Text))
            {
                isEverythingOk = false;
                errorProviderName.SetError(textBoxDPName, DigPilotLanguage.Properties.WordsDP.NameExists);
            }
            else
            {
                errorProviderName.SetError(textBoxDPName, string.Empty);
            }
        }
        else
        {
            errorProviderName.SetError(textBoxDPName, string.Empty);
        }
    }
    void ButtonDPSave_Click(object sender, EventArgs e)
    {
        // Reset first so a failure from an earlier attempt doesn't block this save; the Validating
        // handlers run inside ValidateChildren and write the flag.
        isEverythingOk = true;
        this.ValidateChildren();
        if (isEverythingOk)
        {
            // Renaming an existing list asks whether to store it as a new list: Yes makes the save
            // an insert, No keeps it an update under the new name.
            if (codeListClass.Name != textBoxDPName.Text)
            {
                if (!isNew)
                {
                    codeListClass.Name = textBoxDPName.Text;

                    MessageBoxDP msgBox = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.NameChangedMakeNew, MessageBoxDP.MessageBoxDPButtons.YesNo);
                    DialogResult result = msgBox.ShowDialog();
                    if (result == DialogResult.Yes)
                    {
                        isNew = true;
                    }
                }
            }
            // The stored codes are replaced by the view's rows, so deletions and edits made in the
            // view reach codeListClass here.
            codeListClass.ClearCodeList();
            codeListClass.Add(listViewDPCodeList.GetAllCodes());
            if (isNew)
            {
                codeListClass.Name = textBoxDPName.Text;
                if (ownerControl != null)
                {
                    ownerControl.Items.Add(codeListClass);
                    // The new list is appended to the owner combo and selected, e.g. with 3
                    // entries it is added at index 3.
                    ownerControl.SelectedIndex = ownerControl.Items.Count - 1;
                }
            }
            // isNew decides insert versus update; companyClass.ID comes from whichever constructor
            // was used.
            DigPilot.DatabaseOperationsDigPilotCloud.DocumentationOperations.InsertOrUpdateCodeList(companyClass.ID, codeListClass, isNew);
            if (ownerControl == null)
            {
                formToReturnTo.CallableFromOtherForms();
            }
            ToGoWhenBackButtonPressed();
            this.Close();
        }
    }

    /// <summary>
    /// Only a right-click matters: at position 0 it builds a fresh context menu with a single
    /// rename-category entry tagged with the clicked subitem; at any other position it only
    /// disposes the old menu.
    /// </summary>
    public override void ListViewItemPressed(ListViewItem clickedItem, MouseEventArgs clickedMouseButton, int clickedItemRowPosition, ListViewItem.ListViewSubItem clickedTextBox)
    {
        //Reassure that the last right mouseButton containers are closed:
        if (clickedMouseButton.Button == MouseButtons.Right)
        {
            if (clickedItemRowPosition == 0)
            {
                //Using old control
                if (this.ContextMenuStrip != null)
                {
                    // The previous menu is disposed before each new one is built.
                    this.ContextMenuStrip.Dispose();
                }
                ToolStrip _toolStrip = new ToolStrip();
                _toolStrip.Items.Add(DigPilotLanguage.Properties.WordsDP.ChangeCategoryName);
                _toolStrip.Items[0].Tag = clickedTextBox;
                this.ContextMenuStrip = new ObsaLin.Controls.FormExtensions.ContextMenuStripDP();
                // The entry is built on a throwaway ToolStrip and moved into the context menu.
                this.ContextMenuStrip.Items.AddRange(_toolStrip.Items);
                this.ContextMenuStrip.Show(listViewDPCodeList, clickedMouseButton.Location);
                this.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;

            }
            else
            {
                if (this.ContextMenuStrip != null)
                {
                    this.ContextMenuStrip.Dispose();
                }
            }
        }
    }
    void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        // The entry is recognised by its text, the localized rename-category word.
        if (e.ClickedItem.Text == DigPilotLanguage.Properties.WordsDP.ChangeCategoryName)
        {
            string stringToChange = ((ListViewItem.ListViewSubItem)e.ClickedItem.Tag).Text;
            ChangeTextForm changeText = new ChangeTextForm(UserClass, MainMenuForm, GetPositionAndSize(), stringToChange);
            DialogResult result = changeText.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }
            // Every row whose category matches the old text is renamed, not only the clicked one;
            // e.g. renaming Pipes to Ducts changes all Pipes rows in both the shown text and the
            // Tag's Category.
            for (int i = 0; i < listViewDPCodeList.Items.Count; i++)
            {
                if (listViewDPCodeList.Items[i].SubItems[0].Text == stringToChange)
                {
                    listViewDPCodeList.Items[i].SubItems[0].Text = changeText.TextToChange;
                    CodeListClass.SingleCodeList changedSingleCodeList = (CodeListClass.SingleCodeList)listViewDPCodeList.Items[i].Tag;
                    changedSingleCodeList.Category = changeText.TextToChange;
                    // The changed value is written back to Tag so the code rebuilt on Save carries
                    // the new category.
                    listViewDPCodeList.Items[i].Tag = changedSingleCodeList;
                }
            }
        }
    }
    public override void ListViewPressedButNotOnExistingItem()
    {
        CodeListClass.SingleCodeList tempSingleCodeList = new CodeListClass.SingleCodeList();
        // Builds a row for an empty SingleCodeList so the dialog can fill it in.
        ListViewItem tempItemToSend = ListViewDPCodeList.GetSingleCodeListViewItem(tempSingleCodeList);
        EditCodeForm editCode = new EditCodeForm(UserClass, MainMenuForm, GetPositionAndSize(), ListViewToGetAllCategoryNamesFrom(), ref tempItemToSend);
        DialogResult result = editCode.ShowDialog();
        if (result != DialogResult.OK)
        {
            return;
        }
        // Only on OK is a row added, built from the edited item's Tag; cancelling adds nothing.
        listViewDPCodeList.AddSingleCodeList((CodeListClass.SingleCodeList)(tempItemToSend.Tag));
    }
    /// <summary>
    /// Collects the distinct category texts in view order, e.g. rows A, B, A give [A, B]; an empty
    /// view gives an empty array.
    /// </summary>
    private string[] ListViewToGetAllCategoryNamesFrom()
    {
        List<string> names = new List<string>();
        foreach (ListViewItem item in listViewDPCodeList.Items)
        {
            if (!names.Contains(item.SubItems[0].Text))
            {
                names.Add(item.SubItems[0].Text);
            }
        }
        return names.ToArray();
    }

    void buttonDPBack_Click(object sender, EventArgs e)
    {
        MessageBoxDP saveExitMessage = new MessageBoxDP(DigPilotLanguage.Properties.WordsDP.SaveBeforeExit, MessageBoxDP.MessageBoxDPButtons.YesNo);
        DialogResult result = saveExitMessage.ShowDialog();
        if (result == DialogResult.Yes)
        {
            // Yes hands over to Save, which shows formToReturnTo and closes only if validation
            // passes; otherwise the form stays open showing its errors.
            ButtonDPSave_Click(sender, e);
            return;
        }
        ToGoWhenBackButtonPressed();
        this.Close();
    }

    /// <summary>
    /// Re-enables the return form as well as showing and activating it.
    /// </summary>
    public override void ToGoWhenBackButtonPressed()
    {
        formToReturnTo.Visible = true;
        formToReturnTo.Activate();
        formToReturnTo.Enabled = true;

    }
    public override void OnCrossPressed(FormClosingEventArgs e)
    {
        // The cross returns to formToReturnTo without asking about saving, so unsaved changes are
        // dropped.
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeListEntryForm));
        this.SuspendLayout();
        // 
        // CodeListEntryForm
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
}
