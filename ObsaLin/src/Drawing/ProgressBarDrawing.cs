/*
 * Draws a progress bar: a green rectangle with a two-pixel white border, filled with white from
 * the left in proportion to count over maxCount.
 */
using System;
using System.Drawing;
using ObsaLin.Colors;
using DigPilotMath.Algebra;

namespace ObsaLin.Drawing
{
    public static class ProgressBarDrawing
    {
        public static void DrawStandardZalriViaProgressBar(System.Drawing.Rectangle rectangle, int count, int maxCount,
            System.Drawing.Graphics graphics)
        {
            graphics.FillRectangle(new System.Drawing.SolidBrush(ColorDP.ZalriViaGreen), rectangle);
            graphics.DrawRectangle(new Pen(ColorDP.ZalriViaWhite, 2), rectangle);
            // The fill width is the full width times count/maxCount, so count 3 of maxCount 4 in a
            // 200-wide rectangle fills 150; the height is the full height.
            var newRectangle = new System.Drawing.Rectangle(rectangle.X, rectangle.Y,
                Multiplication.Multiply(rectangle.Width, Convert.ToDouble(count) / Convert.ToDouble(maxCount)),
                rectangle.Height);
            graphics.FillRectangle(new System.Drawing.SolidBrush(ColorDP.ZalriViaWhite), newRectangle);
        }
    }
}
