using System.Windows.Forms;
using ObsaLin.Colors;
using ObsaLin.Fonts;

namespace ObsaLin.Controls.FormExtensions
{
    /// <summary>
    /// Context menu in the program's colours and list font.
    /// </summary>
    public class ContextMenuStripDP : ContextMenuStrip
    {
        public ContextMenuStripDP()
        {
            this.BackColor = ColorDP.ZalriViaGreen;
            this.ForeColor = ColorDP.ZalriViaWhite;
            this.Font = FontsDP.ListViewDPMenuFont;
        }
    }
}
