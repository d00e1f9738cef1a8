/*
 * A label that takes its colours from ColorDP, turns off auto-sizing, anchoring and docking, and
 * adds itself to the given parent control.
 */
using System.Windows.Forms;

namespace ObsaLin.Controls
{
	public class LabelDP : System.Windows.Forms.Label
	{
		public LabelDP(Control control)
		{
			this.BackColor = Colors.ColorDP.ZalriViaGreen;
			this.ForeColor = Colors.ColorDP.ZalriViaWhite;

			this.AutoSize = false;
			this.Anchor = AnchorStyles.None;			
			this.Dock = DockStyle.None;

			control.Controls.Add(this);
		}
	}
}
