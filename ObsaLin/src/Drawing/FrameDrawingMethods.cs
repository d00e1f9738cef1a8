/*
 * Draws a five-pixel frame around a rectangle given by its location and size, and can first fill
 * the inside with the application's green. Each side is five one-pixel lines, at offsets 1 to 5
 * outside the rectangle, with one pen per line. The top runs from the palest green at its outer
 * edge to a mid green inside, the left uses mid greens, and the bottom and right run from
 * near-black outside to a darker green inside. Every pen and the brush live only for one call.
 */
using ObsaLin.Colors;
using System.Drawing;

namespace ObsaLin.Drawing
{
    public static class FrameDrawingMethods
    {
        /// <summary>
        /// The frame lies wholly outside the given rectangle: with location (10,10) and size
        /// (100,50), the outermost top line runs along y 5 from x 5 to x 115, and the innermost
        /// bottom line runs along y 61 from x 9 to x 111.
        /// </summary>
        public static void DrawGreenFrame(System.Drawing.Graphics graphics, System.Drawing.Point location, System.Drawing.Size size, bool withFill)
        {
            // Pens and the brush are created on every call and disposed at its end.
            var pen1 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(193, 213, 167), 1);
            var pen2 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(193, 213, 167), 1);
            var pen3 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(189, 211, 161), 1);

            var pen4 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(173, 200, 139), 1);
            var pen5 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(132, 172, 81), 1);

            var pen6 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(25, 38, 9), 1);
            var pen7 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(25, 38, 9), 1);
            var pen8 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(25, 38, 9), 1);
            var pen9 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(32, 49, 12), 1);
            var pen10 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(77, 116, 28), 1);


            var pen11 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(128, 170, 76), 1);
            var pen12 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(133, 173, 82), 1);
            var pen13 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(136, 175, 88), 1);
            var pen14 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(135, 174, 85), 1);
            var pen15 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(117, 162, 60), 1);

            var pen16 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(25, 38, 9), 1);
            var pen17 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(25, 38, 9), 1);
            var pen18 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(33, 49, 12), 1);
            var pen19 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(56, 85, 20), 1);
            var pen20 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(86, 130, 31), 1);
            System.Drawing.SolidBrush frameBackgroundColor = new System.Drawing.SolidBrush(ColorDP.ZalriViaGreen);
            #region Background
            // The fill is one pixel wider and taller than size, so it reaches the innermost frame
            // lines at offset 1 on every side; in the example above it covers x 10 to 110 and y 10
            // to 60.
            if (withFill)
            {
                graphics.FillRectangle(frameBackgroundColor, location.X, location.Y, size.Width + 1, size.Height + 1);                
            }
            #endregion
            #region Top
            // Lines are drawn outermost first, and each one ends one pixel further in at both ends
            // than the line before, so every ring of four lines meets exactly at its own corners.
            graphics.DrawLine(pen1, location.X - 5, location.Y - 5, location.X + size.Width + 5, location.Y - 5);
            graphics.DrawLine(pen2, location.X - 4, location.Y - 4, location.X + size.Width + 4, location.Y - 4);
            graphics.DrawLine(pen3, location.X - 3, location.Y - 3, location.X + size.Width + 3, location.Y - 3);
            graphics.DrawLine(pen4, location.X - 2, location.Y - 2, location.X + size.Width + 2, location.Y - 2);
            graphics.DrawLine(pen5, location.X - 1, location.Y - 1, location.X + size.Width + 1, location.Y - 1);
            #endregion
            #region Bottom
            graphics.DrawLine(pen6, location.X - 5, location.Y + size.Height + 5, location.X + size.Width + 5, location.Y + size.Height + 5);
            graphics.DrawLine(pen7, location.X - 4, location.Y + size.Height + 4, location.X + size.Width + 4, location.Y + size.Height + 4);
            graphics.DrawLine(pen8, location.X - 3, location.Y + size.Height + 3, location.X + size.Width + 3, location.Y + size.Height + 3);
            graphics.DrawLine(pen9, location.X - 2, location.Y + size.Height + 2, location.X + size.Width + 2, location.Y + size.Height + 2);
            graphics.DrawLine(pen10, location.X - 1, location.Y + size.Height + 1, location.X + size.Width + 1, location.Y + size.Height + 1);
            #endregion
            #region Right
            // Right lines are drawn after top and bottom, so the corner pixels they share take the
            // right side's dark colours.
            graphics.DrawLine(pen16, location.X + size.Width + 5, location.Y - 5, location.X + size.Width + 5, location.Y + size.Height + 5);
            graphics.DrawLine(pen17, location.X + size.Width + 4, location.Y - 4, location.X + size.Width + 4, location.Y + size.Height + 4);
            graphics.DrawLine(pen18, location.X + size.Width + 3, location.Y - 3, location.X + size.Width + 3, location.Y + size.Height + 3);
            graphics.DrawLine(pen19, location.X + size.Width + 2, location.Y - 2, location.X + size.Width + 2, location.Y + size.Height + 2);
            graphics.DrawLine(pen20, location.X + size.Width + 1, location.Y - 1, location.X + size.Width + 1, location.Y + size.Height + 1);
            #endregion
            #region Left
            // The left side is drawn last and takes the top-left and bottom-left corner pixels of
            // every ring.
            graphics.DrawLine(pen11, location.X - 5, location.Y - 5, location.X - 5, location.Y + size.Height + 5);
            graphics.DrawLine(pen12, location.X - 4, location.Y - 4, location.X - 4, location.Y + size.Height + 4);
            graphics.DrawLine(pen13, location.X - 3, location.Y - 3, location.X - 3, location.Y + size.Height + 3);
            graphics.DrawLine(pen14, location.X - 2, location.Y - 2, location.X - 2, location.Y + size.Height + 2);
            graphics.DrawLine(pen15, location.X - 1, location.Y - 1, location.X - 1, location.Y + size.Height + 1);
            #endregion
            // The array lists all twenty pens and the brush; a pen added above is only released if
            // it is added here as well.
            foreach (System.IDisposable drawingTool in new System.IDisposable[] { pen1, pen2, pen3, pen4, pen5, pen6, pen7, pen8, pen9, pen10,
                pen11, pen12, pen13, pen14, pen15, pen16, pen17, pen18, pen19, pen20, frameBackgroundColor })
            {
                drawingTool.Dispose();
            }
        }

    }

 
}
