/*
 * Shows a dialog sized to half the primary screen and centred on it, with one text box prefilled
 * with the text to edit and two buttons along the bottom. The check button copies non-empty text
 * into TextToChange and sets DialogResult.OK. The close button sets DialogResult.Cancel.
 * TextToChange keeps the text passed in unless an OK result was set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObsaLin.Colors;
using ObsaLin.Controls;
using ObsaLin.Fonts;
using DigPilotLanguage;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
    public class ChangeTextForm : DorneLiaStandardForm
    {
        private string textToChange;
        private System.ComponentModel.IContainer components = null;
        public ButtonDP buttonDPCloseButton;
        public ButtonDP buttonDPUseButton;
        public TextBoxDP textBoxDP;

        #region Constructor and Dispose

        public ChangeTextForm()
            : base()
        {

        }

        public ChangeTextForm(UserClass userClass,
                              DorneLiaStandardForm mainMenuForm,
                              FormSizeAndLocationInformation formSizeAndLocationInformation,
                              string textToChange)
            : base(userClass,
                              mainMenuForm,
                              formSizeAndLocationInformation)
        {
            this.Location = new Point(this.Location.X + 100, this.Location.Y + 100);
            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;

            this.textToChange = textToChange;

            this.buttonDPCloseButton = Buttons.GetCloseButton(this);
            this.buttonDPUseButton = Buttons.GetCheckButton(this);

            this.buttonDPCloseButton.Click += new EventHandler(CloseButton_Click);
            this.buttonDPUseButton.Click += new EventHandler(CheckButton_Click);

            // Case 8145: Changed so that the top freeness to the screen is not calculated. This is becuase
            // this Control only supports, and a few other Controls, supports a lot of lines. And when the Control
            // was filled with a lot of lines the one on top was missing.
            this.StartPosition = FormStartPosition.CenterScreen;

            // Half the primary screen's bounds, rounded: a 1920 by 1080 screen gives 960 by 540,
            // and an odd width such as 1365 gives 682.5, which Math.Round takes to the even 682.
            // The text box width and the button positions below are derived from this size.
            Size formSize = new Size((int)Math.Round((double)Screen.PrimaryScreen.Bounds.Width / 2),
                                      (int)Math.Round((double)Screen.PrimaryScreen.Bounds.Height / 2));

            this.Size = formSize ;

            // Turns off the scrolling that the base constructor enables.
            this.AutoScroll = false;

            // Scaled 20-pixel offsets from the top left; the width takes the scaled 40 off the
            // form width, leaving room on both sides.
            this.textBoxDP = new TextBoxDP(this, new Rectangle(
                                                                    LocationAndSizeMethods.AdjustToScreenSize(20),
                                                                    LocationAndSizeMethods.AdjustToScreenSize(20),
                                                                    formSize.Width - LocationAndSizeMethods.AdjustToScreenSize(40),
                                                                    LocationAndSizeMethods.AdjustToScreenSize(40)
                                                                   ), FontsDP.GetRegularFont(22));

            this.textBoxDP.Text = textToChange;

            // Shared top edge for both buttons: the form height less the check button's height
            // less 20. For example, 540 - 60 - 20 = 460 with a 60-pixel button. The check button
            // sits 10 pixels in from the right edge, and the close button keeps the X its factory
            // gave it.
            int yLocation = formSize.Height - this.buttonDPUseButton.Height - 20;
            this.buttonDPUseButton.Location = new Point(formSize.Width - this.buttonDPUseButton.Width - 10, yLocation);
            this.buttonDPCloseButton.Location = new Point(this.buttonDPCloseButton.Location.X, yLocation);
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
            this.Text = "ToDoControl";
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion  Constructor and Dispose

        /// <summary>
        /// Holds the constructor's text until the check button overwrites it with the box contents.
        /// </summary>
        public string TextToChange
        {
            get
            {
                return textToChange;
            }
            set
            {
                textToChange = value;
            }
        }

        private void CheckButton_Click(object sender, EventArgs e)
        {
            // With an empty box nothing is set, so the dialog stays open and TextToChange keeps
            // its previous value.
            if (textBoxDP.Text != String.Empty) // if there has not been written anything in the textbox, then exit without
                                                // changing the text.
            {
                this.TextToChange = textBoxDP.Text;
                // Setting DialogResult on a form shown with ShowDialog closes it.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Empty overrides required by the abstract base. Closing by Escape or the cross reaches
        /// OnCrossPressed through the base form's closing handler, and here it adds nothing, so the
        /// close goes ahead.
        /// </summary>
        public override void ToGoWhenBackButtonPressed()
        {
         
        }

        public override void OnCrossPressed(FormClosingEventArgs e)
        {
           
        }
    }
}
