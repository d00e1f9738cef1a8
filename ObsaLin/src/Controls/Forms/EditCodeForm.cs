using ClassDefinitions;
using ObsaLin.Fonts;
using ObsaLin.Colors;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// Edits the SingleCodeList stored in the Tag of a list view item. On OK both the object and
    /// the item's display are updated.
    /// </summary>
    public class EditCodeForm : DorneLiaStandardForm
    {
        private ListViewItem listViewItem = null;
        private ErrorProvider categoryError = new ErrorProvider();
        private ErrorProvider descriptionError = new ErrorProvider();
        private String[] allCategories;
        private ButtonDP buttonDPBack;
        private ButtonDP buttonDPSave;
        private LabelDP labelDPCategory;
        private ComboBoxDP comboBoxDPCategoryText;
        private TextBoxDP textBoxDPCode;
        private LabelDP labelDPCode;
        private TextBoxDP textBoxDPDescriptionText;
        private LabelDP labelDPDescription;
        private LabelDP labelDPType;
        private ComboBoxDP comboBoxDPType;
        private PanelDP panelDPMenu;
        private TextBoxDP textBoxDPComment;
        private LabelDP labelDPComment;
        private bool allOk = true;
        private CodeListClass.SingleCodeList singleCodeList;
        private System.ComponentModel.IContainer components = null;

        public EditCodeForm( UserClass userClass,
                              DorneLiaStandardForm mainMenuForm,
                              FormSizeAndLocationInformation formSizeAndLocationInformation,
                              String[] allCategories,  ref ListViewItem listViewItem )
            : base( userClass,
                              mainMenuForm,
                              formSizeAndLocationInformation )
        {
            this.allCategories = allCategories;
            this.listViewItem = listViewItem;
            // The item's Tag must hold a CodeListClass.SingleCodeList, otherwise the cast throws.
            singleCodeList = (CodeListClass.SingleCodeList)listViewItem.Tag;

            // The controls must exist before values are written into them.
            InitializeComponent();
            AddValuesToInputBoxes();
            ReAddValueForComboBoxType();

            this.KeyUp += new KeyEventHandler(ButtonDPSave_KeyUp);
        }

        // Case 8081: Created so he will not get a ding when he saved the values, but the displayed panel.
        // Instead of using the build in function that was called, a new one was supplied
        void ButtonDPSave_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter runs the same save path as the save button.
            if (e.KeyData == Keys.Return)
            {
                ButtonDPSave_Click(this, new EventArgs());
            }

            // Delete outside an input box removes the item from its list straight away and sets the
            // No result, which ends the dialog. In an input box it only deletes text.
            if (e.KeyData == Keys.Delete && !(ActiveControl is TextBoxBase || ActiveControl is ComboBox))
            {
                listViewItem.Remove();
                this.OnCrossPressed(new FormClosingEventArgs(CloseReason.UserClosing, false));
            }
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

        private void AddValuesToInputBoxes()
        {
            textBoxDPDescriptionText.Text = singleCodeList.Description;
            textBoxDPCode.Text = singleCodeList.Code;

            // If the stored category is not in the list, the first category is selected. With an
            // empty list the typed text stays empty.
            int index1 = comboBoxDPCategoryText.Items.IndexOf(singleCodeList.Category);
            if (index1 >= 0)
            {
                comboBoxDPCategoryText.SelectedIndex = index1;
            }
            else if (comboBoxDPCategoryText.Items.Count > 0)
            {
                comboBoxDPCategoryText.SelectedIndex = 0;
            }

            // Cast suport/type of code
            int index = comboBoxDPType.Items.IndexOf(LanguageMethods.GetString(singleCodeList.TypeOfDocumentation));
            if (index >= 0)
            {
                comboBoxDPType.SelectedIndex = index;
            }
            else if (comboBoxDPType.Items.Count > 0)
            {
                comboBoxDPType.SelectedIndex = 0;
            }

            // Case 8156
            this.textBoxDPComment.Text = this.singleCodeList.UserComments; 
        }

        /// <summary>
        /// Hand-written layout, not the designer. Controls are placed in rows 1 to 5 of the panel.
        /// </summary>
        private void InitializeComponent()
        {
            // Put the buttons at the bottom two places
            this.buttonDPBack = Buttons.GetBackButton(this);
            this.buttonDPBack.Click += new EventHandler(ButtonDPBack_Click);

            this.buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.Regular);
            this.buttonDPSave.Click += new EventHandler(ButtonDPSave_Click);
          
            KeyPreview = true;

            // Build panel with the input control boxes
            this.panelDPMenu = new PanelDP(this, LocationAndSizeMethods.GetRectangleAboveButtons());

            this.panelDPMenu.Height = LocationAndSizeMethods.GetHeightBetweenControlLocationAndRegularButtons(this.panelDPMenu);
            this.panelDPMenu.AutoSize = false;



            LocationAndSizeMethods.SetInputControls(out this.labelDPCategory, out this.comboBoxDPCategoryText, panelDPMenu, 1); // Set the locations of the text box and the label
            // and adds them to the three
            LocationAndSizeMethods.SetInputControls(out this.labelDPDescription, out this.textBoxDPDescriptionText, panelDPMenu, 2);
            LocationAndSizeMethods.SetInputControls(out this.labelDPCode, out this.textBoxDPCode, panelDPMenu, 3);
            LocationAndSizeMethods.SetInputControls(out this.labelDPType, out this.comboBoxDPType, panelDPMenu, 4);

            // Case 8156
            LocationAndSizeMethods.SetInputControls(out this.labelDPComment, out this.textBoxDPComment, panelDPMenu, 5, true);

            comboBoxDPCategoryText.DropDownStyle = ComboBoxStyle.DropDown;

            this.labelDPDescription.Text = WordsDP.Description;
            this.labelDPCategory.Text = WordsDP.Category;
            this.labelDPCode.Text = WordsDP.Code;
            this.labelDPComment.Text = WordsDP.Comment;
            this.labelDPType.Text = WordsDP.Type;

            // the array is added instead
            comboBoxDPCategoryText.Items.AddRange(allCategories);

            // Fill the check box
            foreach (CodeListClass.TypeOfDocumentation variable in Enum.GetValues(typeof(CodeListClass.TypeOfDocumentation)))
            {
                comboBoxDPType.AddItem(variable);
            }
            // Add the validating method to the no empty inputbox here and not in the generic method where I add the textbox, 
            // because the method will then be more difficult to update.
            this.textBoxDPCode.Validating += new System.ComponentModel.CancelEventHandler(NoDegreeSignal_Validating);
            this.textBoxDPDescriptionText.Validating += new System.ComponentModel.CancelEventHandler(NoEmptyTextBox_Validating);
            this.comboBoxDPCategoryText.Validating += new System.ComponentModel.CancelEventHandler(CategoryBox_Validating);

            this.textBoxDPCode.Focus();

        }

        private void InitializeDesignerComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCodeForm));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(781, 581);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "EditCodeForm";
            this.ShowIcon = false;
            this.Text = "EditCodeForm";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Validates the category box
        /// </summary>
        private void CategoryBox_Validating(Object sender, CancelEventArgs e)
        {
            if (ValidateTextBoxMinFourChar(comboBoxDPCategoryText.Text))
            {
                this.allOk = this.allOk;
                this.categoryError.SetError(comboBoxDPCategoryText, String.Empty);
            }
            else
            {
                this.categoryError.SetError(comboBoxDPCategoryText, WordsDP.MustBeAtLeastFourCharacters);
                this.allOk = false;
            }
        }

        private void NoEmptyTextBox_Validating(Object sender, CancelEventArgs e)
        {
            if (ValidateTextBoxMinFourChar(textBoxDPDescriptionText.Text))
            {
                this.allOk = this.allOk;
                this.categoryError.SetError(textBoxDPDescriptionText, String.Empty);
            }
            else
            {
                this.categoryError.SetError(textBoxDPDescriptionText, "Can't be empty");
                this.allOk = false;
            }
        }

        private void NoDegreeSignal_Validating(Object sender, CancelEventArgs e)
        {
            if (ValidateTextBoxMinFourChar(textBoxDPCode.Text))
            {
                this.categoryError.SetError(textBoxDPCode, String.Empty);
                this.allOk = this.allOk;
            }
            else
            {
                this.categoryError.SetError(textBoxDPCode, "Can't be empty");
                this.allOk = false;
            }
        }

        /// <summary>
        /// Despite the name, any text of at least one character passes. Only empty text fails.
        /// </summary>
        private bool ValidateTextBoxMinFourChar(String text)
        {
            if (text.Length < 1) //  if the text in the textbox is empty, return false.
            {
                return false;
            }
            else
            {
                return true; // otherwise return true
            }
        }


        /// <summary>
        /// Fills the category box again from the categories and selects the row's category.
        /// </summary>
        public override void CultureChanged()
        {
            comboBoxDPCategoryText.Items.Clear();
            comboBoxDPCategoryText.Items.AddRange(allCategories);
            int index = comboBoxDPCategoryText.Items.IndexOf(listViewItem.SubItems[0].Text);
            if (index >= 0)
            {
                comboBoxDPCategoryText.SelectedIndex = index;
            }
            else
            {
                comboBoxDPCategoryText.SelectedIndex = 0;
            }
        }

        // First SelectIndex was changed to the value at the beginning while this was used. But this meant that when a code with other type
        // was chosen, this could not be changed when the form was open. Now the correct type is always chosen.
        private void ReAddValueForComboBoxType()
        {
            int index = comboBoxDPType.Items.IndexOf(LanguageMethods.GetString(singleCodeList.TypeOfDocumentation));
            if (index < 0)
            {
                index = 0;    // If the there was not found any items just go to the first item in the combo box.
            }
            // Throws if the combo has no items, since index is then forced to 0.
            comboBoxDPType.SelectedIndex = index;
        }

        private void ButtonDPSave_Click(object sender, EventArgs e)
        {
            // The form is disabled while validating, so it cannot be pressed twice. It is enabled
            // again only when validation fails.
            this.Enabled = false;
            // Reset before validation. Each failing validator sets it to false, and passing ones
            // leave it as it is.
            this.allOk = true;
            // ValidationConstraints.None validates every child, including hidden and disabled
            // ones.
            this.ValidateChildren(ValidationConstraints.None);
            if (allOk)
            {
                singleCodeList.Category = this.comboBoxDPCategoryText.Text;
                singleCodeList.Code = this.textBoxDPCode.Text;
                singleCodeList.Description = this.textBoxDPDescriptionText.Text;
                // Reads the enum value by SelectedIndex, which assumes the combo items follow the
                // enum order in which they were added.
                singleCodeList.TypeOfDocumentation = (CodeListClass.TypeOfDocumentation)(this.comboBoxDPType.ObjectArrayOfItems[this.comboBoxDPType.SelectedIndex]);


                // Case 8156.
                singleCodeList.UserComments = this.textBoxDPComment.Text;

                // Rewrites the list view item from the updated object. The item is passed by ref,
                // so it can be replaced.
                ListViewDPCodeList.GetSingleCodeListViewItem(singleCodeList, ref listViewItem);

                this.DialogResult = DialogResult.OK;
                Close();	// Closes the form
            }
            else
            {
                this.Enabled = true;
            }
        }

        private void ButtonDPBack_Click(object sender, EventArgs e)
        {
            ToGoWhenBackButtonPressed();
            Close();	// Closes the form
        }
     
        /// <summary>
        /// Back and cross both return No, so the caller can tell cancelling apart from saving (OK).
        /// </summary>
        public override void ToGoWhenBackButtonPressed()
        {
            this.DialogResult = DialogResult.No;
        }

        public override void OnCrossPressed(FormClosingEventArgs e)
        {
            ToGoWhenBackButtonPressed();
        }
    }
}
