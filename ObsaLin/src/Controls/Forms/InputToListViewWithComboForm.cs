using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilotLanguage;
using ObsaLin.Colors;
using ObsaLin.Fonts;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// This class is a part of the zalrivia standard forms that contain buttons, a listview, input box and so
    /// on. It contains three buttons in its standard design, a floating combobox and is made explicit to take in
    /// and present classlists.
    /// </summary>
    public abstract class InputToListViewWithComboForm : DorneLiaStandardForm
    {
        private System.ComponentModel.IContainer components = null;
        public ButtonDP buttonDPBack;
        public ButtonDP buttonDPSave;
        public ButtonDP buttonDPDelete;
        public ListViewDPCodeList listViewDPCodeList;
        public TextBoxDP textBoxDPName;
        public LabelDP labelDPName;

        // Used to return to the form that had control when this form was opened.
        public DorneLiaStandardForm formToReturnTo;

        #region Menu objects/private iformation

        private ComboBoxDP comboBoxDP;
        private ListViewItem listViewItem;

        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// The class is abstract, and contains methods that must be overridden. The methods are
        /// called when the list view is clicked.
        /// </summary>
        public InputToListViewWithComboForm()
            : base()
        {

        }

        /// <summary>
        /// Parameterless counterpart builds no controls, so the event handlers here would fail on
        /// null fields.
        /// </summary>
        public InputToListViewWithComboForm(  UserClass userClass,
                                              DorneLiaStandardForm mainMenuForm,
                                              FormSizeAndLocationInformation formSizeAndLocationInformation,
                                              DorneLiaStandardForm formToReturnTo)
            : base(userClass, mainMenuForm, formSizeAndLocationInformation)
        {
            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;
            this.formToReturnTo = formToReturnTo; 

            this.buttonDPBack = Buttons.GetBackButton(this);
            this.buttonDPSave = Buttons.GetSaveButton(this, Buttons.TypeOfMenuButton.SaveWithAdd);
            this.buttonDPDelete = Buttons.GetDeleteButton(this);

            // The name input is created before the list view, so BringToFront is needed later to
            // keep it visible above the list.
            LocationAndSizeMethods.SetInputControls(out labelDPName, out textBoxDPName, this, 1);


            ///here comes the list in which the text boxes are edited
            this.listViewDPCodeList = new ListViewDPCodeList(this, 1);

            ///here the comment box is created
            this.comboBoxDP = new ComboBoxDP(this);

            this.comboBoxDP.Font = this.listViewDPCodeList.Font;
            // Hidden until needed. Its handlers write into listViewItem, so they need an item to
            // have been clicked first.
            this.comboBoxDP.Visible = false;
            this.comboBoxDP.DropDownStyle = ComboBoxStyle.DropDown;

            // The following events are fired when the comboBoxDP is closed and hence focus is left.
            // In that case the sub item must be displayed
            this.comboBoxDP.SelectedValueChanged += new EventHandler(TheComboBoxDP_SelectedValueChanged);
            this.comboBoxDP.KeyPress += new KeyPressEventHandler(TheComboBoxDP_KeyPress);
            this.comboBoxDP.Leave += new EventHandler(TheComboBoxDP_Leave);

            //here the singleton list is insered in a listview for singleCodeList s
            this.listViewDPCodeList.LabelEdit = true;

            //and here the events are filled into the equipment list
            this.listViewDPCodeList.MouseUp += new MouseEventHandler(listViewDPCodeList_MouseUp);

            // Bring the labels and the input box to front so that they are visible over
            // the listview
            textBoxDPName.BringToFront();
            labelDPName.BringToFront();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "InputToListLiewWithCombo";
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

        #endregion
        #endregion Constructor and Dispose

        #region Event handling methods

        /// <summary>
        /// Tells the children which item and subitem has been pressed, or that
        /// the listview was pressed but not on an existing item.
        /// </summary>
        private void listViewDPCodeList_MouseUp(object sender, MouseEventArgs e)
        {
            // Stored in the field so that the combo handlers know which item to write to. A click
            // on empty space sets it to null.
            listViewItem = listViewDPCodeList.GetItemAt(e.X, e.Y);
            // If there is a listview item then act on it...

            if (listViewItem != null)
            {
                // Find out which subitem has been clicked in this case
                ListViewHitTestInfo test = listViewDPCodeList.HitTest(e.Location);
                // Column index of the clicked sub item, which is -1 when the click lands outside
                // every sub item.
                int i = test.Item.SubItems.IndexOf(test.SubItem);

                // This call must be overridden in the children who uses this control
                ListViewItemPressed(listViewItem, e, i, test.SubItem);
            }
            else
            {
                ListViewPressedButNotOnExistingItem(); // This method must be overidden in the children who uses this control
            }
        }

        /// <summary>
        /// Sets the value of the combobox to the box and hides the combobox
        /// </summary>
        private void TheComboBoxDP_Leave(object sender, EventArgs e)
        {
            // Writes to the item's own text, which is the first column, whichever column was
            // clicked.
            listViewItem.Text = comboBoxDP.Text;
            comboBoxDP.Visible = false;
        }

        /// <summary>
        /// If the escape has been pressed the text of the listviewitem is copied back to
        /// the combobox, and on escape and enter the combobox is hidden
        /// </summary>
        private void TheComboBoxDP_KeyPress(object sender,
                                 KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // Escape (27) puts the item's text back into the combo and hides it. Enter (13)
                // only hides it, and Leave then copies the text.
                case (char)27:
                    comboBoxDP.Text = listViewItem.Text;
                    comboBoxDP.Visible = false;
                    break;

                case (char)13:
                    comboBoxDP.Visible = false;
                    break;

            }
        }

        /// <summary>
        /// The selected item on the combo box changed so adjust the subitem
        /// also with the content of the comboxbox object and hide it
        /// </summary>
        private void TheComboBoxDP_SelectedValueChanged(object sender, EventArgs e)
        {
            listViewItem.Text = comboBoxDP.Text;
            comboBoxDP.Visible = false;
        }

        /// <summary>
        /// This is used to tell if a listview item has been pressed.
        /// </summary>
        /// <param name="listViewItem">
        /// The item that was pressed
        /// </param>
        /// <param name="e">
        /// The mouse event arguments
        /// </param>
        /// <param name="columnIndex">
        /// which subitem was pressed
        /// </param>
        /// <param name="subItem">
        /// Returns the subitem
        /// </param>
        public abstract void ListViewItemPressed(ListViewItem listViewItem,
                                                            MouseEventArgs e,
                                                            int columnIndex,
                                                            ListViewItem.ListViewSubItem subItem);
        
        /// <summary>
        /// This means that a point on the listview has been clicked, but no item was found.
        /// </summary>
        public abstract void ListViewPressedButNotOnExistingItem();

        /// <summary>
        /// Left empty: back and cross need no extra steps here.
        /// </summary>
        public override void ToGoWhenBackButtonPressed()
        {
          
        }

        public override void OnCrossPressed(FormClosingEventArgs e)
        {

        }

        #endregion      Event handling methods

        /// <summary>
        /// Scrolling takes focus back to the form, so the open combo gets Leave, writes its value
        /// and hides.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            // WM_VSCROLL=277;
            // WM_HSCROLL=276    
            if (msg.Msg == 277 || msg.Msg == 276)
            {
                this.Focus();
            }
            base.WndProc(ref msg);
        }
    }
}
