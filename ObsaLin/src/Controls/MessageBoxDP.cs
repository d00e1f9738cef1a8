/*
 * Builds a custom message box form that reports its answer through DialogResult. It can be built
 * three ways. The standard form is half the screen, centred, and shows the message with a chosen
 * set of buttons. The user-confirmation form fills the screen and shows the user's details. The
 * borderless logo screen has no buttons and is closed by a timer. The text constructors call
 * Properties or PropertiesLocalHost before Components, because Components places the checkbox from
 * the form's Height. Each button handler only sets DialogResult, which closes the form when it is
 * shown with ShowDialog.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DigPilotLanguage.Properties;
using ObsaLin.Colors;
using ObsaLin.Controls.Labels;
using ClassDefinitions;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Custom message box form; its result is read through DialogResult, and with the checkbox
    /// ticked Yes returns OK and No returns Abort.
    /// </summary>
    public class MessageBoxDP:Form
    {
        string message;
        MessageBoxDPButtons messageBoxDPButtons;
        /// <summary>
        /// Only the three-argument constructor assigns this; the other constructors leave it at its
        /// default of None.
        /// </summary>
        CheckBoxDPTypes checkBoxDPType;

        /// <summary>
        /// The three values other than None behave the same way here: each shows the checkbox with
        /// the same text.
        /// </summary>
        public enum CheckBoxDPTypes
        {
            None,
            DoThisForAllConflicts,
            YesForAll,
            ShowCheckBox
        }
        /// <summary>
        /// Some values share a button layout in SetButtonsVisibility: NoYes matches YesNo,
        /// Explanation matches OK, and YesNoAllAbortCancel matches YesNoCancel.
        /// </summary>
        public enum MessageBoxDPButtons
        {
            YesNo,
            YesNoCancel,
            OK,
            OKCancel,
            NoYes,
            Explanation,
            YesNoAllAbortCancel
        }
        /// <summary>
        /// Components creates all four buttons every time; SetButtonsVisibility then decides which
        /// ones are shown.
        /// </summary>
        ButtonDP buttonYesMessageBoxDP;
        ButtonDP buttonNoMessageBoxDP;
        ButtonDP buttonCancelMessageBoxDP;
        ButtonDP buttonOKMessageBoxDP;
        LabelDP labelMessageBoxDP;
        CheckBoxDP checkBoxDP;

        public enum MessageBoxTypes
        {
            Standard,
            StartupWithLogo,
            Splash
        }

        MessageBoxTypes messageBoxType;
        /// <summary>
        /// Only the user-confirmation constructor sets this.
        /// </summary>
        ClassDefinitions.UserClass User;
        /// <summary>
        /// Only the logo screen adds this picture box to the form, where it covers the whole client
        /// area.
        /// </summary>
        System.Windows.Forms.PictureBox pictureBox = new PictureBox();
        /// <summary>
        /// Only the logo constructor creates this timer; in the other constructors it stays null.
        /// </summary>
        System.Windows.Forms.Timer tim;
        /// <summary>
        /// Counts timer ticks for the startup logo screen.
        /// </summary>
        int artificialCounter;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Standard form: half-screen and centred, showing the message, with the checkbox hidden
        /// because the type stays None.
        /// </summary>
        public MessageBoxDP(String message, MessageBoxDPButtons messageBoxDPButtons)
        {
            this.message = message;
            this.messageBoxDPButtons = messageBoxDPButtons;
            Properties();
            Components();
        }
        
        /// <summary>
        /// Borderless full-screen logo screen that closes itself after about three seconds.
        /// </summary>
        public MessageBoxDP(MessageBoxTypes messageBoxTypes)
        {
            // This constructor calls neither Properties nor Components, so no buttons, label or
            // checkbox exist, and DialogResult is set only by the timer.
            this.messageBoxType = messageBoxTypes;
            MinimizeBox = false;
            ControlBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            WindowState = FormWindowState.Maximized;
            Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ShowIcon = false;
            BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            // The bitmap takes its size from the current Width and Height, so Size must be
            // assigned before it is created.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(this.Width, this.Height);
            System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(bmp);
            try
            {
                // A missing or failing logo is ignored and the screen stays white.
                DrawLogoInMiddle(JalvaVel.ZalriViaPictures.ZalriViaBigLogo(), this.Size, gr);
            }
            catch
            {

            }
            this.Controls.Add(pictureBox);
            pictureBox.BackColor = BackColor;
            pictureBox.Location = new System.Drawing.Point(0, 0);
            pictureBox.Size = Size;
            pictureBox.Image = bmp;
            pictureBox.Refresh();
            pictureBox.BringToFront();
            tim = new Timer();
            // Ticks every second; the third tick, after about three seconds, sets DialogResult.
            tim.Interval = 1000;
            tim.Enabled = true;
            tim.Tick += new EventHandler(CordDelay_Tick);
        }

        /// <summary>
        /// Same as the standard form, but the checkbox type can make the checkbox visible, which
        /// lets Yes and No return OK and Abort.
        /// </summary>
        public MessageBoxDP(String message, MessageBoxDPButtons messageBoxDPButtons, CheckBoxDPTypes checkBoxDP)
        {
            this.message = message;
            this.messageBoxDPButtons = messageBoxDPButtons;
            this.checkBoxDPType = checkBoxDP;
            Properties();
            Components();
        }

        /// <summary>
        /// Full-screen user confirmation; the label text is replaced with the user's details and
        /// the question.
        /// </summary>
        public MessageBoxDP(ClassDefinitions.UserClass user, String message, MessageBoxDPButtons messageBoxDPButtons)
        {
            this.message = message;
            this.messageBoxDPButtons = messageBoxDPButtons;
            this.User = user;
            // PropertiesLocalHost is used instead of Properties, so the form covers the screen
            // from the top left corner instead of being centred.
            PropertiesLocalHost();
            Components();
            // Each line reads word, colon and value with no space after the colon. The final
            // AppendLine starts with two line breaks, so two blank lines separate the company line
            // from the question.
            System.Text.StringBuilder userInfoStringBuilder=new System.Text.StringBuilder();
            userInfoStringBuilder.AppendLine(WordsDP.Username + ":" + user.Username);
            userInfoStringBuilder.AppendLine(WordsDP.Name + ":" + user.FirstName + " " + user.FamilyName);
            userInfoStringBuilder.AppendLine(WordsDP.Company + ":" + user.CompanyName);
            userInfoStringBuilder.AppendLine(System.Environment.NewLine +System.Environment.NewLine+ WordsDP.IsThisTheRightUser);
            labelMessageBoxDP.Text = userInfoStringBuilder.ToString();
        }

        private void CordDelay_Tick(object sender, EventArgs e)
        {
            // Traced: the first tick gives 1, the second gives 2, and the third gives 3, which
            // passes the greater-than-2 test.
            artificialCounter++;       
            // The handler is removed and the counter reset before DialogResult is set, so no
            // further tick can fire.
            if(artificialCounter>2)
            {
                tim.Tick -= new EventHandler(CordDelay_Tick);
                tim.Enabled = false;
                artificialCounter = 0;
                DialogResult = DialogResult.OK;
            }
        }

        private void DrawLogoInMiddle(System.Drawing.Bitmap bitmapLogo, System.Drawing.Size sizeOfBackgroundbitmap, System.Drawing.Graphics graphics)
        {
            // The offsets centre the logo. For example, a 1920-pixel-wide background and a
            // 600-pixel logo give (1920-600)/2 = 660. A logo larger than the background gives a
            // negative offset, so it is cut off equally on both sides.
            int hor = (int)Math.Round((double)(sizeOfBackgroundbitmap.Width - bitmapLogo.Width) / 2);
            int vert = (int)Math.Round((double)(sizeOfBackgroundbitmap.Height - bitmapLogo.Height) / 2);
            graphics.DrawImage(bitmapLogo, hor, vert);
        }

        private void Components()
        {
            // The Buttons helpers receive this form, so each button is attached to it. Every
            // button is wired to its own handler whichever button set was requested.
            buttonYesMessageBoxDP = Buttons.GetYesButtonMessageBox(this);
            buttonYesMessageBoxDP.Click +=new EventHandler(buttonYesMessageBoxDP_Click);
            buttonNoMessageBoxDP = Buttons.GetNoButtonMessageBox(this);
            buttonNoMessageBoxDP.Click +=new EventHandler(buttonNoMessageBoxDP_Click);
            buttonCancelMessageBoxDP = Buttons.GetCancelButtonMessageBox(this);
            buttonCancelMessageBoxDP.Click += new EventHandler(buttonCancelMessageBoxDP_Click);
            buttonOKMessageBoxDP = Buttons.GetOKButtonMessageBox(this);
            buttonOKMessageBoxDP.Click += new EventHandler(buttonOKMessageBoxDP_Click);
            // The message becomes the label text here; the user-confirmation constructor
            // overwrites it afterwards.
            labelMessageBoxDP = LabelMethods.GetLabelMessageBox(this);
            labelMessageBoxDP.Text = message;
            checkBoxDP = new CheckBoxDP(this, false);
            // The checkbox size is scaled to the screen from a 640 by 100 base, and its height
            // then sets how far it sits from the bottom of the form.
            checkBoxDP.Size = LocationAndSizeMethods.AdjustToScreenSize(new System.Drawing.Size(640, 100));
            // The checkbox sits at the bottom of the form, so Size must be set before this method
            // runs.
            checkBoxDP.Location = new System.Drawing.Point(LocationAndSizeMethods.AdjustToScreenSize(30), this.Height-checkBoxDP.Height);
            checkBoxDP.Font = ObsaLin.Fonts.FontsDP.CheckBoxDPFont;
            checkBoxDP.BringToFront();

            // Without a matching enum value all four buttons keep their default visibility.
            SetButtonsVisibility();
            SetCheckboxText();
        }

        private void Properties()
        {
            // The size is half the primary screen in each direction; for example, a 1920x1080
            // screen gives a 960x540 form. The fixed border keeps the user from resizing it.
            this.BackColor = ColorDP.ZalriViaGreen;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size((int)Math.Round((double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2,0), (int)Math.Round((double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2,0));
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        }

        private void PropertiesLocalHost()
        {
            // The size equals the full primary screen, so the bottom-placed checkbox ends up at
            // the screen's bottom edge.
            this.BackColor = ColorDP.ZalriViaGreen;
            Location = new System.Drawing.Point(0, 0);
            Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;

        }

        private void SetCheckboxText()
        {
            // Only the visibility and text are set here; Checked keeps its initial state until the
            // user changes it.
            switch (this.checkBoxDPType)
            {
                // With the default None the checkbox is hidden, so its Checked state stays false.
                case CheckBoxDPTypes.None:
                    checkBoxDP.Visible = false;
                    break;
                case CheckBoxDPTypes.DoThisForAllConflicts:
                case CheckBoxDPTypes.YesForAll:
                case CheckBoxDPTypes.ShowCheckBox:
                    checkBoxDP.Text = WordsDP.DoThisForAllConflicts;
                    break;
            }
        }

        private void SetButtonsVisibility()
        {
            // The four buttons are placed by the Buttons helpers, so this switch only toggles
            // which ones are visible and does not move them.
            switch ( messageBoxDPButtons)
            {

                case MessageBoxDPButtons.OK:
                case MessageBoxDPButtons.Explanation:
                    buttonOKMessageBoxDP.Visible = true;
                    buttonNoMessageBoxDP.Visible = false;
                    buttonYesMessageBoxDP.Visible = false;
                    buttonCancelMessageBoxDP.Visible = false;
                    break;
                case MessageBoxDPButtons.OKCancel:
                    buttonOKMessageBoxDP.Visible = true;
                    buttonNoMessageBoxDP.Visible = false;
                    buttonYesMessageBoxDP.Visible = false;
                    buttonCancelMessageBoxDP.Visible = true;
                    break;
                case MessageBoxDPButtons.YesNo:
                case MessageBoxDPButtons.NoYes:
                    buttonOKMessageBoxDP.Visible = false;
                    buttonNoMessageBoxDP.Visible = true;
                    buttonYesMessageBoxDP.Visible = true;
                    buttonCancelMessageBoxDP.Visible = false;
                    break;
                case MessageBoxDPButtons.YesNoCancel:
                case MessageBoxDPButtons.YesNoAllAbortCancel:
                    buttonOKMessageBoxDP.Visible = false;
                    buttonNoMessageBoxDP.Visible = true;
                    buttonYesMessageBoxDP.Visible = true;
                    buttonCancelMessageBoxDP.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Cancel ignores the checkbox and always returns Cancel.
        /// </summary>
        private void buttonCancelMessageBoxDP_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// A ticked checkbox turns No into Abort, so the caller can tell "No for all" apart from a
        /// single No.
        /// </summary>
        private void buttonNoMessageBoxDP_Click(object sender, EventArgs e)
        {
            if (checkBoxDP.Checked)
                DialogResult = System.Windows.Forms.DialogResult.Abort;
            else
                DialogResult = System.Windows.Forms.DialogResult.No;
        }

        private void buttonYesMessageBoxDP_Click(object sender, EventArgs e)
        {
            // OK signals "Yes for all conflicts", separate from a single Yes.
            if (checkBoxDP.Checked)
                DialogResult = System.Windows.Forms.DialogResult.OK;
            else
                DialogResult = System.Windows.Forms.DialogResult.Yes;
        }

        /// <summary>
        /// OK ignores the checkbox, so with the checkbox ticked, OK and Yes both return OK.
        /// </summary>
        private void buttonOKMessageBoxDP_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The components container is released only when it has been set; base.Dispose runs in
        /// every case and disposes the form's child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
