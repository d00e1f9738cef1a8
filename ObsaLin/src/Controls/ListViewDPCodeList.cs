/*
 * Shows code-list entries, or the child folders of one folder, as rows of a ListView that places
 * itself on the given form above a framed backdrop picture box. The constructor sizes the list
 * from the screen, draws a green frame into a bitmap slightly larger than the list, and adds both
 * controls so that the list sits on top. Code rows keep their SingleCodeList in Tag, and
 * GetAllCodes reads these back in the current display order; folder rows keep their
 * FolderStructure instead. Clicking a column header changes the shared ListViewColumnSorter and
 * re-sorts the rows.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ObsaLin.Colors;
using ObsaLin.Controls.ListViews;
using ObsaLin.Fonts;
using ObsaLin.Drawing;
using ClassDefinitions;

namespace ObsaLin.Controls
{
    public class ListViewDPCodeList : ListView
    {
        private PictureBoxDP pictureBoxDP;
        private Bitmap bitmapBackGround;
        private Graphics gb;
        /// <summary>
        /// Also assigned as ListViewItemSorter, so every Sort call goes through its Compare, using
        /// the column and order held here.
        /// </summary>
        private ListViewColumnSorter listViewColumnSorter;

        public ListViewDPCodeList(Form form, int numberOfInputControlAbove)
            : base()
        {
            listViewColumnSorter = new ListViewColumnSorter();
            // Assign the ListViewItemSorter to the ListView:
            this.ListViewItemSorter = this.listViewColumnSorter;

            Location = LocationAndSizeMethods.GetLocationInput(numberOfInputControlAbove);
            // The width leaves 80 px of the screen width unused. The height runs from the list's
            // top down to a bottom margin scaled by AdjustToScreenSize, so Location must be set
            // first.
            Size = new Size(Screen.PrimaryScreen.Bounds.Width - 80, Screen.PrimaryScreen.Bounds.Height - LocationAndSizeMethods.AdjustToScreenSize(120) - Location.Y);


            pictureBoxDP = new PictureBoxDP();
            // The backdrop extends 5 px beyond the list on every side, so the frame drawn at inset
            // 5 in its bitmap traces the list's edge.
            pictureBoxDP.Location = new Point(this.Location.X - 5, this.Location.Y - 5);
            pictureBoxDP.Size = new Size(this.Size.Width + 10, this.Height + 10);

            bitmapBackGround = new Bitmap(pictureBoxDP.Size.Width, pictureBoxDP.Size.Height);
            gb = Graphics.FromImage(bitmapBackGround);
            gb.Clear(ColorDP.ZalriViaGreen);

            FrameDrawingMethods.DrawGreenFrame(gb, new Point(5, 5), new Size(bitmapBackGround.Width - 10, bitmapBackGround.Height - 10), false);
            pictureBoxDP.Image = bitmapBackGround;
            form.Controls.Add(pictureBoxDP);


            View = View.Details;
            LabelEdit = false;
            AllowColumnReorder = true;
            CheckBoxes = false;
            FullRowSelect = true;
            GridLines = true;
            Sorting = SortOrder.Ascending;
            BackColor = ColorDP.ZalriViaGreen;
            ForeColor = ColorDP.ZalriViaWhite;
            AllowColumnReorder = true;
            Font = FontsDP.ListViewDPFonts;
            HeaderStyle = ColumnHeaderStyle.Clickable;
            Scrollable = true;
            ColumnClick += new ColumnClickEventHandler(ClickOnColumn);

            MultiSelect = false;
            form.Controls.Add(this);
            // The list was added after the backdrop and is brought to front, so it stays above its
            // backdrop picture box.
            this.BringToFront();
            
        }

        /// <summary>
        /// The first click on a column sorts it ascending, and further clicks on the same column
        /// toggle the order. The sorter starts on column 0 with order None, so a first click on
        /// column 0 takes the toggle branch and turns None into Ascending.
        /// </summary>
        private void ClickOnColumn(object o, ColumnClickEventArgs e)
        {
            if (e.Column == listViewColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (listViewColumnSorter.Order == SortOrder.Ascending)
                {
                    listViewColumnSorter.Order = SortOrder.Descending;

                }
                else
                {
                    listViewColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                listViewColumnSorter.SortColumn = e.Column;
                listViewColumnSorter.Order = SortOrder.Ascending;
 
            }

            // Perform the sort with these new sort options.
            Sort();
        }

        public void PopulateListView(CodeListClass codeListClass)
        {
            // The category column takes a third of the list width, for example 900 px gives 300.
            // The other three use -2, the WinForms value that sizes a column to its header.
            int widthColumn0 = (int)Math.Round((double)this.Width / 3, 0);
            Columns.Add(WordsDP.Category, widthColumn0, HorizontalAlignment.Left);
            Columns.Add(WordsDP.Description, -2, HorizontalAlignment.Left);
            Columns.Add(WordsDP.Code, -2, HorizontalAlignment.Left);
            Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            this.AddSingleCode(codeListClass);
        }

        public void AddSingleCode(CodeListClass codeListClass)
        {
            foreach(CodeListClass.SingleCodeList scl in codeListClass.CodeLists)
            {
                AddSingleCodeList(scl);
            }
        }

        public static ListViewItem GetSingleCodeListViewItem(CodeListClass.SingleCodeList singleCodeList)
        {
            ListViewItem listViewItem;
            // The fourth cell shows TypeOfDocumentation as translated by
            // LanguageMethods.GetString. The ref overload below then sets the same texts again and
            // attaches the Tags.
            listViewItem = new ListViewItem(new string[4] { singleCodeList.Category, singleCodeList.Description, singleCodeList.Code, LanguageMethods.GetString(singleCodeList.TypeOfDocumentation) });
            
            GetSingleCodeListViewItem(singleCodeList, ref listViewItem);
            return listViewItem;
        }

        /// <summary>
        /// Refreshes an existing item in place: it writes the four cell texts, puts the entry in
        /// the row Tag and the raw TypeOfDocumentation in the fourth cell's Tag. The item must
        /// already have at least four subitems.
        /// </summary>
        public static void GetSingleCodeListViewItem(CodeListClass.SingleCodeList singleCodeList, ref ListViewItem lvItem)
        {
            lvItem.SubItems[0].Text = singleCodeList.Category;
            lvItem.SubItems[1].Text = singleCodeList.Description;
            lvItem.SubItems[2].Text = singleCodeList.Code;
            lvItem.SubItems[3].Text = LanguageMethods.GetString(singleCodeList.TypeOfDocumentation);
            lvItem.Tag = singleCodeList;
            lvItem.SubItems[3].Tag = singleCodeList.TypeOfDocumentation;
        }

        
        public void AddSingleCodeList(CodeListClass.SingleCodeList singleCodeList)
        {
            ListViewItem lvItem = GetSingleCodeListViewItem(singleCodeList);
            lvItem.Tag = singleCodeList;
            this.Items.Add(lvItem);
        }

        /// <summary>
        /// Returns the entries in the list's current row order, which may be sorted. Every row's
        /// Tag must be a SingleCodeList; a row added by AddFolderItem carries a FolderStructure,
        /// and the cast would throw InvalidCastException. An empty list gives an empty array.
        /// </summary>
        public CodeListClass.SingleCodeList[] GetAllCodes()
        {
            CodeListClass.SingleCodeList[] returnCodeListClass;
            returnCodeListClass = new CodeListClass.SingleCodeList[this.Items.Count];
            for (int i = 0; i < returnCodeListClass.Length; i++)
            {
                returnCodeListClass[i] = (CodeListClass.SingleCodeList)Items[i].Tag;
            }
            return returnCodeListClass;

        }
       
        /// <summary>
        /// Lists only the direct children of folderID, that is, folders whose ParentID equals it,
        /// in a single Name column as wide as the list.
        /// </summary>
        public void PopulateListView(FolderStructureClass folderStructureClass, long folderID)
        {
            int widthColumn0 = (int)Math.Round((double)(this.Width), 0);
            Columns.Add(WordsDP.Name, widthColumn0, HorizontalAlignment.Left);
            for (int i = 0; i < folderStructureClass.Folders.Count; i++)
            {
                if(folderStructureClass.Folders[i].ParentID == folderID)
                {
                    AddFolderItem(folderStructureClass.Folders[i]);
                }
            }
        }

        public void AddFolderItem(FolderStructureClass.FolderStructure folderStructure)
        {
            ListViewItem lvItem = new ListViewItem(folderStructure.Name);
            lvItem.Tag = folderStructure;
            this.Items.Add(lvItem);
        }

        /// <summary>
        /// Compares p against each row's first-column text with an exact, case-sensitive match. An
        /// empty list returns false.
        /// </summary>
        public bool IsFolderNamePresent(string p)
        {
            for(int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Text == p)
                    return true;
            }
            return false;
        }
    }
}
