/*
 * Builds an on-screen keypad: a display text box and twelve buttons inside a panel. Each button's
 * click sends one keystroke through SendKeys to whichever control holds focus, so a digit can
 * reach the display or any other input the user has selected. The constructor places the buttons
 * in rows of three, and each position is taken from a control created earlier, so the order of
 * creation matters. Forms that open the calculator read CalculatorText and can call Validate,
 * which parses the text and marks or clears an error on the display through one shared
 * ErrorProvider. A label left of the panel shows the text set through DescribingText.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin.Fonts;
using ObsaLin.Colors;
using System.Drawing;
using ClassDefinitions;
using ObsaLin.Controls.Labels;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// The CalculatorForm contains digit buttons that send their keys to the control that has focus
    /// </summary>
    public abstract class CalculatorStandardForm : DorneLiaStandardForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// If the type of the calculating form is changed, check if the validation method is updated too
        /// </summary>
        public enum TypeOfCalculator
        {
            /// <summary>
            /// Only member; a constructor argument of this type is stored in typeOfCalculator.
            /// </summary>
            OnlyNumbers = 0,
        }

        public enum TypeOfValidation
        {
            /// <summary>
            /// Selects the Int32 parsing branch in Validate.
            /// </summary>
            IsInt = 1,
        }

        TypeOfCalculator typeOfCalculator;
        PanelDP panelDP;

        ButtonDP buttonDPPlus;
        ButtonDP buttonDPZero;
        ButtonDP buttonDPDecimal;
        ButtonDP buttonDPOne;
        ButtonDP buttonDPTwo;
        ButtonDP buttonDPThree;
        ButtonDP buttonDPFour;
        ButtonDP buttonDPFive;
        ButtonDP buttonDPSix;
        ButtonDP buttonDPSeven;
        ButtonDP buttonDPEight;
        ButtonDP buttonDPNine;
        TextBoxDP textBoxDPCalculatorDisplay;
        /// <summary>
        /// One provider serves the display box: Validate sets its message on failure and clears it
        /// with an empty string on success, so the mark follows the last validation.
        /// </summary>
        ErrorProvider errorProvider = new ErrorProvider();

        /// <summary>
        /// Sits left of the panel; its text comes only from DescribingText.
        /// </summary>
        LabelDP labelDescribingText;

        #region Constructor and Dispose

        /// <summary>
        /// Creates no controls, so DescribingText, CalculatorText and Validate work only on an
        /// instance built by the full constructor.
        /// </summary>
        public CalculatorStandardForm()
            : base()
        {

        }

        /// <summary>
        /// The panel is built first because every later position comes from it or from an earlier
        /// control: the display goes in the panel, each row's first button goes below the row
        /// above, and the others go to the right of their neighbour.
        /// </summary>
        public CalculatorStandardForm(UserClass userClass,
                      DorneLiaStandardForm mainMenuForm,
                      FormSizeAndLocationInformation formSizeAndLocationInformation,
                      TypeOfCalculator typeOfCalculator)
            : base(userClass, mainMenuForm, formSizeAndLocationInformation)
        {
            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;
            this.typeOfCalculator = typeOfCalculator;

            // The white displaying area
            panelDP = new PanelDP(this, LocationAndSizeMethods.GetRectangleCalculatorPanel());

            // The display sits inside the panel; its text is what CalculatorText returns and what
            // Validate parses.
            textBoxDPCalculatorDisplay = new TextBoxDP(panelDP, LocationAndSizeMethods.GetRectangleCalculatorText(panelDP), FontsDP.CalculatorTextFont);

            // The first row
            buttonDPPlus = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationBelowControl(textBoxDPCalculatorDisplay), WordsDP.CalculatorButtonPlus);
            buttonDPPlus.Click += new EventHandler(ButtonDPCalculatorPlus_Click);

            buttonDPZero = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPPlus), WordsDP.CalculatorButton0);
            buttonDPZero.Click += new EventHandler(ButtonDPCalculatorZero_Click);

            buttonDPDecimal = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPZero), WordsDP.CalculatorButtonDecimal);
            buttonDPDecimal.Click += new EventHandler(ButtonDPCalculatorDecimal_Click);

            // The second row
            buttonDPOne = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationBelowControl(buttonDPPlus), WordsDP.CalculatorButton1);
            buttonDPOne.Click += new EventHandler(ButtonDPCalculatorOne_Click);

            buttonDPTwo = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPOne), WordsDP.CalculatorButton2);
            buttonDPTwo.Click += new EventHandler(ButtonDPCalculatorTwo_Click);

            buttonDPThree = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPTwo), WordsDP.CalculatorButton3);
            buttonDPThree.Click += new EventHandler(ButtonDPCalculatorThree_Click);

            // The third row
            buttonDPFour = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationBelowControl(buttonDPOne), WordsDP.CalculatorButton4);
            buttonDPFour.Click += new EventHandler(ButtonDPCalculatorFour_Click);

            buttonDPFive = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPFour), WordsDP.CalculatorButton5);
            buttonDPFive.Click += new EventHandler(ButtonDPCalculatorFive_Click);

            buttonDPSix = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPFive), WordsDP.CalculatorButton6);
            buttonDPSix.Click += new EventHandler(ButtonDPCalculatorSix_Click);

            // The fourth row
            buttonDPSeven = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationBelowControl(buttonDPFour), WordsDP.CalculatorButton7);
            buttonDPSeven.Click += new EventHandler(ButtonDPCalculatorSeven_Click);

            buttonDPEight = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationRightOfControl(buttonDPSeven), WordsDP.CalculatorButton8);
            buttonDPEight.Click += new EventHandler(ButtonDPCalculatorEight_Click);

            buttonDPNine = Buttons.GetCalculatorButton(panelDP, LocationAndSizeMethods.GetLocationBelowControl(buttonDPSix), WordsDP.CalculatorButton9);
            buttonDPNine.Click += new EventHandler(ButtonDPCalculatorNine_Click);

            labelDescribingText = new LabelDP(this);
            labelDescribingText.Location = LocationAndSizeMethods.LocationFirstControl;
            // Width is the horizontal gap between the label's left edge and the panel's left edge,
            // less 10 pixels: with the label at X 20 and the panel at X 300 it is 270. Math.Abs
            // gives the same gap whichever side the panel is on. The height matches the panel.
            labelDescribingText.Size = new Size(Math.Abs(panelDP.Location.X - labelDescribingText.Location.X) - 10, panelDP.Height);
            labelDescribingText.Font = FontsDP.CalculatorDescribingTextFont;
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "CalculateForm";
        }
        #endregion

        #endregion  Constructor and Dispose

        public string DescribingText
        {
            get
            {
                return labelDescribingText.Text;
            }

            set
            {
                labelDescribingText.Text = value;
                // Refresh repaints the label at once instead of waiting for the next paint
                // message.
                labelDescribingText.Refresh();
            }
        }

        /// <summary>
        /// Sends the key of the pressed button to the control that has focus.
        /// </summary>
        void ButtonDPCalculatorDecimal_Click(object sender, EventArgs e)
        {
            // SendKeys.Send passes the key string to the focused control of the active window and
            // returns without waiting for it to be processed. The plus and digit handlers below do
            // the same with their own key strings.
            SendKeys.Send(WordsDP.CalculatorButtonDecimalSendKey);
        }

        void ButtonDPCalculatorPlus_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButtonPlusSendKey);
        }

        void ButtonDPCalculatorOne_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton1SendKey);
        }

        void ButtonDPCalculatorTwo_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton2SendKey);
        }

        void ButtonDPCalculatorThree_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton3SendKey);
        }

        void ButtonDPCalculatorFour_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton4SendKey);
        }

        void ButtonDPCalculatorFive_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton5SendKey);
        }

        void ButtonDPCalculatorSix_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton6SendKey);
        }

        void ButtonDPCalculatorSeven_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton7SendKey);
        }

        void ButtonDPCalculatorEight_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton8SendKey);
        }

        void ButtonDPCalculatorNine_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton9SendKey);
        }

        void ButtonDPCalculatorZero_Click(object sender, EventArgs e)
        {
            SendKeys.Send(WordsDP.CalculatorButton0SendKey);
        }

        /// <summary>
        /// returns the text of the calculator (displays what have beend pressed). Used by the forms that open the calculator form.
        /// </summary>
        public string CalculatorText
        {
            get
            {
                // Returns the display text as it stands, whether typed directly or delivered by
                // the buttons' keystrokes; it can be empty.
                return textBoxDPCalculatorDisplay.Text;
            }
        }

        /// <summary>
        /// Returns false for any validation type without a case here. On failure an error mark is
        /// set on the display box, and a passing validation clears it.
        /// </summary>
        public bool Validate(TypeOfValidation typeOfValidation)
        {
            switch (typeOfValidation)
            {
                case TypeOfValidation.IsInt:
                    if (IsInt())
                    {
                        // An empty message removes the error icon left by an earlier failed call.
                        errorProvider.SetError(textBoxDPCalculatorDisplay, string.Empty);
                        return true;
                    }
                    else
                    {
                        errorProvider.SetError(textBoxDPCalculatorDisplay, WordsDP.Errors_NotAnInt);
                        return false;
                    }

                default:
                    return false;
            }
        }

        private bool IsInt()
        {
            int temp = 0;
            // TryParse with the default integer style and current culture: " -42 " passes because
            // surrounding spaces and a sign are allowed, while "1.5", "" and "3000000000" (beyond
            // Int32.MaxValue) fail without throwing. The parsed value in temp is discarded.
            if (Int32.TryParse(this.CalculatorText, out temp))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
