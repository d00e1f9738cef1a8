/*
 * Shows six fixed access rights as a check-box list, placed on a given parent control above a
 * framed backdrop picture box. PopulateListView fills the rows from an AccessRightsClass, sizes
 * the list to its rows and redraws the backdrop. Later, the AccessRights getter writes the current
 * check states back into the stored object by row index. An ItemCheck handler locks the first two
 * rows, and checking site administration also checks upload plan files.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DigPilotLanguage.Properties;
using ObsaLin.Colors;
using ObsaLin.Fonts;
using ObsaLin.Drawing;
using ClassDefinitions;

namespace ObsaLin.Controls
{
    public class ListViewDPSingleColumnWithCheckBoxes:ListView
    {
        /// <summary>
        /// While this is true, Event_ItemCheck applies its rules; PopulateListView sets it before
        /// adding rows.
        /// </summary>
        private bool blockCheckStatesChanged;
        private PictureBoxDP pictureBoxDP;
        private Bitmap bmp;
        private Graphics gr;
        private AccessRightsClass AccessRightsClass;

        public ListViewDPSingleColumnWithCheckBoxes(Control control, Rectangle positionAndWidth)
            : base()
        {
            this.Location = positionAndWidth.Location;
            // A height of 10 is temporary; PopulateListView sets the real height once the rows
            // exist.
            this.Size = new Size(positionAndWidth.Width, 10);

            pictureBoxDP = new PictureBoxDP();
            // The backdrop is offset 5 px up and to the left; its size is set only in
            // PopulateListView.
            pictureBoxDP.Location = new Point(this.Location.X-5, this.Location.Y-5);
            control.Controls.Add(pictureBoxDP);

            View = View.Details;
            LabelEdit = false;
            AllowColumnReorder = true;
            CheckBoxes = true;
            FullRowSelect = true;
            GridLines = true;
            Sorting = SortOrder.None;
            BackColor = ColorDP.ZalriViaGreen;
            ForeColor = ColorDP.ZalriViaWhite;
            AllowColumnReorder = true;
            Font = FontsDP.ListViewDPFonts;
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
            Scrollable = false;
            
            this.EnabledChanged += new EventHandler(ListViewDPSingleColumnWithCheckBoxes_EnabledChanged);

            
            control.Controls.Add(this);
            this.BringToFront();
        }

        /// <summary>
        /// The disabled state greys only the text, and the background stays green.
        /// </summary>
        void ListViewDPSingleColumnWithCheckBoxes_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled)
            {
                BackColor = ColorDP.ZalriViaGreen;
                ForeColor = ColorDP.ZalriViaWhite;
            }
            else
            {
                BackColor = ColorDP.ZalriViaGreen;
                ForeColor = Color.Gray;
            }
        }

        /// <summary>
        /// The getter copies the row check states into the stored object by fixed index, so rows 0
        /// to 5 must exist in PopulateListView's order. It changes and returns the same object the
        /// setter received.
        /// </summary>
        public AccessRightsClass AccessRights
        {
            get
            {
                AccessRightsClass.ReadFiles = Items[0].Checked;
                AccessRightsClass.UpLoadDocumentation = Items[1].Checked;
                AccessRightsClass.UpLoadPlanFiles = Items[2].Checked;
                AccessRightsClass.SiteAdministration = Items[3].Checked;
                AccessRightsClass.UserAdministration = Items[4].Checked;
                AccessRightsClass.CompanyAdministration = Items[5].Checked;
                return AccessRightsClass;
            }
            set
            {
                AccessRightsClass = value;
            }
        }

        public void PopulateListViewMenu(AccessRightsClass accessRights)
        {
            Font = FontsDP.ListViewDPMenuFont;
            PopulateListView(accessRights);
        }

        public void PopulateListView(AccessRightsClass accessRights)
        {
            blockCheckStatesChanged = true;
            AccessRights = accessRights;
            Columns.Add(WordsDP.Access, this.Width+10, HorizontalAlignment.Left);
            
            ListViewItem lvItem;
            lvItem = new ListViewItem(new string[1] { WordsDP.ReadFiles });
            Items.Add(lvItem);
            Items[0].Checked = accessRights.ReadFiles;
            // The first two rows are styled as disabled, and Event_ItemCheck also refuses changes
            // to them.
            Items[0].ForeColor = ColorDP.ControlForeColorDisabled;
            Items[0].BackColor = ColorDP.ControlBackColorDisabled;
           
            lvItem = new ListViewItem(new string[1] { WordsDP.Documentation_UploadDocumentation });
            Items.Add(lvItem);
            Items[1].Checked = accessRights.UpLoadDocumentation;
            Items[1].ForeColor = ColorDP.ControlForeColorDisabled;
            Items[1].BackColor = ColorDP.ControlBackColorDisabled;
            
            lvItem = new ListViewItem(new string[1] { WordsDP.UploadPlanFiles });
            Items.Add(lvItem);
            Items[2].Checked = accessRights.UpLoadPlanFiles;

            lvItem = new ListViewItem(new string[1] { WordsDP.SiteAdministration });
            Items.Add(lvItem);
            Items[3].Checked = accessRights.SiteAdministration;

            lvItem = new ListViewItem(new string[1] { WordsDP.UserAdministration });
            Items.Add(lvItem);
            Items[4].Checked = accessRights.UserAdministration;

            lvItem = new ListViewItem(new string[1] { WordsDP.CompanyAdministration });
            Items.Add(lvItem);
            Items[5].Checked = accessRights.CompanyAdministration;

            // The height fits the six rows plus one extra row height; for example, 20 px rows give
            // 140 px.
            this.Height = (Items[0].Bounds.Height * (Items.Count + 1));

            pictureBoxDP.Size = new Size(this.Size.Width + 10, this.Height + 10);
            bmp?.Dispose();
            // The backdrop bitmap is recreated at the new size, with a frame at 5 px inset that
            // traces the list's edge.
            bmp = new Bitmap(pictureBoxDP.Size.Width, pictureBoxDP.Size.Height);
            gr = Graphics.FromImage(bmp);
            gr.Clear(ColorDP.ZalriViaGreen);

            FrameDrawingMethods.DrawGreenFrame(gr, new Point(5, 5), new Size(bmp.Width - 10, bmp.Height - 10), false);
            gr.Dispose();
            pictureBoxDP.Image = bmp;

            // The handler is attached after the initial Checked assignments, so filling the rows
            // is not subject to its rules.
            ItemCheck += new ItemCheckEventHandler(Event_ItemCheck);
        }

        /// <summary>
        /// Setting NewValue back to CurrentValue cancels a change, so rows 0 and 1 can't be
        /// toggled. Checking row 3 (site administration) also checks row 2 (upload plan files);
        /// unchecking row 3 leaves row 2 as it is.
        /// </summary>
        private void Event_ItemCheck(Object sender, ItemCheckEventArgs icea)
        {
            if (blockCheckStatesChanged)
            {
                if (icea.Index < 2)
                    icea.NewValue = icea.CurrentValue;
                if (icea.Index == 3 && icea.NewValue == CheckState.Checked)
                    Items[2].Checked = true;
            }
        }
    }
}
