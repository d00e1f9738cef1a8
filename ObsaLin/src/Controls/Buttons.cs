using System.Drawing;
using System.Windows.Forms;
using DigPilotLanguage;
using JalvaVel;
using ObsaLin.Fonts;

namespace ObsaLin.Controls
{
    /// <summary>
    /// Makes the program's buttons and adds each to the given form or panel. The regular buttons
    /// of a form sit in one row along its bottom edge: the back-type buttons fill the row from the
    /// left and the buttons that finish an action fill it from the right, each in the first slot
    /// that no other button of the form takes yet; a Search button does not take the slot next
    /// to another button, which is left for the form's Details button. Sizes are in units of the
    /// 640x480 reference screen and are scaled by LocationAndSizeMethods.AdjustToScreenSize.
    /// </summary>
    public static class Buttons
    {
        /// <summary>
        /// How a menu or save button is meant to be used by its form; every type gives the same
        /// button.
        /// </summary>
        public enum TypeOfMenuButton
        {
            Regular,
            Standard,
            Save,
            SaveWithAdd,
            NextButton,
            SubMenu,
            MENUFORM,
            LowerMenuButton,
            OK_SaveMenuButton,
            CloseFormAfter,
            Center,
            CenterOfScreen,
            SmallButton,
            FolderDown,
            LabelX,
            AllwaysCharact
        }

        private static Size _regularButtonSize = new Size(60, 40);
        private static readonly Size SizeBigMenuButton = new Size(180, 50);
        private static readonly Size SizeCalculatorButton = new Size(60, 60);
        private static readonly int SizeKeyBoardButton = 50;
        private static readonly int HeightMessageBoxButton = 30;
        /// <summary>
        /// The strip at the bottom of a message box that is kept for its check box.
        /// </summary>
        private static readonly int HeightCheckBoxMessageBox = 100;
        private static readonly int MarginRegularButtons = 10;

        /// <summary>
        /// This value is kept unscaled. The getter scales it, so assign reference-screen units.
        /// </summary>
        public static Size RegularButtonSize
        {
            get
            {
                return LocationAndSizeMethods.AdjustToScreenSize(_regularButtonSize);
            }
            set
            {
                _regularButtonSize = value;
            }
        }

        public static int GetHeightRegularButton()
        {
            return RegularButtonSize.Height;
        }

        /// <summary>
        /// The slot of a regular button on a maximized form of the primary screen. Slots are
        /// counted from 1, from the left or right edge, and rows from 1 at the bottom.
        /// </summary>
        public static Rectangle GetRectangleLocationRegularButtons(int numberFromSide, int rowFromBottom, bool fromLeft)
        {
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            return GetRectangleLocationRegularButtons(new Size(workingArea.Width, workingArea.Height - SystemInformation.CaptionHeight), numberFromSide, rowFromBottom, fromLeft);
        }

        private static Rectangle GetRectangleLocationRegularButtons(Size area, int numberFromSide, int rowFromBottom, bool fromLeft)
        {
            Size size = RegularButtonSize;
            int gap = LocationAndSizeMethods.AdjustToScreenSize(LocationAndSizeMethods.HorizontalDistanceNextControl);
            int margin = LocationAndSizeMethods.AdjustToScreenSize(MarginRegularButtons);
            int x = fromLeft
                ? margin + (numberFromSide - 1) * (size.Width + gap)
                : area.Width - margin - numberFromSide * size.Width - (numberFromSide - 1) * gap;
            int y = area.Height - margin - rowFromBottom * size.Height - (rowFromBottom - 1) * gap;
            return new Rectangle(new Point(x, y), size);
        }

