/*
 * Two factories that build a LabelDP in the message-box font on a given control. The box version
 * spans the full width of the control, with a screen-scaled height and position.
 */
using System.Drawing;
using System.Windows.Forms;
using ObsaLin.Fonts;
using DigPilotMath;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using ObsaLin.Colors;

namespace ObsaLin.Controls.Labels
{
	/// <summary>
	/// Summary description for LabelMethods.
	/// </summary>
	public static class LabelMethods
	{
		public static LabelDP GetLabelMessageBox(Control control)
		{
			LabelDP returnValue = new LabelDP(control);

			returnValue.Font = FontsDP.MessageBoxDPFont;
			returnValue.Size = new System.Drawing.Size(control.Width, LocationAndSizeMethods.AdjustToScreenSize(300));
			returnValue.Location = LocationAndSizeMethods.AdjustToScreenSize(new Point(10, 10));


			return returnValue;
		}

		public static LabelDP GetLabelMessageWindow(Control control)
		{
			LabelDP returnValue = new LabelDP(control);

			returnValue.Font = FontsDP.MessageBoxDPFont;
			// Unlike the box version, this position is not screen-scaled. An x of 50 with a width
			// 100 less than the control's leaves a 50-pixel margin on each side.
			returnValue.Size = new System.Drawing.Size(control.Width - 100, LocationAndSizeMethods.AdjustToScreenSize(300));
			returnValue.Location = new System.Drawing.Point(50, 20);

			return returnValue;
		}
	}
}
