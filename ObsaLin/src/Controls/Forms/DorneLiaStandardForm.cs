using System;
using System.Windows.Forms;
using System.ComponentModel;
using ObsaLin.Colors;
using ClassDefinitions;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// This form is the standard form in this system. It contains a close
    /// method that is called when the red X in the top right corner is pressed
    /// </summary>
    public abstract class DorneLiaStandardForm : FormDP
    {
        #region Private members

        private System.ComponentModel.IContainer components = null;

        UserClass user;
        DorneLiaStandardForm mainMenuForm;

        /// <summary>
        /// If the back button is pressed, this part is called (all the steps a form must make before it can
        /// turn back). The true part is used if the cross in the top right corner of the form is pressed
        /// (also in this class). 
        /// </summary>
        public abstract void OnCrossPressed(FormClosingEventArgs e);
        public abstract void ToGoWhenBackButtonPressed();

        #endregion

        #region Constructors and Dispose

        /// <summary>
        /// Parameterless constructor: no size or border handling. MaximizeBox is turned off only in
        /// this path.
        /// </summary>
        public DorneLiaStandardForm()
            : base()
        {
            this.MaximizeBox = false;
            this.AutoScroll = true;

            this.FormClosing += new FormClosingEventHandler(DorneLiaStandardForm_FormClosing);

            // KeyPreview lets the form see Escape even when a child control has focus.
            this.KeyPreview = true;

            // used to simulate a close event when the escape button is pressed
            this.KeyUp += new KeyEventHandler(DorneLiaStandardForm_KeyUp);
        }

        public DorneLiaStandardForm(UserClass userClass,
                                                    DorneLiaStandardForm mainMenuForm,
                                                    FormSizeAndLocationInformation formSizeAndLocationInformation)
            : base()
        {
            this.AutoScroll = true;

            this.UserClass = userClass;
            this.MainMenuForm = mainMenuForm;

            // Size and Location only take effect as given if WindowState is Normal.
            this.Size = formSizeAndLocationInformation.Size;
            this.Location = formSizeAndLocationInformation.Location;
            this.WindowState = formSizeAndLocationInformation.WindowState;

            FormMethods.SetFormControlsWithBorders(this);

            this.KeyPreview = true;

            // used to simulate a close event when the escape button is pressed
            this.KeyUp += new KeyEventHandler(DorneLiaStandardForm_KeyUp);

            this.FormClosing += new FormClosingEventHandler(DorneLiaStandardForm_FormClosing);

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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ObsaLintandardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "ObsaLintandardForm";
            this.Text = "ObsaLintandardForm";

            this.WindowState = FormWindowState.Maximized; // Case 8145
            this.ResumeLayout(false);

        }

        #endregion      Constructor and Dispose  

        #region Properties

        public DorneLiaStandardForm MainMenuForm
        {
            get
            {
                return mainMenuForm;
            }
            set
            {
                mainMenuForm = value;
            }
        }

        public UserClass UserClass
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }
        #endregion     Properties

        #region Event handling methods

        //=============================================================
        // Handles the KeyUp event of the ObsaLintandardForm control.
        // If the key is Escape, a close event is triggered
        //
        //=============================================================
        void DorneLiaStandardForm_KeyUp(object sender, KeyEventArgs e)
        {
            // With embedded form it is not possible to press the x in the top right corner. Therefore, 
            // we catch when the escape button is pressed and simulate a close event.
            if (e.KeyData == Keys.Escape)
            {
                // Builds the same message, with the same number and WParam, that WndProc checks
                // below. Escape therefore sets the click flag and then closes just like the
                // title-bar cross.
                IntPtr lParam = new IntPtr(199129);
                IntPtr wParam = new IntPtr(61536);
                Message msg = Message.Create(this.Handle, 274, wParam, lParam);
                this.WndProc(ref msg);
            }
        }

        //=============================================================
        // Method called to handle a click on the X button
        //
        //=============================================================
        void DorneLiaStandardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OnCrossPressed runs only for closes that passed through that message. Close() from
            // code skips it unless the flag was set earlier.
            if (click)
            {
                OnCrossPressed(e);
            }
        }

        /// <summary>
        /// Never reset once set, so any later close of this form also calls OnCrossPressed.
        /// </summary>
        private bool click = false;

        //=============================================================
        /// <summary>
        /// setting the close button to a flag so that we know how the
        /// formclosing event has been created
        /// </summary>
        /// 
        /// <param name="msg"></param>
        //=============================================================
        protected override void WndProc(ref Message msg)
        {
            // Sets the flag before base.WndProc so that it is already true when the FormClosing
            // event is raised.
            if (msg.Msg == 274)
            {
                if (msg.WParam.ToInt32() == 61536)
                {
                    this.click = true;
                    // Mono's default window procedure ignores SC_CLOSE; Close() sends the WM_CLOSE
                    // that Windows sends for it.
                    this.Close();
                    return;
                }
            }
            // Mono drops WM_CLOSE (16) for a disabled form, where Windows closes it; forms that
            // disable themselves while saving call Close() in that state.
            if (msg.Msg == 16)
            {
                this.Enabled = true;
            }
            base.WndProc(ref msg);
        }
        #endregion

        #region Standard methods

        /// <summary>
        /// Can only be used if this is an item that has been added to the stock list.
        /// This is used to notify forms that a culture has been changed.
        /// </summary>
        public virtual void CultureChanged()
        {

        }

        /// <summary>
        /// Can be used by forms that open other forms. For example, my folders that call a sub form that adds a folder
        /// when a save button is pressed.
        /// </summary>
        public virtual void CallableFromOtherForms()
        {

        }

        #endregion
    }
}
