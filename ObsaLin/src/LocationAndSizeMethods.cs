/*
 * Computes positions and sizes for Windows Forms controls and builds labelled input rows, scaling
 * a layout designed for a 640 by 480 screen to fit the primary screen. AdjustToScreenSize
 * multiplies a number, size or point by the smaller of the width and height ratios, so layouts
 * keep their proportions. Most SetInputControls overloads create a PanelDP for row numberFromTop
 * through GetPanelDp and GetRectangleInput and add it to the parent. They then put a label or
 * combo box at the panel's left and an input at the scaled label width. The spacing, first-control
 * location and above-buttons size are static fields shared by every caller, so changing them
 * through their setters changes every layout computed afterwards.
 */
using System;
using System.Windows.Forms;
using ObsaLin.Controls;
using ObsaLin.Fonts;
using System.Drawing;
using BrightIdeasSoftware;
using DigPilotMath.Algebra;
using JalvaVel;
using DigPilotIOMethods;

namespace ObsaLin
{
   /// <summary>
   /// Has no instance state; every member is static and reads the shared layout fields below.
   /// </summary>
   public static class LocationAndSizeMethods
    {
       #region Fields

       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static Size _sizeBigInput = new Size(440, 20);
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static Size _sizeLabel = new Size(200, 20);
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static Size _sizeCheckbox = new Size(100, 20);
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static Size _sizeInput = new System.Drawing.Size(230, 20);
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static int _verticalDistanceNextControl = 5;
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static int _horizontalDistanceNextControl = 5;
       /// <summary>
       /// Used for setting input field
       /// </summary>
       private static Point _locationFirstControl = new Point(10, 10);
       /// <summary>
       /// Design size in 640 by 480 units. The SizeAboveYesNoOKButton getter scales it on every
       /// read, so a value passed to the setter is also treated as unscaled.
       /// </summary>
       private static Size _sizeAboveYesNoOKButton = new Size(640, 200);

      #endregion



       #region Size

       /// <summary>
       /// Measures the text in the given font, using a throwaway 2 by 2 bitmap only to get a
       /// Graphics object; the bitmap size does not limit the measurement. ToSize truncates, so a
       /// string measuring 45.7 by 13.9 gives 45 by 13.
       /// </summary>
       public static Size GetSizeFromText(Font font, string text)
       {
           using (Bitmap bitmap = new Bitmap(2, 2))
           using (Graphics g = Graphics.FromImage(bitmap))
           {
               return g.MeasureString(text, font).ToSize();
           }
       }
   
      
       /// <summary>
       /// Have to be aligned with GetRowCoord inputUtilities
       /// </summary>
       public static int VerticalDistanceNextControl
       {
           // Returned unscaled. The row builders pass it through AdjustToScreenSize, while
           // GetLocationBelowRectangle and GetSizeAboveButtonsAndBelowControl add it as is.
           get
           {
               return _verticalDistanceNextControl;
           }
           // This is shared static state: a new value moves every row and below-placement computed
           // afterwards, but not controls already placed.
           set
           {
               _verticalDistanceNextControl = value;
           }
       }

       /// <summary>
       /// Have to be aligned with GetRowCoord inputUtilities
       /// </summary>
       public static int HorizontalDistanceNextControl
       {
           // Returned unscaled. GetLocationRightOfControl, GetLocationLeftOfControl and
           // GetWidthMainButton add it raw, while the remaining-width builders double and scale
           // it.
           get
           {
               return _horizontalDistanceNextControl;
           }
           set
           {
               _horizontalDistanceNextControl = value;
           }
       }

       /// <summary>
       /// Compares only the right edge with the primary screen width. For example, X 1800 and width
       /// 200 on a 1920-wide screen gives 2000 &gt; 1920, so the result is true. Location is used
       /// as is, so for a child control it is relative to its parent.
       /// </summary>
       public static bool IsOutsideScreen(Control control)
       {
           if (control.Location.X + control.Width > Screen.PrimaryScreen.Bounds.Width)
           {
               return true;
           }
           return false;
       }

       public static PanelDP SetPanelInputParameters(Form form)
       {
           // Fills the form's width less its auto-scroll margin and 10 pixels. Its height is the
           // form's less one regular button and a scaled 20-pixel gap, which leaves room for the
           // button row.
           return new PanelDP(form,
               new Rectangle(0, 0, form.Width - form.AutoScrollMargin.Width - 10,
                   form.Height - Controls.Buttons.RegularButtonSize.Height - AdjustToScreenSize(20)));
       }

