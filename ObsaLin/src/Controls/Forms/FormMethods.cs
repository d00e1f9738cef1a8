using System.Windows.Forms;
using System.Drawing;
using ClassDefinitions;
using ObsaLin.Colors;

namespace ObsaLin.Controls.Forms
{
    /// <summary>
    /// Border helpers. The bordered version takes only FormDP, and the borderless one takes any
    /// Form.
    /// </summary>
    public static class FormMethods
    {
        /// <summary>
        /// Should be used with ObsaLin form objects
        /// </summary>
        public static void SetFormControlsWithBorders(FormDP formDP)
        {
            formDP.FormBorderStyle = FormBorderStyle.FixedSingle;
            formDP.ShowIcon = false;
        }

        /// <summary>
        /// Should be used with others than ObsaLin form objects
        /// </summary>
        public static void SetFormControlsWithoutBorders(Form form)
        {
            form.FormBorderStyle = FormBorderStyle.None;
            form.ShowIcon = false;
        }
    }

    /// <summary>
    /// The window state, size and location a form opens with
    /// </summary>
    public struct FormSizeAndLocationInformation
    {
        private FormWindowState windowState;
        private Size size;
        private Point location;

        public FormWindowState WindowState
        {
            get
            {
                return windowState;
            }
            set
            {
                windowState = value;
            }
        }
        public Size Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        public Point Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }
    }
}
