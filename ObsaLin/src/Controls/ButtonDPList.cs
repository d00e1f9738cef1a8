/*
 * Draws a bitmap-only list button as a PictureBox with a hand-painted face bitmap: a flat grey
 * background, or an orange one while Pressed, with the foreground bitmap centred over the whole
 * control. The constructor stores the bitmap and calls SetButton(Control), which creates the face
 * and its Graphics, paints, attaches the control to the parent and hooks the mouse and enabled
 * events. Each repaint goes through SetButton(bool). Disabling the control greys the face and the
 * foreground bitmap, and re-enabling disposes the grey copy and restores the original.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ObsaLin.Colors;
using ObsaLin.Drawing;

namespace ObsaLin.Controls {
    public class ButtonDPList : PictureBox {
        /// <summary>
        /// Pixel offset applied to both X and Y while the mouse is down, so the button appears to
        /// sink.
        /// </summary>
        private const int highLighterWidth = 3;
        private bool pressed;
        private Rectangle rect;
        private Graphics graphics;
        private Bitmap faceBitmap;
        private Bitmap fgBitmap;
        /// <summary>
        /// Holds the original bitmap so a re-enable can restore it after the greyscale copy is
        /// disposed.
        /// </summary>
        private Bitmap fgBitmapBlack;
        public ButtonDPList(Rectangle buttonSizeAndLocation, Control control, Font font, Bitmap bitmap) {
            this.Location = buttonSizeAndLocation.Location;
            this.Size = buttonSizeAndLocation.Size;
            this.fgBitmap = bitmap;
            this.fgBitmapBlack = bitmap;
            this.Font = font;
            this.SetButton(control);
        }
        public bool Pressed {
            get {
                return this.pressed;
            }
            set {
                this.pressed = value;
                this.SetButton(false);
            }
        }
        public Graphics Graphics {
            get {
                return this.graphics;
            }
        }
        /// <summary>
        /// Unlike ButtonDP, assigning here repaints at once, and the new bitmap is also the one
        /// restored on re-enable.
        /// </summary>
        public Bitmap ForeGroundBitmap {
            get {
                return this.fgBitmap;
            }
            set {
                this.fgBitmap = this.fgBitmapBlack = value;
                this.SetButton(false);
            }
        }
        /// <summary>
        /// Shifts the control 3 pixels down and right; the colour depends only on Pressed, so
        /// holding the mouse does not turn the face orange.
        /// </summary>
        private void ButtonMouseDown(object sender, MouseEventArgs e) {
            this.Location = new Point((Location.X + highLighterWidth), (Location.Y + highLighterWidth));
            this.SetButton(true);
        }
        private void ButtonMouseUp(object sender, MouseEventArgs e) {
            if(!this.Disposing) {
                this.Location = new Point((Location.X - highLighterWidth), (Location.Y - highLighterWidth));
                this.SetButton(false);
            }
        }
        /// <summary>
        /// Called only from the constructor, so the handlers are hooked once; the face bitmap keeps
        /// the size given at construction.
        /// </summary>
        private void SetButton(Control control) {
            this.SetButtonColors();
            this.faceBitmap = new Bitmap(this.Size.Width, this.Size.Height);
			this.graphics = Graphics.FromImage(this.faceBitmap);
            this.SetButton(false);
            this.Image = this.faceBitmap;
            control.Controls.Add(this);
            this.BringToFront();
            this.MouseDown += new MouseEventHandler(this.ButtonMouseDown);
            this.MouseUp += new MouseEventHandler(this.ButtonMouseUp);
            this.EnabledChanged += new EventHandler(this.ButtonEnabledChanged);
        }
        private void SetButtonColors() {
            this.BackColor = ColorDP.ZalriViaGrey;
        }
        private void ButtonEnabledChanged(object sender, EventArgs e) {
            if(this.Enabled) {
                if(this.fgBitmap != this.fgBitmapBlack) {
                    this.fgBitmap.Dispose();
                }
                this.fgBitmap = this.fgBitmapBlack;
                this.SetButton(false);
            } else {
                this.SetButtonGray();
            }
        }
        private void SetButtonGray() {
            using(Bitmap grayCopy = PictureDrawingMethods.MakeGrayscale(this.faceBitmap)) {
                this.graphics.DrawImage(grayCopy, new Point(0, 0));
            }
            // No null check on the bitmap here; the constructor requires a foreground bitmap.
            this.fgBitmap = PictureDrawingMethods.MakeGrayscale(this.fgBitmap);
            this.Refresh();
        }
        /// <summary>
        /// Fills the face orange and draws the bitmap, then SetButton(bool) draws it again and
        /// refreshes.
        /// </summary>
        private void DrawMenuButtonWhenPushed() {
            this.graphics.Clear(ColorDP.ButtonDPOrangeWhenPushed);
            this.DrawButtonText();
            this.Refresh();
        }
        private void DrawRegularButton() {
            this.graphics.Clear(this.BackColor);
        }
        /// <summary>
        /// Only the pressed flag picks the face; the mouse-down argument is accepted but does not
        /// change the colour.
        /// </summary>
        private void SetButton(bool buttonHeldDown) {
            if(this.pressed) {
                this.DrawMenuButtonWhenPushed();
            } else {
                this.DrawRegularButton();
            }
            this.DrawButtonText();
            this.Refresh();
        }
        private void DrawButtonText() {
            // Centres the foreground over the full control bounds with no inset, and keeps the
            // returned rectangle in rect.
            this.rect = PictureDrawingMethods.DrawInMiddleOfRectangle(this.fgBitmap, this.graphics, new Rectangle(0, 0, this.Width, this.Height));
        }
    }
}