       public static Size SizeAboveYesNoOKButton
       {
           get
           {
               // Scaled on each read, so it follows the current primary screen; at 1920 by 1080
               // the factor is 2.25, and the default 640 by 200 becomes 1440 by 450.
               return AdjustToScreenSize(_sizeAboveYesNoOKButton);
           }
           set
           {
               _sizeAboveYesNoOKButton = value;
           }
       }

       public static RectangleF GetRectangleListViewHeading()
       {
           // Spans the screen width less 10 pixels on each side, with a height of 60 design units
           // scaled.
           return new RectangleF(10, 10, Screen.PrimaryScreen.Bounds.Width - 20, AdjustToScreenSize(60f));
       }
       public static RectangleF GetRectangleMessageNumber(Rectangle buttonRectangle)
       {
           // A square whose side is a quarter of the button's height.
           float rectSize = buttonRectangle.Height/4f;
           // Placed in the button's bottom-right corner, inset by a scaled 10. Only the button's
           // width and height are used, so the result is relative to the button's own origin. An
           // 80 by 80 button at factor 1 gives side 20 at (50, 50).
           return new RectangleF(buttonRectangle.Width - AdjustToScreenSize(10) - rectSize, buttonRectangle.Height - AdjustToScreenSize(10) - rectSize, rectSize, rectSize);
       }
       public static Rectangle GetRectangleCalculatorPanel()
       {
           Rectangle screenSize = Screen.PrimaryScreen.Bounds;
           // Takes the right third of the primary screen, shifted 30 pixels left; on a 1920-wide
           // screen, X is 1280 - 30 = 1250 and width is 640. Height is 40 less than the screen's.
           return new Rectangle((int)Math.Round(screenSize.Width * 2d / 3d, 0) - 30, 0, (int)Math.Round(((double)Screen.PrimaryScreen.Bounds.Width)/3, 0), Screen.PrimaryScreen.Bounds.Height - 40);
       }
       public static Rectangle GetRectangleAboveButtons()
       {
           // Covers the full screen less 10 pixels at the left, 20 more at the right and 40 at the
           // bottom; GetSizeAboveButtonsAndBelowControl starts from this rectangle.
           return new Rectangle(10, 0, Screen.PrimaryScreen.Bounds.Width - 30, Screen.PrimaryScreen.Bounds.Height - 40);
       }
       public static Rectangle GetRectangleKeyBoardPanel()
       {
           // Same bounds as GetRectangleAboveButtons, computed separately.
           return new Rectangle(10, 0, Screen.PrimaryScreen.Bounds.Width - 30, Screen.PrimaryScreen.Bounds.Height - 40);
       }

       public static Rectangle RectangleAccessParameters(Form form)
       {
           // Like SetPanelInputParameters, but offset by 10 on both axes and 20 pixels narrower.
           return new Rectangle(10, 10, form.Width - form.AutoScrollMargin.Width - 30,
                   form.Height - Buttons.RegularButtonSize.Height - AdjustToScreenSize(20));
       }

       public static Rectangle GetRectangleCalculatorText(Control control)
       {
           // Spans the control's width less 10 pixels on each side, with a scaled height of 70, in
           // the control's coordinates.
           return new Rectangle(10, 10, control.Width - 20, AdjustToScreenSize(70));
       }
   
       #endregion





        #region Location


       public static Point LocationFirstControl
       {
           get
           {
               // Returned unscaled: GetRectangleInput uses its X directly as each row's left edge
               // while scaling everything else.
               return _locationFirstControl;
           }
           set
           {
               _locationFirstControl = value;
           }
       }

       public static int GetWidthMainButton(int widthSmallerButton)
       {
           // Makes one main button as wide as two smaller buttons plus the gap between them, so
           // the two rows line up; 100 gives 205.
           return widthSmallerButton * 2 + HorizontalDistanceNextControl;
       }