        /// <summary>
        /// The first slot on the bottom row of the form, seen from the given side, that no button
        /// of the form overlaps. With keepSlotBeforeFree the slot next to it towards the side, where
        /// there is one, must be free too, and is left for the Details button that the form makes next.
        /// </summary>
        private static Rectangle GetFreeRectangleRegularButtons(Form form, bool fromLeft, bool keepSlotBeforeFree)
        {
            int numberFromSide = 1;
            Rectangle rectangle = GetRectangleLocationRegularButtons(form.ClientSize, numberFromSide, 1, fromLeft);
            while (IsTakenByButton(form, rectangle) ||
                   (keepSlotBeforeFree && numberFromSide > 1 && IsTakenByButton(form, GetRectangleLocationRegularButtons(form.ClientSize, numberFromSide - 1, 1, fromLeft))))
            {
                numberFromSide++;
                rectangle = GetRectangleLocationRegularButtons(form.ClientSize, numberFromSide, 1, fromLeft);
            }
            return rectangle;
        }

        private static bool IsTakenByButton(Form form, Rectangle rectangle)
        {
            foreach (Control control in form.Controls)
            {
                if (control is ButtonDP && control.Bounds.IntersectsWith(rectangle))
                {
                    return true;
                }
            }
            return false;
        }

        private static ButtonDP GetRegularButton(Form form, Bitmap image, bool fromLeft, bool keepSlotBeforeFree = false)
        {
            return new ButtonDP(GetFreeRectangleRegularButtons(form, fromLeft, keepSlotBeforeFree), string.Empty, form,
                                FontsDP.BigMenuButtonFont, image, ButtonDP.ButtonType.Regular);
        }

