/*
 * Adds a back, a next and an info button to the keyboard form it derives from; the Buttons factory
 * makes each one with this form as parent. The buttons are public fields, and this class attaches
 * no Click handlers to them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DigPilotLanguage;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// The KeyBoardMenuStandardForm contains the back button, the next button and the info button.
    /// </summary>
    public abstract class KeyBoardMenuStandardForm : KeyBoardStandardForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Public, so code outside this class can reach the buttons to attach behaviour or move
        /// them.
        /// </summary>
        public ButtonDP buttonDPBackButton;
        public ButtonDP buttonDPNextButton;
        public ButtonDP buttonDPInfoButton;
     
        #region Constructor and Dispose

        public KeyBoardMenuStandardForm()
            : base()
        {

        }

        /// <summary>
        /// The keyboard type goes to the base constructor, which runs before the buttons below are
        /// created.
        /// </summary>
        public KeyBoardMenuStandardForm(UserClass userClass,
                                               DorneLiaStandardForm mainMenuForm,
                                                FormSizeAndLocationInformation formSizeAndLocationInformation,
                                                TypeOfKeyBoard typeOfKeyBoard)
            : base(userClass, mainMenuForm, formSizeAndLocationInformation, typeOfKeyBoard)
        {
            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;

            this.buttonDPBackButton = Buttons.GetMenuBackButton(this);
            this.buttonDPNextButton = Buttons.GetMenuNextButton(this, Buttons.TypeOfMenuButton.Regular);
            this.buttonDPInfoButton = Buttons.GetInfoButton(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it has been set; the base Dispose then releases the
            // form and its child controls.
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
            this.Text = "KeyBoardMenuStandardForm";
        }
        #endregion Component Designer generated code

        #endregion Constructor and Dispose

    }
}
