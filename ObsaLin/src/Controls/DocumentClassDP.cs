using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Writes the columns and rows of a ListViewDP as a table to a PDF file named after the title,
    /// in the user's documents folder. The title stands in the top margin; the rows follow on as
    /// many A4 pages as they need, each page starting with the heading row when
    /// DrawAnyHeadingRows is set.
    /// </summary>
    public class DocumentClassDP
    {
        private const double MarginInMm = 15;
        private const double RowFontSize = 10;

        static DocumentClassDP()
        {
            GlobalFontSettings.FallbackFontResolver = new DejaVuFontResolver();
        }

        public ListViewDP PrintableListViewDP { get; set; }
        public PrintMethodDP PrintMethodDP { get; set; }
        public string Title { get; set; }
        public Font TitleFont { get; set; }
        public Color FontTitleColor { get; set; }
        /// <summary>
        /// The colour of the lines and of the heading row's background.
        /// </summary>
        public Color ImageColor { get; set; }
        public bool DrawLines { get; set; }
        public bool DrawAnyHeadingRows { get; set; }
        public int MarginTopInMm { get; set; }

        public void CreatePDFDocument()
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = Title;
            XFont rowFont = new XFont(PrintMethodDP.TitleFont.FontFamily.Name, RowFontSize, (XFontStyleEx)PrintMethodDP.TitleFont.Style);
            XPen linePen = new XPen(XColor.FromArgb(ImageColor.ToArgb()), 0.5);
            double rowHeight = rowFont.GetHeight() * 1.5;
            int numberOfColumns = PrintableListViewDP.Columns.Count;
            double bottom;
            double width;
            XGraphics graphics = StartPage(document, rowHeight, out width, out bottom);
            double left = XUnit.FromMillimeter(MarginInMm).Point;
            double y = XUnit.FromMillimeter(MarginTopInMm).Point + (DrawAnyHeadingRows ? rowHeight : 0);

            for (int i = 0; i < PrintableListViewDP.Items.Count; i++)
            {
                // The next row would run into the bottom margin, so it goes on a new page.
                if (y + rowHeight > bottom)
                {
                    graphics.Dispose();
                    graphics = StartPage(document, rowHeight, out width, out bottom);
                    y = XUnit.FromMillimeter(MarginTopInMm).Point + (DrawAnyHeadingRows ? rowHeight : 0);
                }

                ListViewItem item = PrintableListViewDP.Items[i];
                string[] cells = new string[numberOfColumns];
                for (int column = 0; column < numberOfColumns && column < item.SubItems.Count; column++)
                {
                    cells[column] = item.SubItems[column].Text;
                }
                DrawRow(graphics, cells, rowFont, XBrushes.Black, left, y, width, rowHeight);
                y += rowHeight;
                if (DrawLines)
                {
                    graphics.DrawLine(linePen, left, y, left + width, y);
                    for (int column = 0; column <= numberOfColumns; column++)
                    {
                        double x = left + column * width / numberOfColumns;
                        graphics.DrawLine(linePen, x, y - rowHeight, x, y);
                    }
                }
            }
            graphics.Dispose();
            document.Save(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Title + ".pdf"));
        }

        /// <summary>
        /// Adds a page with the title in its top margin and, when DrawAnyHeadingRows is set, the
        /// heading row below it.
        /// </summary>
        private XGraphics StartPage(PdfDocument document, double rowHeight, out double width, out double bottom)
        {
            PdfPage page = document.AddPage();
            XGraphics graphics = XGraphics.FromPdfPage(page);
            double left = XUnit.FromMillimeter(MarginInMm).Point;
            double top = XUnit.FromMillimeter(MarginTopInMm).Point;
            width = page.Width.Point - 2 * left;
            bottom = page.Height.Point - left;
            XFont titleFont = new XFont(TitleFont.FontFamily.Name, TitleFont.SizeInPoints, (XFontStyleEx)TitleFont.Style);
            graphics.DrawString(Title, titleFont, new XSolidBrush(XColor.FromArgb(FontTitleColor.ToArgb())),
                                new XRect(left, 0, width, top), XStringFormats.Center);
            if (DrawAnyHeadingRows)
            {
                string[] headings = new string[PrintableListViewDP.Columns.Count];
                for (int column = 0; column < headings.Length; column++)
                {
                    headings[column] = PrintableListViewDP.Columns[column].Text;
                }
                graphics.DrawRectangle(new XSolidBrush(XColor.FromArgb(ImageColor.ToArgb())), left, top, width, rowHeight);
                DrawRow(graphics, headings, new XFont(PrintMethodDP.TitleFont.FontFamily.Name, RowFontSize, XFontStyleEx.Bold),
                        XBrushes.White, left, top, width, rowHeight);
            }
            return graphics;
        }

        /// <summary>
        /// The columns share the width equally; a text longer than its cell is cut at the cell's
        /// edge.
        /// </summary>
        private static void DrawRow(XGraphics graphics, string[] cells, XFont font, XBrush brush,
                                    double left, double y, double width, double rowHeight)
        {
            double columnWidth = width / cells.Length;
            for (int column = 0; column < cells.Length; column++)
            {
                XRect cell = new XRect(left + column * columnWidth + 2, y, columnWidth - 4, rowHeight);
                XGraphicsState state = graphics.Save();
                graphics.IntersectClip(cell);
                graphics.DrawString(cells[column] ?? string.Empty, font, brush, cell, XStringFormats.CenterLeft);
                graphics.Restore(state);
            }
        }
    }
}
