/*
 * Supplies the named fonts for the controls and drawing code, all regular weight in the generic
 * sans-serif family and differing only in the size passed to GetRegularFont. Properties share no
 * state, and each name maps to one fixed size.
 */
using System.Drawing;

namespace ObsaLin.Fonts
{
    public static class FontsDP
    {
        /// <summary>
        /// Every call creates a new Font that the caller must dispose; sizes are scaled to the
        /// screen by AdjustToScreenSize.
        /// </summary>
        public static Font GetRegularFont(float fontSize)
        {
            // The Font constructor reads this float size in points by default, so the drawn pixel
            // height also follows the display DPI, not just the screen scaling.
            return  new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif ,LocationAndSizeMethods.AdjustToScreenSize(fontSize) ,FontStyle.Regular);
        }
        /// <summary>
        /// Each property returns a fresh Font on every read, so repeated reads in drawing code
        /// allocate a font each time.
        /// </summary>
        public static Font ProgressWindowFont
        {
            // DrawDP.DrawProgress reads this once per redraw and disposes its copy after drawing
            // the counter, description and percentage.
            get { return  GetRegularFont(22);}
        }
        public static Font MessageNumberFont
        {
            get { return GetRegularFont(12); }
        }

        /// <summary>
        /// Several properties share a size, such as 30 here and in the keyboard and list heading
        /// fonts, but each sets its own, so changing one leaves the others unchanged.
        /// </summary>
        public static Font CalculatorDescribingTextFont
        {
            get { return  GetRegularFont(30);}
        }
        public static Font DescribingFontsForLabelsBeforeTextBoxes
        {
            get { return  GetRegularFont(10);}
        }
        public static Font HeadingTextFont
        {
            get { return  GetRegularFont(12);}
        }
        public static Font CalculatorTextFont
        {
            get { return  GetRegularFont(30);}
        }
        public static Font KeyBoardTextFont
        {
            get { return  GetRegularFont(30);}
        }

        public static Font ListViewDPHeadingFont
        {
            get { return  GetRegularFont(30);}
        }
        

        public static Font CalculatorButtonFont
        {
            get { return  GetRegularFont(20);}
        }
        public static Font MessageBoxDPFont
        {
            get { return  GetRegularFont(20);}
        }
        public static Font CheckBoxDPFont
        {
            get { return  GetRegularFont(10);}
        }
        public static Font BigMenuButtonFont
        {
            get { return  GetRegularFont(10);}
        }
        public static Font MainButtonFont
        {
            get { return  GetRegularFont(24);}
        }
        public static Font ListViewDPFonts
        {
            get { return  GetRegularFont(8);}
        }
        public static Font ListViewDPMenuFont
        {
            get { return  GetRegularFont(12);}
        }
        
    }
}
