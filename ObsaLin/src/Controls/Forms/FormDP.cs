using System.ComponentModel;
using ObsaLin.Colors;
using System.Drawing;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// This form class is the "pure" form class that is needed to set the back colour in all the control forms
    /// </summary>
    public class FormDP : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormDP()
        {
            this.BackColor = ColorDP.ZalriViaGreen;
        }

        /// <summary>
        /// Captures the current state so the next form can open with the same window state, size
        /// and position. A maximized or minimized form gives its restore bounds.
        /// </summary>
        public FormSizeAndLocationInformation GetPositionAndSize()
        {
            return new FormSizeAndLocationInformation()
            {
                WindowState = this.WindowState,
                Size = this.WindowState == System.Windows.Forms.FormWindowState.Normal ? this.Size : this.RestoreBounds.Size,
                Location = this.WindowState == System.Windows.Forms.FormWindowState.Normal ? this.Location : this.RestoreBounds.Location,
            };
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FormDP";
        }

        #endregion
    }
}
