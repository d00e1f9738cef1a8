/*
 * Helpers that draw a bitmap onto a Graphics at its natural size and centred, scaled to fit a
 * rectangle, or scaled and centred, plus one that returns a grayscale copy of a bitmap. The two
 * fitting methods scale by the larger of the two size ratios. That keeps the picture's aspect
 * ratio, keeps it inside the rectangle, and lets them return the rectangle actually drawn.
 */
using DigPilotMath.Algebra;
using System;
using System.Drawing;
using System.Linq;

namespace ObsaLin.Drawing
{
    public static class PictureDrawingMethods
    {
        /// <summary>
        /// Draws at natural size, offset by half the spare width and height as computed by
        /// Division.Divide; a picture larger than the target gets negative offsets and overhangs
        /// both sides.
        /// </summary>
        public static void DrawInMiddle(System.Drawing.Bitmap pictureToDraw,
            System.Drawing.Size sizePictureToDrawOn, System.Drawing.Graphics graphicsPictureToDrawOn)
        {
            int xpos = Division.Divide(sizePictureToDrawOn.Width - pictureToDraw.Width, 2d);
            int ypos = Division.Divide(sizePictureToDrawOn.Height - pictureToDraw.Height, 2d);
            graphicsPictureToDrawOn.DrawImage(pictureToDraw, xpos, ypos);
        }

        public static System.Drawing.Rectangle DrawToFitRectangle(System.Drawing.Bitmap pictureToDraw, System.Drawing.Graphics graphicsPictureToDrawOn, System.Drawing.Rectangle constraintRectangle)
        {
            // Each ratio says how many times the picture exceeds the rectangle in that direction.
            // For a 400 x 200 picture in a 200 x 200 rectangle, heightRatio is 1 and widthRatio is
            // 2, so the width branch gives 200 x 100.
            var heightRatio = (float)pictureToDraw.Height / constraintRectangle.Height;
            var widthRatio = (float)pictureToDraw.Width / constraintRectangle.Width;
            var destinationRectangle = new System.Drawing.Rectangle();
            destinationRectangle.Location = constraintRectangle.Location;
            // Equal ratios take the width branch, which then fills the rectangle exactly.
            if (heightRatio > widthRatio) //If the height is the limiting factor
            {
                destinationRectangle.Height = constraintRectangle.Height;
                destinationRectangle.Width = (int) Math.Round(pictureToDraw.Width/(double) heightRatio, 0);
            }
            else //If the width is the limiting factor
            {
                destinationRectangle.Width = constraintRectangle.Width;
                destinationRectangle.Height = (int) Math.Round(pictureToDraw.Height/(double) widthRatio, 0);
            }
            // Drawn from the rectangle's top-left corner; any spare space is left below or to the
            // right.
            graphicsPictureToDrawOn.DrawImage(pictureToDraw, destinationRectangle, new System.Drawing.Rectangle(0, 0, pictureToDraw.Width, pictureToDraw.Height), System.Drawing.GraphicsUnit.Pixel);
            return destinationRectangle;
        }

        public static System.Drawing.Rectangle DrawInMiddleOfRectangle(System.Drawing.Bitmap pictureToDraw,
            System.Drawing.Graphics graphicsPictureToDrawOn, System.Drawing.Rectangle constraintRectangle)
        {
            var heightRatio = (float)pictureToDraw.Height / constraintRectangle.Height;
            var widthRatio = (float)pictureToDraw.Width / constraintRectangle.Width;
            var destinationRectangle = new System.Drawing.Rectangle();
            destinationRectangle.Location = constraintRectangle.Location;
            if (heightRatio > widthRatio) //If the height is the limiting factor
            {
                destinationRectangle.Height = constraintRectangle.Height;
                destinationRectangle.Width = (int) Math.Round(pictureToDraw.Width/(double) heightRatio, 0);
            }
            else //If the width is the limiting factor
            {
                destinationRectangle.Width = constraintRectangle.Width;
                destinationRectangle.Height = (int) Math.Round(pictureToDraw.Height/(double) widthRatio, 0);
            }
            var point = destinationRectangle.Location;
            // Centres the scaled picture by adding half the spare space, rounded: a 400 x 200
            // picture in a 200 x 200 rectangle at (0,0) has 100 spare in height and lands at
            // (0,50) with size 200 x 100.
            destinationRectangle.Location = new Point(point.X + (int) Math.Round((constraintRectangle.Width - destinationRectangle.Width)/2d, 0), destinationRectangle.Location.Y + (int) Math.Round((constraintRectangle.Height - destinationRectangle.Height)/2d, 0));
            graphicsPictureToDrawOn.DrawImage(pictureToDraw, destinationRectangle, new System.Drawing.Rectangle(0, 0, pictureToDraw.Width, pictureToDraw.Height), System.Drawing.GraphicsUnit.Pixel);
            // Returns the rectangle actually covered, after centring.
            return destinationRectangle;
        }

        public static System.Drawing.Bitmap MakeGrayscale(System.Drawing.Bitmap original)
        {
            //create a blank bitmap the same size as original
            System.Drawing.Bitmap newBitmap = new System.Drawing.Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitmap);
#pragma warning disable 618
            // Each output red, green and blue becomes 0.3 R + 0.59 G + 0.11 B of the source pixel,
            // the usual luminance weights, while alpha passes through unchanged.
            var colorMatrix = new System.Drawing.Imaging.ColorMatrix(new[]
            {
                new[] {.3f, .3f, .3f, 0, 0},
                new[] {.59f, .59f, .59f, 0, 0},
                new[] {.11f, .11f, .11f, 0, 0},
                new float[] {0, 0, 0, 1, 0},
                new float[] {0, 0, 0, 0, 1}
            });
#pragma warning restore 618
            //create some image attributes
            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();

            //set the color matrix attribute
            attributes.SetColorMatrix(colorMatrix);

            //draw the original image on the new image
            //using the grayscale color matrix
            g.DrawImage(original, new System.Drawing.Rectangle(0, 0, original.Width, original.Height),
                0, 0, original.Width, original.Height, System.Drawing.GraphicsUnit.Pixel, attributes);

            //dispose the Graphics object
            g.Dispose();
            // The caller receives a new bitmap to dispose of; the original is not changed.
            return newBitmap;
        }
    }


}