       public static Point GetLocationBelowControl(Control control)
       {
           Point locationControl = control.Location;
           // Copies the control's bounds into a rectangle so the Rectangle overload computes the
           // point.
           return GetLocationBelowRectangle(new Rectangle(locationControl.X, control.Location.Y, control.Width, control.Height));
       }
       public static Point GetLocationBelowRectangle(Rectangle rectangle)
       {
           // Keeps X and puts Y one raw vertical gap below the bottom edge; a rectangle at Y 10
           // with height 20 gives Y 35.
           return new Point(rectangle.X, rectangle.Y + rectangle.Height + VerticalDistanceNextControl);
       }
       public static Point GetLocationBelowRectangle(RectangleF rectangle)
       {
           // Rounds the float bottom edge plus the gap to whole pixels with Math.Round, which
           // rounds halves to the even neighbour.
           return new Point((int)Math.Round(rectangle.X, 0), (int)Math.Round(rectangle.Y + rectangle.Height + VerticalDistanceNextControl, 0));
       }

       public static Point GetLocationRightOfControl(Control control)
       {
           Point locationControl = control.Location;
           // Keeps Y and puts X one raw horizontal gap past the right edge. The builder overloads
           // chain this call to line up a combo box, a text box and buttons.
           return new Point(locationControl.X + control.Size.Width + HorizontalDistanceNextControl, control.Location.Y);
       }

       public static Point GetLocationLeftOfControl(Control control)
       {
           Point locationControl = control.Location;
           // Subtracts the reference control's own width, so the point suits a control as wide as
           // the reference, placed to its left with one gap.
           return new Point(locationControl.X - control.Width - HorizontalDistanceNextControl, control.Location.Y);
       }
       public static Rectangle GetRectangleRightOfControl(Control control)
       {
           int tempX;
           // Starts 20 pixels right of the control and runs to 40 pixels short of the primary
           // screen's right edge; the height is fixed at 10.
           tempX = control.Location.X + control.Size.Width + 20;
           return new Rectangle(tempX, control.Location.Y, Screen.PrimaryScreen.Bounds.Width - tempX - 40, 10);
       }

       #endregion
       

        public static void SetInputControls(out LabelDP label, out TextBoxDP textBox, Control control, int numberFromTop)
       {
           // Delegates with multiLine false, giving a single-line row.
           SetInputControls(out label, out textBox, control, numberFromTop, false);
       }
       public static void SetInputControls(out LabelDP label, out CheckBoxDP checkBox, Control control, int numberFromTop)
       {
           // Delegates with multiLine false, giving a single-row panel.
           SetInputControls(out label, out checkBox, control, numberFromTop, false);
       }

       public static void SetInputControls(out LabelDP label, out TextBoxDP textBox, Control control, int numberFromTop, bool multiLine)
       {

           // Creates and attaches the row panel first, so the children below are placed in panel
           // coordinates.
           PanelDP panelDP = GetPanelDp(control, numberFromTop, multiLine);
           if (multiLine)
           {
               // A multiline row grows downward to stop where the regular buttons begin.
               panelDP.Height = GetHeightBetweenControlLocationAndRegularButtons(panelDP);
           }



           label = new LabelDP(panelDP);
           // The label sits at the panel origin with the scaled label size, and the input starts
           // at the scaled label width, so the two sit side by side.
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();
           

           // At factor 2.25, the text box sits at X 450 with size 518 by 45.
           textBox = new TextBoxDP(panelDP,  new Rectangle(AdjustToScreenSize (_sizeLabel.Width), 0, AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize (_sizeInput.Height)), label.Font);
           if (multiLine)
           {
               // Allows up to 3000 characters, Enter and Tab inside the text, and word wrapping;
               // the box takes the grown panel height.
               textBox.MaxLength = 3000;
               textBox.Multiline = true;
               textBox.Height = panelDP.Height;
               textBox.AcceptsReturn = true;
               textBox.AcceptsTab = true;
               textBox.WordWrap = true;
           }
           textBox.BringToFront();
       }

       public static void SetInputControls(out LabelDP label, out CheckBoxDP checkBox, Control control, int numberFromTop, bool multiLine)
       {

           PanelDP panelDP = GetPanelDp(control, numberFromTop, multiLine);
           if (multiLine)
           {
               panelDP.Height = GetHeightBetweenControlLocationAndRegularButtons(panelDP);
           }

           label = new LabelDP(panelDP);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           checkBox = new CheckBoxDP(panelDP,true);
           // Point(int) packs both coordinates into one integer, with the low 16 bits as X and the
           // high 16 bits as Y, so a scaled width below 32768 gives X equal to that width and Y 0.
           checkBox.Location = new Point(AdjustToScreenSize(_sizeLabel.Width));
           checkBox.Size = new Size(AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput.Height));
           checkBox.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes; ;
           checkBox.BringToFront();
       }

