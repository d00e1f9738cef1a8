using System.Drawing;

namespace ObsaLin.Controls
{
    /// <summary>
    /// How DocumentClassDP writes the rows of a list: the heading row and the cells take the
    /// family and style of TitleFont, at the document's row size.
    /// </summary>
    public class PrintMethodDP
    {
        public Font TitleFont { get; set; }
    }
}
