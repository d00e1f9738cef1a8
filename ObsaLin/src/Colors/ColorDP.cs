using System.Drawing;

namespace ObsaLin.Colors
{
    /// <summary>
    /// The colours of the program's controls: white text on the brand green, dark text on white
    /// input fields and buttons, and the orange of a pushed button.
    /// </summary>
    public static class ColorDP
    {
        public static Color ZalriViaGreen
        {
            get { return Color.FromArgb(0, 102, 51); }
        }
        public static Color ZalriViaGrey
        {
            get { return Color.FromArgb(192, 192, 192); }
        }
        public static Color ZalriViaWhite
        {
            get { return Color.FromArgb(255, 255, 255); }
        }
        public static Color TextBoxDPForeColor
        {
            get { return Color.FromArgb(0, 0, 0); }
        }
        public static Color ButtonDPOrangeWhenPushed
        {
            get { return Color.FromArgb(254, 204, 0); }
        }
        public static Color ControlBackColorDisabled
        {
            get { return Color.FromArgb(212, 208, 200); }
        }
        public static Color ControlForeColorDisabled
        {
            get { return Color.FromArgb(109, 109, 109); }
        }
        /// <summary>
        /// The number of unread messages drawn in the corner of a menu button.
        /// </summary>
        public static Color MessageNumberButtonColor
        {
            get { return Color.FromArgb(204, 0, 0); }
        }
    }
}
