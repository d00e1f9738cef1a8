/*
 * A fixed-size green panel that scrolls automatically. It takes its location and size from a
 * rectangle, adds itself to the given parent and brings itself to the front.
 */
using System.Windows.Forms;
using ObsaLin.Colors;
using ObsaLin.Fonts;
using ObsaLin.Drawing;
using ClassDefinitions;

namespace ObsaLin.Controls
{
    public class PanelDP:Panel
    {
        public PanelDP(Control control,System.Drawing.Rectangle locationAndSize)
        {
            this.Location = locationAndSize.Location;
            this.Size = locationAndSize.Size;
            this.BackColor = ColorDP.ZalriViaGreen;
            this.AutoScroll = true;
            this.AutoSize = false;
            control.Controls.Add(this);
            this.BringToFront();
        }
    }
}
