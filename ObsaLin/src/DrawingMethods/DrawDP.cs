/*
 * Draws one progress frame onto a Graphics: a "current / total" sequence counter near the right
 * edge and a description line at the top left. Below them it draws a bar with its percentage for
 * Sequence reports, or only the percentage text otherwise. Offsets pass through
 * LocationAndSizeMethods.AdjustToScreenSize, and only the width of the given rectangle, plus its
 * height for the text-only case, affects the layout.
 */
using System;
using System.Drawing;
using ObsaLin.Colors;
using ObsaLin.Fonts;
using ProgressbarHelper = DigPilotIOMethods.ProgressbarHelper;

namespace ObsaLin.DrawingMethods
{
    public static class DrawDP
    {
        public static void DrawProgress(System.Drawing.Graphics g, ProgressbarHelper.ProgressWatcherEventArgs e,
            System.Drawing.Rectangle rectangleToDrawIn, int numberOfSequences, string describingTextFirst,int numberOfWithout)
        {
            Font font = FontsDP.ProgressWindowFont;
            SolidBrush brush = new SolidBrush(ColorDP.ZalriViaWhite);
            // The counter's x position is measured back from the rectangle's width, so it stays
            // near the right edge whatever the window size.
            g.DrawString(e.CurrentSequence + @" / " + numberOfSequences, font,
                brush, rectangleToDrawIn.Width - LocationAndSizeMethods.AdjustToScreenSize(50f), LocationAndSizeMethods.AdjustToScreenSize(20f));

            // The description always gets ", " and the report's TextToAdd appended, even when
            // TextToAdd is empty.
            g.DrawString(describingTextFirst + @", " + e.TextToAdd, font,
                brush, LocationAndSizeMethods.AdjustToScreenSize(30f), LocationAndSizeMethods.AdjustToScreenSize(20f));

            int xoffset = LocationAndSizeMethods.AdjustToScreenSize(30);
            int height = LocationAndSizeMethods.AdjustToScreenSize(50);
               var yoffset = LocationAndSizeMethods.AdjustToScreenSize(70);

            if (e.TypeOfSequence == ProgressbarHelper.ProgressWatcherEventArgs.TypeOfSequenceEnum.Sequence)
            {
                using (Pen pen = new Pen(ColorDP.ZalriViaWhite))
                {
                    g.DrawRectangle(pen, new System.Drawing.Rectangle(xoffset, yoffset, rectangleToDrawIn.Width - 2*xoffset, height));
                }
                // Fill width is the inner width times PercentageDoneCurrentSequence / 100: for an
                // 800-wide rectangle with xoffset 30 at 50 percent, that is 740 x 0.5 = 370.
                g.FillRectangle(brush,
                    new System.Drawing.Rectangle(xoffset, yoffset,
                                                                   (int)
                                                                       Math.Round(
                                                                           (((float) (rectangleToDrawIn.Width - 2*xoffset)
                                                                            )*e.PercentageDoneCurrentSequence/100), 0),
                        height));
                g.DrawString(e.PercentageDoneCurrentSequence + "%", font,
                    brush,
                    LocationAndSizeMethods.AdjustToScreenSize(30f), yoffset + height + LocationAndSizeMethods.AdjustToScreenSize(10));
            }
            else
            {
                // Reports that are not Sequence show only the percentage, laid out in a box that
                // starts at the bar's vertical offset.
                g.DrawString(e.PercentageDoneCurrentSequence + @"%", font,
                    brush,
                    new RectangleF(LocationAndSizeMethods.AdjustToScreenSize(30f), yoffset,
                        rectangleToDrawIn.Width - 2 * LocationAndSizeMethods.AdjustToScreenSize(30f), rectangleToDrawIn.Height));
            }
            font.Dispose();
            brush.Dispose();
        }
    }
}
