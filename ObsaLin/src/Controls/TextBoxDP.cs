/*
 * Text box that paints itself in the application's colours and switches to the shared disabled
 * colours whenever it is disabled, restoring the colours cached at construction when it is enabled
 * again.
 */
using ObsaLin.Colors;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace ObsaLin.Controls
{
    public class TextBoxDP : TextBox
    {
        private Color EnabledBackColor;
        private Color EnabledForeColor;

        public TextBoxDP()
        {
            SetBackColor();
            EnabledChanged += SetBackColor;
        }

        /// <summary>
        /// This constructor also adds the box to the given parent.
        /// </summary>
        public TextBoxDP(System.Windows.Forms.Control control, Rectangle rectangle, Font font)
        {
            SetBackColor();
            EnabledChanged += SetBackColor;

            control.Controls.Add(this);
            this.Location = rectangle.Location;
            this.Size = rectangle.Size;
            this.Font = font;
        }

        /// <summary>
        /// Runs on every EnabledChanged; the enabled branch restores the cached colours, so colours
        /// set on the box after construction are replaced after a disable and enable.
        /// </summary>
        void SetBackColor(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                this.BackColor = EnabledBackColor;
                this.ForeColor = EnabledForeColor;
            }

            else
            {
                this.BackColor = ColorDP.ControlBackColorDisabled;
                this.ForeColor = ColorDP.ControlForeColorDisabled;
            }
        }

        private void SetBackColor()
        {
            this.BackColor = ColorDP.ZalriViaWhite;
            this.ForeColor = ColorDP.TextBoxDPForeColor;
            // The cache is filled after the assignments so it holds the colours actually applied.
            EnabledBackColor = this.BackColor;
            EnabledForeColor = this.ForeColor;
        }


    }
}
