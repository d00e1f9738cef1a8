using System.Windows.Forms;
using ObsaLin.Colors;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Check box that adds itself to the given parent. As an input field beside a label it takes
    /// the colours of a text box; otherwise it shows white text on the brand green.
    /// </summary>
    public class CheckBoxDP : CheckBox
    {
        public CheckBoxDP(Control control, bool inputField)
        {
            if (inputField)
            {
                this.BackColor = ColorDP.ZalriViaWhite;
                this.ForeColor = ColorDP.TextBoxDPForeColor;
            }
            else
            {
                this.BackColor = ColorDP.ZalriViaGreen;
                this.ForeColor = ColorDP.ZalriViaWhite;
            }
            control.Controls.Add(this);
        }
    }
}