       public static void SetInputControls(out LabelDP label, Control control, int numberFromTop)
       {
           // A label-only row: the panel holds only the label at its origin.
           PanelDP panelDP = GetPanelDp(control, numberFromTop);

           label = new LabelDP(panelDP);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

       }
       public static void SetInputControlsRemainingWidth(out TextBoxDP textBoxDP, Control parentControl, int numberFromTop )
       {
           PanelDP panelDP = GetPanelDp(parentControl, numberFromTop);
           // Stretches the panel to the primary screen's right edge, less the parent's X, the
           // panel's X and twice the scaled horizontal gap. At factor 1, with parent X 0 and panel
           // X 10 on a 1920-wide screen, this gives 1920 - 0 - 10 - 10 = 1900.
           panelDP.Width = Screen.PrimaryScreen.Bounds.Width - parentControl.Location.X - panelDP.Location.X - 2* AdjustToScreenSize (HorizontalDistanceNextControl);


           // Its height is the scaled label height, so this text box is as tall as the labels of
           // the other rows.
           textBoxDP = new TextBoxDP(panelDP, new Rectangle(0, 0, panelDP.Width, AdjustToScreenSize(_sizeLabel).Height), FontsDP.DescribingFontsForLabelsBeforeTextBoxes);
           textBoxDP.BringToFront();

       }

