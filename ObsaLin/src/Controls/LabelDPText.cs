/*
 * A read-only, multi-line text box with a single border, system colours and a vertical scroll bar.
 * It adds itself to the given parent, then gives focus to that parent.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ObsaLin.Controls
{
	public class LabelDPText : System.Windows.Forms.TextBox
	{
		public LabelDPText(Control control)
		{
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ForeColor = System.Drawing.SystemColors.ControlText;

			this.AutoSize = false;
			this.Anchor = AnchorStyles.None;			
			this.Dock = DockStyle.None;
			this.BorderStyle = BorderStyle.FixedSingle;
			this.ReadOnly = true;
		
			this.AcceptsTab = false;
			this.AcceptsReturn = false;
			this.Multiline = true;
			this.ScrollBars = ScrollBars.Vertical;

			control.Controls.Add(this);
			control.Focus();
		}
	}
}
