/*
 * Draws a read-only table of label and value pairs for a user or a site into a bitmap shown by a
 * PictureBox that adds itself to the given form. Each public PopulateListView overload builds two
 * parallel lists, labels and their values, and hands them to the private overload. That overload
 * sizes the box from the screen and the font, replaces the backing bitmap, and paints the rows,
 * separator lines and a green frame. The Graphics field serves both for measuring text and for
 * drawing, so it is recreated together with the bitmap.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DigPilotLanguage.Properties;
using ObsaLin.Colors;
using ObsaLin.Fonts;
using ObsaLin.Controls.Forms;
using ObsaLin.Controls;
using ObsaLin.Drawing;
using ClassDefinitions;

namespace ObsaLin.Controls
{
    public class ListViewDPInfoWindow : PictureBox
    {
        public enum ListViewDPInfoType
        {
            UpperRightCorner,
            UserInformation,
            basicInformationOfSiteForSiteMainMenu
        };

        FormDP formDP;
        Bitmap bmp;
        Graphics gr;
        Font font;
        string[][] inputControlString = new string[2][];
        public ListViewDPInfoWindow(FormDP formDP, ListViewDPInfoType type)
        {
            this.formDP = formDP;
            // A 10×10 placeholder bitmap lets gr measure text before the real size is known.
            bmp = new Bitmap(10, 10);
            gr = Graphics.FromImage(bmp);
            BackColor = ColorDP.ZalriViaGreen;
            ForeColor = ColorDP.ZalriViaWhite;
            Font = FontsDP.ListViewDPMenuFont;
            formDP.Controls.Add(this);
        }

        public Font Font1
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }

        /// <summary>
        /// Shows five rows: user ID, username, user type, company name and company ID.
        /// </summary>
        public void PopulateListView(UserClass userClass, String companyName)
        {
            ArrayList textStrings = new ArrayList();
            ArrayList valuesStrings = new ArrayList();
            textStrings.Add(WordsDP.User + " " + WordsDP.ID);
            valuesStrings.Add(userClass.ID.ToString());
            textStrings.Add(WordsDP.Username);
            valuesStrings.Add(userClass.Username.ToString());
            textStrings.Add(WordsDP.User + " " + WordsDP.Type);
            valuesStrings.Add(userClass.UserType.ToString());
            textStrings.Add(WordsDP.Company);
            valuesStrings.Add(companyName);
            textStrings.Add(WordsDP.Company + " " + WordsDP.ID);
            valuesStrings.Add(userClass.CompanyID.ToString());
            PopulateListView(textStrings, valuesStrings);
        }

        /// <summary>
        /// Both lists must have the same length, because row i pairs textStrings[i] with
        /// valuesStrings[i]. The box is a third of the screen wide and sits 15 px from the top and
        /// right screen edges.
        /// </summary>
        private void PopulateListView(ArrayList textStrings, ArrayList valuesStrings)
        {
            this.Width = (int)Math.Round(((double)Screen.PrimaryScreen.Bounds.Width/3),0);
            this.Location = new Point(Screen.PrimaryScreen.Bounds.Width - this.Width - 15, 15);
            inputControlString[0] = (string[])textStrings.ToArray(typeof(string));
            inputControlString[1] = (string[])valuesStrings.ToArray(typeof(string));
            // Row height is the measured height of a sample string plus 5 px of padding. The total
            // height is the rounded row height times the row count, plus 10. For example, a
            // measured 17.3 px gives 22.3, rounded to 22, so five rows make 120 px.
            float MinimumHeight = gr.MeasureString("HelloWorld", this.Font).Height;
            float RequiredHeight = MinimumHeight + 5;
            this.Height = ((int)Math.Round(RequiredHeight, 0)*(inputControlString[0].Length))+10;
            // The old drawing surface is released before a bitmap of the new size replaces it.
            gr.Dispose();
            bmp.Dispose();
            bmp = new Bitmap(this.Width, this.Height); ;
            gr = Graphics.FromImage(bmp);
            gr.Clear(ColorDP.ZalriViaGreen);

            // Values start at half the width plus the 5 px left margin, and labels start at 5 px.
            int horizontalPlacementOfValues = (int)Math.Round((double)this.Width / 2, 0);

            Pen pen = new Pen(ForeColor, 1);
            SolidBrush brush = new SolidBrush(ForeColor);
            for (int i = 0; i < inputControlString[0].Length; i++)
            {
                // A separator goes at the top of every row except the first, using the rounded row
                // height, while the text uses the unrounded height.
                if (i != 0)
                    gr.DrawLine(pen, new Point(5, (int)Math.Round(RequiredHeight, 0)*i), new Point(this.Width - 5, (int)Math.Round(RequiredHeight, 0) * i));
                gr.DrawString(inputControlString[0][i], this.Font, brush, new PointF(5, RequiredHeight * i + 5));
                gr.DrawString(inputControlString[1][i], this.Font, brush, new PointF(5 + horizontalPlacementOfValues, RequiredHeight * i + 5));
            }
            pen.Dispose();
            brush.Dispose();

            FrameDrawingMethods.DrawGreenFrame(gr, new Point(5, 5), new Size(this.Width - 10, this.Height - 10), false);
            this.Image = bmp;
            this.Refresh();
            this.BringToFront();
        }

        /// <summary>
        /// Shows three rows: site ID, site name and company name.
        /// </summary>
        public void PopulateListView(SiteClass siteClass, String companyName)
        {
            ArrayList textStrings = new ArrayList();
            ArrayList valuesStrings = new ArrayList();
            textStrings.Add(WordsDP.Site + " " + WordsDP.ID);
            valuesStrings.Add(siteClass.ID.ToString());
            textStrings.Add(WordsDP.Site + " " + WordsDP.Name);
            valuesStrings.Add(siteClass.Name);
            textStrings.Add(WordsDP.Company );
            valuesStrings.Add(companyName);
            PopulateListView(textStrings, valuesStrings);
        }
    }
}
