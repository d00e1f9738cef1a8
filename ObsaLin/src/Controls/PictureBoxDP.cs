/*
 * A PictureBox subtype adding nothing; list views here use it as a backdrop.
 */
using System.Windows.Forms;

namespace ObsaLin.Controls
{
    public class PictureBoxDP:PictureBox
    {
        public PictureBoxDP()
        {
        }
    }
}