       public static void SetInputControls(out LabelDP label, out LabelDP labelTwo, Control control, int numberFromTop)
       {
           PanelDP panelDP = GetPanelDp(control, numberFromTop);

           label = new LabelDP(panelDP);
           label.Size = (AdjustToScreenSize(_sizeLabel));
           label.Location = new System.Drawing.Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           // The second label takes the input position and size that a text box would have in
           // other rows.
           labelTwo = new LabelDP(panelDP);
           labelTwo.Size = new Size (AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput.Height));
           labelTwo.Font = label.Font;
           labelTwo.Location = new System.Drawing.Point(AdjustToScreenSize(_sizeLabel.Width),0);
           labelTwo.BringToFront();
       }

       private static PanelDP GetPanelDp(Control control, int numberFromTop)
       {
           return GetPanelDp(control, numberFromTop, false);
       }

       private static PanelDP GetPanelDp(Control control, int numberFromTop, bool multiLine)
       {
           // GetRectangleInput fixes the panel to row numberFromTop. AutoScroll is turned off, and
           // the panel joins control's Controls before callers add children.
           PanelDP panelDP = new PanelDP(control, GetRectangleInput(numberFromTop));
           panelDP.AutoScroll = false;
           control.Controls.Add(panelDP);
           return panelDP;
       }

       public static int GetHeightBetweenControlLocationAndRegularButtons(Control control)

       {
           // Height left = top Y of the rectangle Buttons returns, minus the control's Y, minus
           // one regular button height.
           Rectangle rectangleLocationAboveRegularButtons = Buttons.GetRectangleLocationRegularButtons(1, 1, true);
           Point pointLocationAboveRegularButtons = rectangleLocationAboveRegularButtons.Location;

           // The result can be negative if the control starts lower than that point.
           return pointLocationAboveRegularButtons.Y - control.Location.Y - Buttons.GetHeightRegularButton();
       }

       /// <summary>
       /// From 1
       /// </summary>
       /// <param name="numberFromTop"></param>
       /// <returns></returns>
       private static Rectangle GetRectangleInput(int numberFromTop)
       {
           // Rows count from 1: row n starts after n - 1 scaled row heights and n scaled gaps, so
           // the first row has one gap above it. At factor 2.25, height is 45 and the gap is
           // round(11.25) = 11, giving Y 11 for row 1 and 67 for row 2. X stays
           // LocationFirstControl.X unscaled.
           return new Rectangle(LocationFirstControl.X, AdjustToScreenSize(_sizeBigInput.Height) * (numberFromTop - 1) + AdjustToScreenSize(VerticalDistanceNextControl) * numberFromTop, AdjustToScreenSize(_sizeBigInput.Width), AdjustToScreenSize(_sizeBigInput.Height));
       }

       private static PanelDP GetPanelDp(Control control, int numberFromTop, out int widthInputField)
       {
           // Reports the scaled input width of 440, while the panel itself is 100 design units
           // wider to leave room for buttons after the combo box.
           widthInputField = AdjustToScreenSize (_sizeBigInput.Width);
           // Repeats GetRectangleInput's Y formula, so rows built here line up with the other
           // overloads.
           PanelDP panelDP = new PanelDP(control, new Rectangle(LocationFirstControl.X, AdjustToScreenSize(_sizeBigInput.Height) * (numberFromTop - 1) + AdjustToScreenSize(VerticalDistanceNextControl) * numberFromTop, AdjustToScreenSize(_sizeBigInput.Width + 100), AdjustToScreenSize(_sizeBigInput.Height)));
           panelDP.AutoScroll = false;
           control.Controls.Add(panelDP);
           return panelDP;
       }

       public static void SetInputControls(out ComboBoxDP comboBoxDP, out TextBoxDP textBox, Control control, int numberFromTop)
       {

           PanelDP panelDP = GetPanelDp(control, numberFromTop);

           // A combo box takes the label's place at the panel's left, and the text box follows it
           // at the scaled label width.
           comboBoxDP = new ComboBoxDP(panelDP);
           comboBoxDP.Size = AdjustToScreenSize(_sizeLabel);
           comboBoxDP.Location = new System.Drawing.Point(0,0);
           comboBoxDP.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           comboBoxDP.BringToFront();

           textBox = new TextBoxDP(panelDP, new Rectangle(AdjustToScreenSize(_sizeLabel.Width), 0, AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput.Height)), comboBoxDP.Font);
           textBox.BringToFront();
       }


       public static void SetInputControls(out CheckBoxDP checkBox, Control control, int numberFromTop)
       {

           
           // Added to control itself without a row panel, at X 20.
           checkBox = new CheckBoxDP(control, false);
           checkBox.Size = AdjustToScreenSize(_sizeLabel);

           // Y reuses the row formula with the check box's height, which is the scaled label
           // height of 20, so it matches GetRectangleInput rows.
           checkBox.Location = new System.Drawing.Point(20,checkBox.Size.Height * (numberFromTop - 1) + AdjustToScreenSize(VerticalDistanceNextControl) * numberFromTop);
           checkBox.BringToFront();
       }

       public static void SetInputControls(out LabelDP label, out ComboBoxDP comboBox, Control control, int numberFromTop)
       {
           PanelDP panelDP = GetPanelDp(control, numberFromTop);

           label = new LabelDP(panelDP);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new System.Drawing.Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           comboBox = new ComboBoxDP(panelDP);
           // AdjustToScreenSize(_sizeInput).Height equals scaling the height alone, because Size
           // scaling works per component.
           comboBox.Size = new Size(AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput).Height);
           comboBox.Location = new System.Drawing.Point(AdjustToScreenSize(_sizeLabel.Width), 0);
           comboBox.Font = label.Font;
           comboBox.BringToFront();
       }

       public static void SetInputControls(out LabelDP label, out ComboBoxDP comboBox, out ButtonDPList button, Control control, int numberFromTop)
       {
           int widthInputField;
           PanelDP panelDP = GetPanelDp(control, numberFromTop, out widthInputField);

           label = new LabelDP(panelDP);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new System.Drawing.Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           comboBox = new ComboBoxDP(panelDP);
           comboBox.Size = new Size(AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput).Height);
           comboBox.Location = new System.Drawing.Point(AdjustToScreenSize(_sizeLabel.Width), 0);
           comboBox.Font = label.Font;
           comboBox.BringToFront();

           // The button is a square as tall as the label, placed one raw gap right of the combo
           // box inside the wider panel.
           Point comboBoxLocation = GetLocationRightOfControl(comboBox);

           // Its image comes from ZalriViaPictures.Add().
           button = new ButtonDPList(new Rectangle(comboBoxLocation.X, comboBoxLocation.Y, label.Height, label.Height), panelDP, label.Font, ZalriViaPictures.Add());
           button.BringToFront();
       }

       public static void SetInputControls(out LabelDP label, out ComboBoxDP comboBox, out TextBoxDP textBox, out ButtonDPList button, Control control, int numberFromTop)
       {
           // Adds everything straight to control rather than to a row panel, so the row's Y is
           // computed here and reused by the controls that follow.
           label = new LabelDP(control);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new System.Drawing.Point(0, AdjustToScreenSize (_sizeBigInput.Height) * (numberFromTop - 1) + AdjustToScreenSize(VerticalDistanceNextControl) * numberFromTop);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           comboBox = new ComboBoxDP(control);
           comboBox.Size = new Size(AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput).Height);
           comboBox.Location = new System.Drawing.Point(AdjustToScreenSize(_sizeLabel.Width), label.Location.Y);
           comboBox.Font = label.Font;
           comboBox.BringToFront();

           Point textBoxLocation = GetLocationRightOfControl(comboBox);

           // The text box copies the combo box's size and sits one gap to its right; the button
           // then follows one gap after the text box.
           textBox = new TextBoxDP(control, new Rectangle (textBoxLocation.X,label.Location.Y, comboBox.Width, comboBox.Height ), comboBox.Font);
           textBox.BringToFront();

           Point buttonLocation = GetLocationRightOfControl(textBox);

           button = new ButtonDPList(new Rectangle(buttonLocation.X, buttonLocation.Y, label.Height, label.Height), control, label.Font, ZalriViaPictures.Add());
           button.BringToFront();
       }
       public static void SetInputControls(out LabelDP label, out ComboBoxDP comboBox, out ButtonDPList button, out ButtonDPList button2, Control control, int numberFromTop)
       {
           int widthInputField;
           PanelDP panelDP = GetPanelDp(control, numberFromTop, out widthInputField);

           label = new LabelDP(panelDP);
           label.Size = AdjustToScreenSize(_sizeLabel);
           label.Location = new System.Drawing.Point(0, 0);
           label.Font = FontsDP.DescribingFontsForLabelsBeforeTextBoxes;
           label.BringToFront();

           comboBox = new ComboBoxDP(panelDP);
           comboBox.Size = new Size(AdjustToScreenSize(_sizeInput.Width), AdjustToScreenSize(_sizeInput).Height);
           comboBox.Location = new System.Drawing.Point(AdjustToScreenSize(_sizeLabel.Width), 0);
           comboBox.Font = label.Font;
           comboBox.BringToFront();

           Point comboBoxLocation = GetLocationRightOfControl(comboBox);

           button = new ButtonDPList(new Rectangle(comboBoxLocation.X, comboBoxLocation.Y, label.Height, label.Height), panelDP, label.Font,ZalriViaPictures.Add());
           button.BringToFront();

           // The second square button sits one gap right of the first and takes its image from
           // ZalriViaPictures.Edit().
           Point button1Location = GetLocationRightOfControl(button);

           button2 = new ButtonDPList(new Rectangle(button1Location.X, button1Location.Y, label.Height, label.Height), panelDP, label.Font, ZalriViaPictures.Edit());
           button2.BringToFront();
       }


       public static Point LocateInMiddleOfScreen(Size sizeOfControl, Rectangle screenSize)
       {
           // Passes the leftover width and height, with 2d, to Division.Divide and uses the
           // results as X and Y.
           return new Point(Division.Divide(screenSize.Width - sizeOfControl.Width, 2d), Division.Divide(screenSize.Height - sizeOfControl.Height, 2d));
       }

       public static PointF LocateStringInMiddleOfRectangle(Size sizeOfControl, string text, Font font, Graphics graphics, out string stringToUse)
       {
           // The text may come back split into pieces, and the offset is measured on that returned
           // string. Callers must draw stringToUse, not text, for the result to be centred. A
           // correction of 0 means the full width is available.
           stringToUse = GetStringToDrawAdjustingWidth(sizeOfControl, text, font, graphics, 0);
           return new PointF((sizeOfControl.Width - graphics.MeasureString(stringToUse, font).Width) / 2, (sizeOfControl.Height - graphics.MeasureString(stringToUse, font).Height) / 2);
       }

       public static PointF LocateStringInMiddleOfRectangle(Size sizeOfControl, string text, 
           Font font, Graphics graphics)
       {
           string stringToUse = String.Empty;
           // The adjusted string is discarded, but the point was measured on it.
           return LocateStringInMiddleOfRectangle(sizeOfControl, text, font, graphics, out stringToUse);
       }

       public static PointF LocateStringInMiddleOfRectangle(Rectangle rectangle, string text, 
           Font font, Graphics graphics)
       {
           string stringToUse = String.Empty;
           PointF point = LocateStringInMiddleOfRectangle(rectangle.Size, text, font, graphics, out stringToUse);
           // Shifts the offset within the size by the rectangle's origin.
           point.X = point.X + rectangle.X;
           point.Y = point.Y + rectangle.Y;
           return point;
       }

       public static PointF LocateStringInBottomOfRectangle(Size sizeOfControl, string stringToDraw, Font font, Graphics graphics)
       {
           // Centred horizontally and flush with the bottom edge, using the text unchanged.
           return new PointF((sizeOfControl.Width - graphics.MeasureString(stringToDraw, font).Width) / 2, sizeOfControl.Height - graphics.MeasureString(stringToDraw, font).Height);
       }


       public static PointF LocateStringMiddleHeightToRightOfRectangle(Size sizeOfControl, string text, Font font, Graphics graphics, Rectangle rectangle, out string stringToDraw)
       {
           // The rectangle's width is taken off the available width before splitting. The text
           // starts at the rectangle's right edge and is centred vertically in the whole size.
           stringToDraw = GetStringToDrawAdjustingWidth(sizeOfControl, text, font, graphics, rectangle.Width);
           return new PointF(rectangle.Location.X + rectangle.Width, (sizeOfControl.Height - graphics.MeasureString(stringToDraw, font).Height) / 2 );
       }


       static private string GetStringToDrawAdjustingWidth(Size sizeOfControl, string text, Font font, Graphics graphics, int correction)
       {
           string s = text;
           float width = graphics.MeasureString(s, font).Width;
           // Text that fits is returned unchanged.
           if (width > sizeOfControl.Width - correction)
           {
               string[] ss = s.Split(' ');
               // Text with no space is cut at half its length by integer division, so "Hello"
               // becomes "He " and "llo".
               if (ss.Length < 2 )
               {
                   ss = new string[2];
                   int i = (int)Math.Floor((double)(s.Length / 2));
                   ss[0] = s.Substring(0, i) + " ";
                   ss[1] = s.Substring(i, s.Length - i);
               }
               s = string.Empty;
               for (int j = 0; j < ss.Length; j++)
               {
                   // Each piece gets a trailing space and carriage return, so "two words" becomes
                   // "two \rwords \r"; the pieces are not measured again.
                   s = s + ss[j] + " \r";
               }
           }
           return s;
       }

       /// <summary>
       /// All numbers are adjusted
       /// </summary>
       /// <param name="number"></param>
       /// <returns></returns>
       public static int AdjustToScreenSize(int number)
       {
           // Multiplies by the common scale factor and rounds to a whole number with Math.Round,
           // which takes halves to the even neighbour. At factor 2.25, 5 becomes 11.25 -> 11, and
           // 230 becomes 517.5 -> 518.
           return (int)Math.Round(ScaleFactorScreenAdjustment() * Convert.ToDouble(number), 0);
       }
        /// <summary>
       /// All numbers are adjusted
       /// </summary>
       /// <param name="number"></param>
       /// <returns></returns>
       public static float AdjustToScreenSize(float number)
       {
            // Keeps five decimals, so 60 at factor 2.25 gives 135.
            return Convert.ToSingle(Math.Round( ScaleFactorScreenAdjustment() * Convert.ToDouble(number),5));
       }
        
        
        public static Size AdjustToScreenSize(Size size)
       {
           // Scales each component on its own, with the same rounding as the int overload.
           return new Size(AdjustToScreenSize(size.Width), AdjustToScreenSize(size.Height));
       }
       public static Point AdjustToScreenSize(Point point)
       {
           return new Point(AdjustToScreenSize(point.X), AdjustToScreenSize(point.Y));
       }
       public static double ScaleFactorScreenAdjustment()
        {
          
           double widthFactor = WidthFactorScreenAdjustment();

           double heightFactor = HeightFactorScreenAdjustment();

           // Takes the smaller factor so scaled content fits in both dimensions. For 1920 by 1080,
           // the factors are 3 and 2.25, giving 2.25; for 1280 by 1024, they are 2 and 2.133,
           // giving 2.
           if (widthFactor > heightFactor)
           {
               return heightFactor;
           }
           else
           {
               return widthFactor;
           }
        }


       public static double WidthFactorScreenAdjustment()
       {
           // The design width is 640 pixels, and the primary screen is read on each call.
           return Convert.ToDouble(Screen.PrimaryScreen.Bounds.Width) / 640;
       }

       public static double HeightFactorScreenAdjustment()
       {
           // The design height is 480 pixels.
           return Convert.ToDouble(Screen.PrimaryScreen.Bounds.Height) / 480;
       }

       public static Size GetSizeAboveButtonsAndBelowControl(Control upperControl, Control downControl)
       {
           Rectangle rectangleButtons = GetRectangleAboveButtons();
           // Width is the above-buttons width less the upper control's X on both sides.
           rectangleButtons.Width = rectangleButtons.Width - 2 * upperControl.Location.X;
           // Height is the gap between the upper control's bottom and the lower control's top,
           // less two raw vertical gaps. An upper control at Y 10 with height 20 and a lower one
           // at Y 100 give 100 - 10 - 20 - 10 = 60.
           rectangleButtons.Height = downControl.Location.Y - upperControl.Location.Y - upperControl.Height - 2*VerticalDistanceNextControl;
           return rectangleButtons.Size;
       }

       public static Size GetSizeAdjustedForFontAndText(Control labelDPText)
       {
           using (Bitmap bitmap = new Bitmap(10, 10))
           using (Graphics graphics = Graphics.FromImage(bitmap))
           {
               SizeF sizeOfString = graphics.MeasureString(labelDPText.Text, labelDPText.Font);
               // Adds 5 pixels of padding to each rounded measured dimension.
               return new Size((int)Math.Round( sizeOfString.Width,0)+5, (int)Math.Round( graphics.MeasureString(labelDPText.Text, labelDPText.Font).Height,0)+5);
           }
       }

       public static Point GetLocationAlignedRightUnderControl(Control controlToBeAligned, Control controlToReference)
       {
           Point locationControlToReference = controlToReference.Location;
           // Right edges line up: X is the reference's right edge minus the aligned control's
           // width, and Y is one gap below the reference.
           return new Point(locationControlToReference.X + (controlToReference.Width - controlToBeAligned.Width), GetLocationBelowControl(controlToReference).Y);
       }

       public static ScrollBars GetVerticalScrollBarsIfNeeded(Control control)
       {
           using (Bitmap bitmap = new Bitmap(10, 10))
           using (Graphics graphics = Graphics.FromImage(bitmap))
           {
              // Measured with no width limit, so the height grows only with line breaks in the
              // text. A height equal to the control's height already counts as needing a bar.
              if ( graphics.MeasureString(control.Text, control.Font).Height >= control.Height)
              {
                  return ScrollBars.Vertical;
              }
              return ScrollBars.None;
           }
           
       }

       public static void SetTextBoxDPForRemainingSpace(out TextBoxDP textBoxDPBody, Control parentControl, 
           int numberFromTop, Control bottomControl)
       {
           PanelDP panelDP = GetPanelDp(parentControl, numberFromTop);
           // Width runs to the screen's right edge as in SetInputControlsRemainingWidth. The
           // height terms reduce to bottomControl.Location.Y - parent Y - panel Y - 2 *
           // HorizontalDistanceNextControl (raw), so the panel ends just above bottomControl.
           panelDP.Size = new Size(Screen.PrimaryScreen.Bounds.Width - parentControl.Location.X - panelDP.Location.X - 2 * AdjustToScreenSize(HorizontalDistanceNextControl),
               Screen.PrimaryScreen.Bounds.Height - parentControl.Location.Y - panelDP.Location.Y -(Screen.PrimaryScreen.Bounds.Height - bottomControl.Location.Y) - 2 * HorizontalDistanceNextControl);


           // The text box fills the whole panel and is then made multiline.
           textBoxDPBody = new TextBoxDP(panelDP, new Rectangle(0, 0, panelDP.Width, panelDP.Height), FontsDP.DescribingFontsForLabelsBeforeTextBoxes);
           panelDP.Controls.Add(textBoxDPBody);
           textBoxDPBody.Multiline = true;

           textBoxDPBody.BringToFront();
       }

       /// <summary>
       /// Where a control below the given number of input rows starts: the location of the next
       /// row.
       /// </summary>
       internal static Point GetLocationInput(int numberFromTop)
       {
           // With three rows at factor 1, row 4 begins at (10, 80), which is 3 heights of 20 plus
           // 4 gaps of 5.
           return GetRectangleInput(numberFromTop + 1).Location;
       }
    }
}
