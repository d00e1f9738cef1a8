/*
 * Draws a custom button as a PictureBox whose Image is an offscreen bitmap painted by hand: an
 * 8-pixel bevel, then a caption or foreground bitmap, and optionally a message-count badge. Both
 * constructors store their inputs and call SetButton(Control), which creates the bitmap and its
 * Graphics, paints the face, attaches the control to its parent and hooks the mouse and enabled
 * events. Every later change (text, pressed state, badge, mouse press and release, re-enable) goes
 * through SetButton(bool), which repaints the whole face into that same bitmap. The face is
 * repainted in this order: bevel, then InitializeColors' palette picked by ButtonType, then
 * foreground, caption and badge, then Refresh.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using ObsaLin.Colors;
using ObsaLin.Drawing;
using ObsaLin.Fonts;

#endregion

namespace ObsaLin.Controls {
    public class ButtonDP : PictureBox {
        #region ButtonType enum

        /// <summary>
        /// Chooses the palette in InitializeColors and, for buttons with a foreground bitmap, where
        /// the bitmap and caption go; KeyBoard has no case of its own, so it takes the default
        /// palette and, with a bitmap, draws neither bitmap nor caption.
        /// </summary>
        public enum ButtonType {
            Regular,
            MainButton,
            BigMenuButton,
            YesNoOK,
            Calculator,
            KeyBoard
        }

        #endregion

        /// <summary>
        /// Distance in pixels, in both X and Y, that the control moves while the mouse is held
        /// down, so the face appears to sink.
        /// </summary>
        private const int HighLighterWidth = 3;
        /// <summary>
        /// When true, DrawButtonText adds the _msgNum badge; set by SetMessageNumber and cleared by
        /// DiscardMessageNumber.
        /// </summary>
        private bool _messageNumberButton;
        private bool _isMenuButton;
        /// <summary>
        /// Gives the pushed look only when _isMenuButton is also true; see SetButton(bool).
        /// </summary>
        private bool _pressed;
        private int _msgNum;
        /// <summary>
        /// Bounds returned by the foreground-bitmap drawing helpers; MainButton and BigMenuButton
        /// captions are placed to the right of it.
        /// </summary>
        private Rectangle _rect;
        /// <summary>
        /// Created once over _faceBitmap in SetButton(Control), and every draw call in this class
        /// paints through it.
        /// </summary>
        private Graphics _graphics;
        /// <summary>
        /// The live drawing surface behind Image; it is greyed only when the control is
        /// disabled.
        /// </summary>
        private Bitmap _faceBitmap;
        /// <summary>
        /// The bitmap that is actually drawn; while the control is disabled it is a greyscale copy
        /// made by SetButtonGray.
        /// </summary>
        private Bitmap _fgBitmap;
        /// <summary>
        /// Keeps the original foreground so ButtonEnabledChanged can restore it after the greyscale
        /// copy is disposed.
        /// </summary>
        private Bitmap _fgBitmapBlack;
        private string _text;
        private bool _hasForeGround;
        /// <summary>
        /// True when the caption is non-empty; only buttons with a foreground bitmap check it
        /// before drawing the caption.
        /// </summary>
        private bool _addText;
        /// <summary>
        /// Default cream palette for the raised face; InitializeColors overwrites these values
        /// before the first paint.
        /// </summary>
        private Color _light1 = Color.FromArgb(255, 255, 255);
        private Color _light2 = Color.FromArgb(246, 244, 208);
        private Color _light3 = Color.FromArgb(246, 243, 205);
        private Color _light4 = Color.FromArgb(225, 224, 206);
        private Color _dark1 = Color.FromArgb(196, 194, 158);
        private Color _dark2 = Color.FromArgb(219, 217, 177);
        private Color _dark3 = Color.FromArgb(247, 245, 214);
        private Color _dark4 = Color.FromArgb(248, 247, 220);
        private Color _dark5 = Color.FromArgb(244, 242, 199);
        private Color _dark6 = Color.FromArgb(171, 169, 138);
        private Color _dark7 = Color.FromArgb(146, 145, 118);
        private Color _dark8 = Color.FromArgb(231, 229, 186);
        /// <summary>
        /// The "pushed" fields hold the pressed-look palette, which is in yellow and orange tones.
        /// </summary>
        private Color _lightPushed1 = Color.FromArgb(255, 255, 255);
        private Color _lightPushed2 = Color.FromArgb(254, 214, 50);
        private Color _lightPushed3 = Color.FromArgb(254, 212, 38);
        private Color _lightPushed4 = Color.FromArgb(230, 209, 127);
        private Color _darkPushed1 = Color.FromArgb(205, 164, 0);
        private Color _darkPushed2 = Color.FromArgb(230, 184, 0);
        private Color _darkPushed3 = Color.FromArgb(254, 225, 102);
        private Color _darkPushed4 = Color.FromArgb(254, 225, 102);
        private Color _darkPushed5 = Color.FromArgb(254, 204, 0);
        private Color _darkPushed6 = Color.FromArgb(204, 163, 0);
        private Color _darkPushed7 = Color.FromArgb(153, 122, 0);
        private Color _darkPushed8 = Color.FromArgb(229, 184, 0);
        /// <summary>
        /// Fixed at construction, so the palette and layout cannot change over the control's
        /// lifetime.
        /// </summary>
        private readonly ButtonType _buttonType;

        /// <summary>
        /// Caption-only button: _hasForeGround stays false, so DrawButtonText centres the text and
        /// draws no bitmap.
        /// </summary>
        public ButtonDP(Rectangle buttonSizeAndLocation, string text, Control control,
                        Font font, ButtonType buttonType) {
            Location = buttonSizeAndLocation.Location;
            Size = buttonSizeAndLocation.Size;
            _text = text;
            _hasForeGround = false;
            Font = font;
            _buttonType = buttonType;
            SetButton(control);
        }

        /// <summary>
        /// Bitmap button: the same bitmap goes into both foreground fields, so they compare equal
        /// until the control is disabled.
        /// </summary>
        public ButtonDP(Rectangle buttonSizeAndLocation, string text, Control control,
                        Font font, Bitmap bitmap, ButtonType buttonType) {
            Location = buttonSizeAndLocation.Location;
            Size = buttonSizeAndLocation.Size;
            _text = text;
            _hasForeGround = true;
            _fgBitmap = bitmap;
            _fgBitmapBlack = bitmap;
            Font = font;
            _buttonType = buttonType;
            SetButton(control);
        }

        /// <summary>
        /// Setting this does not repaint; it takes effect at the next SetButton(bool) call.
        /// </summary>
        public bool IsMenuButton {
            get { return _isMenuButton; }
            set { _isMenuButton = value; }
        }

        /// <summary>
        /// Repaints at once; the orange pushed face appears only if IsMenuButton is true, otherwise
        /// the regular face is redrawn.
        /// </summary>
        public bool Pressed {
            get { return _pressed; }
            set {
                _pressed = value;
                SetButton(false);
            }
        }

        /// <summary>
        /// Exposes the Graphics that paints the face bitmap; anything drawn through it is cleared
        /// at the next repaint, because both face painters start with Clear.
        /// </summary>
        public Graphics Graphics {
            get { return _graphics; }
        }

        /// <summary>
        /// Assigning here does not redraw, and the new image shows only at the next repaint.
        /// Re-enabling the control shows the bitmap last assigned here or given to the constructor.
        /// </summary>
        public Bitmap ForeGroundBitmap {
            get { return _fgBitmap; }
            set { _fgBitmap = _fgBitmapBlack = value; }
        }

        public string ButtonText {
            get { return _text; }
        }

        /// <summary>
        /// Changing case cannot change whether the text is empty, so _addText stays valid without
        /// recomputing.
        /// </summary>
        public void SetTextToUpper() {
            _text = _text.ToUpper();
            SetButton(false);
        }

        public void SetTextToLower() {
            _text = _text.ToLower();
            SetButton(false);
        }

        /// <summary>
        /// Moves the control down and right by HighLighterWidth and paints the pushed face; for
        /// example, a button at (100, 50) moves to (103, 53).
        /// </summary>
        private void ButtonMouseDown(object sender, MouseEventArgs e) {
            Location = new Point((Location.X + HighLighterWidth), (Location.Y + HighLighterWidth));
            SetButton(true);
        }

        private void ButtonMouseUp(object sender, MouseEventArgs e) {
            // Skipped while the control is being disposed; otherwise it undoes the MouseDown
            // shift, so (103, 53) returns to (100, 50), and repaints the regular or persistent
            // pressed face.
            if (!Disposing) {
                Location = new Point((Location.X - HighLighterWidth), (Location.Y - HighLighterWidth));
                SetButton(false);
            }
        }

        /// <summary>
        /// Called only from the constructors, so the event handlers are attached exactly once per
        /// control.
        /// </summary>
        private void SetButton(Control control) {
            InitializeColors();
            // An empty caption turns off the caption for bitmap buttons.
            _addText = _text == string.Empty ? false : true;

            // The face bitmap is sized from Size at construction and is not rebuilt afterwards.
            _faceBitmap = new Bitmap(Size.Width, Size.Height);

            _graphics = Graphics.FromImage(_faceBitmap);

            // The face is painted before it becomes Image, so the control never shows an unpainted
            // bitmap.
            SetButton(false);

            Image = _faceBitmap;
            // The button adds itself to the given parent and brings itself to the front, so
            // callers need not add it.
            control.Controls.Add(this);

            BringToFront();

            MouseDown += ButtonMouseDown;
            MouseUp += ButtonMouseUp;
            EnabledChanged += ButtonEnabledChanged;
        }

        /// <summary>
        /// Calculator buttons get a grey palette; every other type gets the cream palette plus the
        /// yellow and orange pushed palette.
        /// </summary>
        private void InitializeColors() {
            switch (_buttonType) {
                // This branch leaves the pushed fields alone, so a Calculator button keeps the
                // pushed colours set by the field initialisers.
                case ButtonType.Calculator:
                    BackColor = ColorDP.ZalriViaGrey;
                    _light1 = Color.FromArgb(255, 255, 255);
                    _light2 = Color.FromArgb(206, 206, 206);
                    _light3 = Color.FromArgb(203, 203, 203);
                    _light4 = Color.FromArgb(205, 205, 205);
                    _dark1 = Color.FromArgb(155, 155, 155);
                    _dark2 = Color.FromArgb(175, 175, 175);
                    _dark3 = Color.FromArgb(213, 213, 213);
                    _dark4 = Color.FromArgb(219, 219, 219);
                    _dark5 = Color.FromArgb(196, 196, 196);
                    _dark6 = Color.FromArgb(135, 135, 135);
                    _dark7 = Color.FromArgb(116, 116, 116);
                    _dark8 = Color.FromArgb(183, 183, 183);
                    break;
                case ButtonType.YesNoOK:
                case ButtonType.MainButton:
                case ButtonType.BigMenuButton:
                case ButtonType.Regular:
                // The default also covers KeyBoard, the only enum value not listed.
                default:
                    BackColor = ColorDP.ZalriViaWhite;
                    _light1 = Color.FromArgb(255, 255, 255);
                    _light2 = Color.FromArgb(246, 244, 208);
                    _light3 = Color.FromArgb(246, 243, 205);
                    _light4 = Color.FromArgb(225, 224, 206);
                    _dark1 = Color.FromArgb(196, 194, 158);
                    _dark2 = Color.FromArgb(219, 217, 177);
                    _dark3 = Color.FromArgb(247, 245, 214);
                    _dark4 = Color.FromArgb(248, 247, 220);
                    _dark5 = Color.FromArgb(244, 242, 199);
                    _dark6 = Color.FromArgb(171, 169, 138);
                    _dark7 = Color.FromArgb(146, 145, 118);
                    _dark8 = Color.FromArgb(231, 229, 186);
                    _lightPushed1 = Color.FromArgb(255, 255, 255);
                    _lightPushed2 = Color.FromArgb(254, 214, 50);
                    _lightPushed3 = Color.FromArgb(254, 212, 38);
                    _lightPushed4 = Color.FromArgb(230, 209, 127);
                    _darkPushed1 = Color.FromArgb(205, 164, 0);
                    _darkPushed2 = Color.FromArgb(230, 184, 0);
                    _darkPushed3 = Color.FromArgb(254, 225, 102);
                    _darkPushed4 = Color.FromArgb(254, 225, 102);
                    _darkPushed5 = Color.FromArgb(254, 204, 0);
                    _darkPushed6 = Color.FromArgb(204, 163, 0);
                    _darkPushed7 = Color.FromArgb(153, 122, 0);
                    _darkPushed8 = Color.FromArgb(229, 184, 0);
                    break;
            }
        }

        /// <summary>
        /// On re-enable, restores the original foreground and repaints the full face; on disable,
        /// greys what is already drawn.
        /// </summary>
        private void ButtonEnabledChanged(object sender, EventArgs e) {
            if (Enabled) {
                // The two fields differ only after SetButtonGray has replaced _fgBitmap with a
                // greyscale copy, and that copy is disposed here before the original is restored.
                if (_fgBitmap != _fgBitmapBlack) {
                    _fgBitmap.Dispose();
                }
                _fgBitmap = _fgBitmapBlack;
                SetButton(false);
            }
            else {
                SetButtonGray();
            }
        }

        private void SetButtonGray() {
            // Greys the face in place by drawing a greyscale copy over it; the copy is disposed
            // right after drawing.
            using (Bitmap grayCopy = PictureDrawingMethods.MakeGrayscale(_faceBitmap)) {
                _graphics.DrawImage(grayCopy, new Point(0, 0));
            }
            if (_hasForeGround) {
                // The greyscale foreground is not drawn now (the face copy above already greys
                // it); it replaces _fgBitmap so repaints made while disabled stay grey.
                _fgBitmap = PictureDrawingMethods.MakeGrayscale(_fgBitmap);
            }
            Refresh();
        }

        /// <summary>
        /// Same bevel geometry as DrawRegularButton, with the pushed palette on an orange
        /// background.
        /// </summary>
        private void DrawMenuButtonWhenPushed() {
            // CLEAR
            _graphics.Clear(ColorDP.ButtonDPOrangeWhenPushed);
            
            // TOP
            // 1
            _graphics.FillRectangle(new SolidBrush(_lightPushed1), new Rectangle(0, 0, Width, 1));
            // 2
            _graphics.FillRectangle(new SolidBrush(_lightPushed2), new Rectangle(0, 1, Width, 6));
            // 3
            _graphics.FillRectangle(new SolidBrush(_lightPushed2), new Rectangle(0, 7, Width, 1));
            // 4.1
            _graphics.FillRectangle(new SolidBrush(_lightPushed4), new Rectangle(0, Height - 1, Width, 1));
            // 4.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(1, Height - 2, Width - 2, 1));
            // 5.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(2, Height - 3, Width - 4, 1));
            // 6.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(3, Height - 4, Width - 6, 1));
            // 7.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(4, Height - 5, Width - 8, 1));
            // 8.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(5, Height - 6, Width - 10, 1));
            // 9.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed1), new Rectangle(6, Height - 7, Width - 12, 1));
            // 10.2
            _graphics.FillRectangle(new SolidBrush(_darkPushed2), new Rectangle(7, Height - 8, Width - 14, 1));

            // LEFT SIDE
            // 1
            _graphics.FillRectangle(new SolidBrush(_darkPushed3), new Rectangle(0, 0, 1, Height));
            // 2
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(1, 1, 1, Height - 2));
            // 3
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(2, 2, 1, Height - 4));
            // 4
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(3, 3, 1, Height - 6));
            // 5
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(4, 4, 1, Height - 8));
            // 6
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(5, 5, 1, Height - 10));
            // 7
            _graphics.FillRectangle(new SolidBrush(_darkPushed4), new Rectangle(6, 6, 1, Height - 12));
            // 8
            _graphics.FillRectangle(new SolidBrush(_darkPushed5), new Rectangle(7, 7, 1, Height - 14));

            // RIGHT SIDE
            // 1
            _graphics.FillRectangle(new SolidBrush(_darkPushed6), new Rectangle(Width - 1, 0, 1, Height));
            // 2
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 2, 1, 1, Height - 2));
            // 3
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 3, 2, 1, Height - 4));
            // 4
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 4, 3, 1, Height - 6));
            // 5
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 5, 4, 1, Height - 8));
            // 6
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 6, 5, 1, Height - 10));
            // 7
            _graphics.FillRectangle(new SolidBrush(_darkPushed7), new Rectangle(Width - 7, 6, 1, Height - 12));
            // 8
            _graphics.FillRectangle(new SolidBrush(_darkPushed8), new Rectangle(Width - 8, 7, 1, Height - 14));

            // Draws the caption and refreshes by itself, so the pushed face is complete even
            // without the rest of SetButton(bool).
            DrawButtonText();
            Refresh();
        }

        /// <summary>
        /// Paints an 8-pixel bevel. Rows 0 to 7 form the light top edge. The bottom row is a
        /// full-width line, and above it seven rows each narrow by one pixel per side, giving a
        /// bevel. Later the side columns shrink by two pixels per step and overwrite the corners.
        /// For example, with Width 100 and Height 40, the strip Rectangle(2, 37, 96, 1) covers x 2
        /// to 97. At a height of 14, the innermost side strips have zero length.
        /// </summary>
        private void DrawRegularButton() {
            // CLEAR
            _graphics.Clear(BackColor);
            
            // TOP
            // 1
            _graphics.FillRectangle(new SolidBrush(_light1), new Rectangle(0, 0, Width, 1));
            // 2
            _graphics.FillRectangle(new SolidBrush(_light2), new Rectangle(0, 1, Width, 6));
            // 3
            _graphics.FillRectangle(new SolidBrush(_light2), new Rectangle(0, 7, Width, 1));
            // 4.1
            _graphics.FillRectangle(new SolidBrush(_light4), new Rectangle(0, Height - 1, Width, 1));
            // 4.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(1, Height - 2, Width - 2, 1));
            // 5.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(2, Height - 3, Width - 4, 1));
            // 6.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(3, Height - 4, Width - 6, 1));
            // 7.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(4, Height - 5, Width - 8, 1));
            // 8.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(5, Height - 6, Width - 10, 1));
            // 9.2
            _graphics.FillRectangle(new SolidBrush(_dark1), new Rectangle(6, Height - 7, Width - 12, 1));
            // 10.2
            _graphics.FillRectangle(new SolidBrush(_dark2), new Rectangle(7, Height - 8, Width - 14, 1));

            // LEFT SIDE
            // 1
            _graphics.FillRectangle(new SolidBrush(_dark3), new Rectangle(0, 0, 1, Height));
            // 2
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(1, 1, 1, Height - 2));
            // 3
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(2, 2, 1, Height - 4));
            // 4
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(3, 3, 1, Height - 6));
            // 5
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(4, 4, 1, Height - 8));
            // 6
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(5, 5, 1, Height - 10));
            // 7
            _graphics.FillRectangle(new SolidBrush(_dark4), new Rectangle(6, 6, 1, Height - 12));
            // 8
            _graphics.FillRectangle(new SolidBrush(_dark5), new Rectangle(7, 7, 1, Height - 14));

            // RIGHT SIDE
            // 1
            _graphics.FillRectangle(new SolidBrush(_dark6), new Rectangle(Width - 1, 0, 1, Height));
            // 2
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 2, 1, 1, Height - 2));
            // 3
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 3, 2, 1, Height - 4));
            // 4
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 4, 3, 1, Height - 6));
            // 5
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 5, 4, 1, Height - 8));
            // 6
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 6, 5, 1, Height - 10));
            // 7
            _graphics.FillRectangle(new SolidBrush(_dark7), new Rectangle(Width - 7, 6, 1, Height - 12));
            // 8
            _graphics.FillRectangle(new SolidBrush(_dark8), new Rectangle(Width - 8, 7, 1, Height - 14));
        }

        /// <summary>
        /// The pushed face shows while the mouse is held down, or persistently when Pressed and
        /// IsMenuButton are both true; any other state gets the regular face.
        /// </summary>
        private void SetButton(bool buttonHeldDown) {
            if ((_pressed && _isMenuButton) || (buttonHeldDown)) {
                DrawMenuButtonWhenPushed();
            }
            else {
                DrawRegularButton();
            }
            DrawButtonText();
            Refresh();
        }

        private void DrawButtonText() {
            // Caption-only buttons get centred text and then return, so the message-number badge
            // is drawn only on buttons with a foreground bitmap.
            if (!_hasForeGround) {
                string text;
                // The string that the helper passes back through its out parameter is drawn in
                // place of _text.
                PointF pt = LocationAndSizeMethods.LocateStringInMiddleOfRectangle(Size, _text, Font, _graphics, out text);
                _graphics.DrawString(text, Font, new SolidBrush(ColorDP.TextBoxDPForeColor), pt);
                return;
            }
            else {
                // Only MainButton, BigMenuButton and Regular draw the foreground; for the other
                // types the bitmap is not painted.
                switch (_buttonType) {
                    case ButtonType.MainButton:
                    case ButtonType.BigMenuButton:
                        // The bitmap goes in a square inset 10 pixels from the top-left, whose
                        // side is Height minus 20; for example, Height 60 gives the square (10,
                        // 10, 40, 40).
                        _rect = PictureDrawingMethods.DrawToFitRectangle(_fgBitmap, _graphics,
                                                                         new Rectangle(10, 10, (Height - 20),
                                                                                       (Height - 20)));
                        break;
                    case ButtonType.Regular:
                        _rect = PictureDrawingMethods.DrawInMiddleOfRectangle(_fgBitmap, _graphics,
                                                                              new Rectangle(10, 10, (Height - 20),
                                                                                            (Height - 20)));
                        break;
                }
            }
            // Caption placement depends on type: Regular puts it along the bottom, MainButton and
            // BigMenuButton put it to the right of the drawn bitmap, and other types draw no
            // caption.
            if (_addText) {
                string text1;
                PointF pt;
                switch (_buttonType) {
                    case ButtonType.Regular:
                        _graphics.DrawString(_text, Font, new SolidBrush(ColorDP.TextBoxDPForeColor),
                                             LocationAndSizeMethods.LocateStringInBottomOfRectangle(Size, _text, Font, _graphics));
                        break;
                    case ButtonType.MainButton:
                    case ButtonType.BigMenuButton:
                        // Uses _rect from the bitmap just drawn, and draws the string passed back
                        // through text1 in place of _text.
                        pt = LocationAndSizeMethods.LocateStringMiddleHeightToRightOfRectangle(Size, _text, Font,
                                                                                               _graphics, _rect, out text1);
                        _graphics.DrawString(text1, Font, new SolidBrush(ColorDP.TextBoxDPForeColor), pt);
                        break;
                }
            }

            if (_messageNumberButton) {
                // The badge area comes back as floating-point values and is rounded to whole
                // pixels before the number is centred in it with the badge font.
                RectangleF f = LocationAndSizeMethods.GetRectangleMessageNumber(new Rectangle(0, 0, Width, Height));
                _graphics.DrawString(_msgNum.ToString(), FontsDP.MessageNumberFont,
                                     new SolidBrush(ColorDP.MessageNumberButtonColor),
                                     LocationAndSizeMethods.LocateStringInMiddleOfRectangle(
                                         new Rectangle((int) Math.Round(f.X, 0), (int) Math.Round(f.Y, 0),
                                                       (int) Math.Round(f.Width, 0), (int) Math.Round(f.Height, 0)),
                                         _msgNum.ToString(), FontsDP.MessageNumberFont, _graphics));
            }
        }

        /// <summary>
        /// Recomputes _addText, so clearing the caption also hides it on bitmap buttons, and then
        /// repaints.
        /// </summary>
        public void ChangeText(string text) {
            _text = text;
            _addText = _text == string.Empty ? false : true;
            SetButton(false);
        }

        /// <summary>
        /// Shows numberOfMessages as a badge from the next paint on; it is repainted at once, and
        /// the badge appears only on buttons with a foreground bitmap.
        /// </summary>
        public void SetMessageNumber(int numberOfMessages) {
            _msgNum = numberOfMessages;
            _messageNumberButton = true;
            SetButton(false);
        }

        /// <summary>
        /// Hides the badge but keeps _msgNum, so a later SetMessageNumber call replaces it.
        /// </summary>
        public void DiscardMessageNumber() {
            _messageNumberButton = false;
            SetButton(false);
        }
    }
}