        public static ButtonDP GetBackButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.ArrowLeft(), true);
        }

        public static ButtonDP GetMenuBackButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.ArrowLeft(), true);
        }

        public static ButtonDP GetCloseButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Close(), true);
        }

        public static ButtonDP GetAddButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Add(), true);
        }

        public static ButtonDP GetDeleteButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Delete(), true);
        }

        public static ButtonDP GetEditButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Edit(), true);
        }

        public static ButtonDP GetImportButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Import(), true);
        }

        public static ButtonDP GetAttachButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Attachment(), true);
        }

        public static ButtonDP GetCommentButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Comment(), true);
        }

        public static ButtonDP GetMessageButtonSmall(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Message(), true);
        }

        public static ButtonDP GetUserButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Users(), true);
        }

        public static ButtonDP GetHardwareSetupButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.HardwareSetup(), true);
        }

        public static ButtonDP GetSaveButton(Form form, TypeOfMenuButton buttonType)
        {
            return GetRegularButton(form, ZalriViaPictures.Save(), false);
        }

        public static ButtonDP GetMenuNextButton(Form form, TypeOfMenuButton buttonType)
        {
            return GetRegularButton(form, ZalriViaPictures.ArrowRight(), false);
        }

        public static ButtonDP GetCheckButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Check(), false);
        }

        public static ButtonDP GetExportButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Export(), false);
        }

        public static ButtonDP GetDetailsButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Details(), false);
        }

        public static ButtonDP GetSearchButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Search(), false, true);
        }

        public static ButtonDP GetInfoButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Info(), false);
        }

        public static ButtonDP GetSendButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Send(), false);
        }

        public static ButtonDP GetReplyButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Reply(), false);
        }

        public static ButtonDP GetReadButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Read(), false);
        }

        public static ButtonDP GetReportButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Report(), false);
        }

        public static ButtonDP GetPrintButton(Form form)
        {
            return GetRegularButton(form, ZalriViaPictures.Printer(), false);
        }

        /// <summary>
        /// A menu button with the picture at its left and the text to the right of it.
        /// </summary>
        public static ButtonDP GetBigMenuButton(Point location, Bitmap image, string text, Form form)
        {
            return new ButtonDP(new Rectangle(location, LocationAndSizeMethods.AdjustToScreenSize(SizeBigMenuButton)), text, form,
                                FontsDP.BigMenuButtonFont, image, ButtonDP.ButtonType.BigMenuButton);
        }

        /// <summary>
        /// A menu button with the text in its middle.
        /// </summary>
        public static ButtonDP GetBigMenuButton(Point location, string text, Form form)
        {
            return new ButtonDP(new Rectangle(location, LocationAndSizeMethods.AdjustToScreenSize(SizeBigMenuButton)), text, form,
                                FontsDP.BigMenuButtonFont, ButtonDP.ButtonType.BigMenuButton);
        }

        /// <summary>
        /// As wide as two menu buttons with the gap between them, and twice as high.
        /// </summary>
        public static ButtonDP GetMainButton(Point location, Bitmap image, string text, Form form)
        {
            Size size = LocationAndSizeMethods.AdjustToScreenSize(SizeBigMenuButton);
            size = new Size(LocationAndSizeMethods.GetWidthMainButton(size.Width), size.Height * 2);
            return new ButtonDP(new Rectangle(location, size), text, form, FontsDP.MainButtonFont, image, ButtonDP.ButtonType.MainButton);
        }

        public static ButtonDP GetCalculatorButton(Control panelDP, Point location, string text)
        {
            return new ButtonDP(new Rectangle(location, LocationAndSizeMethods.AdjustToScreenSize(SizeCalculatorButton)), text, panelDP,
                                FontsDP.CalculatorButtonFont, ButtonDP.ButtonType.Calculator);
        }

        /// <summary>
        /// A square key; each step of offSet makes it one pixel smaller, so a keyboard that does
        /// not fit the screen is laid out again with a larger offSet.
        /// </summary>
        public static ButtonDP GetKeyBoardButton(Control panel, Point location, string text, int offSet)
        {
            int side = LocationAndSizeMethods.AdjustToScreenSize(SizeKeyBoardButton) - offSet;
            return new ButtonDP(new Rectangle(location.X, location.Y, side, side), text, panel,
                                FontsDP.KeyBoardTextFont, ButtonDP.ButtonType.KeyBoard);
        }

        /// <summary>
        /// As wide as five keys with the gaps between them.
        /// </summary>
        public static ButtonDP GetSpaceButton(Control panel, Point location, string text, int offSet)
        {
            int side = LocationAndSizeMethods.AdjustToScreenSize(SizeKeyBoardButton) - offSet;
            return new ButtonDP(new Rectangle(location.X, location.Y, side * 5 + LocationAndSizeMethods.HorizontalDistanceNextControl * 4, side), text, panel,
                                FontsDP.KeyBoardTextFont, ButtonDP.ButtonType.KeyBoard);
        }

        /// <summary>
        /// The message box buttons share one row of three slots above the check box strip: Yes at
        /// the left, No and OK in the middle and Cancel at the right.
        /// </summary>
        private static ButtonDP GetMessageBoxButton(Form form, int slot, DialogResult dialogResult)
        {
            int gap = LocationAndSizeMethods.AdjustToScreenSize(LocationAndSizeMethods.HorizontalDistanceNextControl);
            int width = (form.ClientSize.Width - 4 * gap) / 3;
            int height = LocationAndSizeMethods.AdjustToScreenSize(HeightMessageBoxButton);
            int y = form.Height - LocationAndSizeMethods.AdjustToScreenSize(HeightCheckBoxMessageBox) - height - gap;
            return new ButtonDP(new Rectangle(gap + slot * (width + gap), y, width, height), LanguageMethods.GetString(dialogResult), form,
                                FontsDP.MessageBoxDPFont, ButtonDP.ButtonType.YesNoOK);
        }

        public static ButtonDP GetYesButtonMessageBox(Form form)
        {
            return GetMessageBoxButton(form, 0, DialogResult.Yes);
        }

        public static ButtonDP GetNoButtonMessageBox(Form form)
        {
            return GetMessageBoxButton(form, 1, DialogResult.No);
        }

        public static ButtonDP GetOKButtonMessageBox(Form form)
        {
            return GetMessageBoxButton(form, 1, DialogResult.OK);
        }

        public static ButtonDP GetCancelButtonMessageBox(Form form)
        {
            return GetMessageBoxButton(form, 2, DialogResult.Cancel);
        }
    }
}
