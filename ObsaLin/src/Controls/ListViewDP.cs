/*
 * Wraps a WinForms ListView in detail view that sits on a framed background picture and turns
 * arrays of domain objects into rows, with one column layout per object type. The constructor adds
 * both the picture box and the list to the given parent and wires resize, move, key and
 * column-click handlers; resizing rebuilds the background bitmap and moving drags the picture box
 * along. Most AddItems overloads format their objects into cell strings and keep each object in
 * the row's Tag, which the GetSelected methods and GetAccuracyReportRules later cast back. Most
 * overloads build their columns through a private header method on the first call only, guarded by
 * the shared _itemsHasBeenAdded flag, while a few add columns on every call. Clicking a header
 * re-sorts the rows through the installed ListViewColumnSorter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using DigPilotLanguage;
using DigPilotLanguage.Properties;
using ClassDefinitions;
using JalvaVel;
using ObsaLin;
using ObsaLin.Colors;
using ObsaLin.Drawing;
using ObsaLin.Controls;
using ObsaLin.Controls.ListViews;
using ObsaLin.Fonts;
using DigPilotIOMethods;
using DigPilotTimeAndPlace.Countries;
using ClassDefinitions.CommonStructs;

namespace ObsaLin.Controls
{
    /// <summary>
    /// A list meant to be filled with a single kind of data: the column set comes from whichever
    /// guarded AddItems overload runs first. Because all overloads share one flag, a later overload
    /// of any type appends its rows under those same columns instead of building its own.
    /// </summary>
    public class ListViewDP : ListView
    {
        #region private variables
        /// <summary>
        /// Picture box placed 5 pixels up and left of the list and 10 pixels larger in each
        /// direction, so it reaches 5 pixels beyond the list on every side. It is added to the
        /// parent before the list, and the list is brought to the front.
        /// </summary>
        private PictureBoxDP pictureBoxDP;
        /// <summary>
        /// Image currently shown by pictureBoxDP; CreatePicture replaces this reference, and the
        /// size handler disposes the old bitmap only after the picture box has been switched to the
        /// new one.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Drawing surface for bitmap that is live only inside CreatePicture, which creates it and
        /// disposes it again on each call.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// Comparer installed as the ListView's item sorter; column clicks change its SortColumn
        /// and Order and then call Sort, so its settings decide row order.
        /// </summary>
        private ListViewColumnSorter SorterList;
        /// <summary>
        /// True when the previous KeyDown carried Control as its only modifier. The next KeyDown
        /// reads it before updating it, which is how Ctrl followed by A is detected across two key
        /// events.
        /// </summary>
        private bool _ctrlAAdded = false;
        /// <summary>
        /// Shared by all AddItems overloads: once any private CreateHeader method, or an overload
        /// that sets it directly, has run, later guarded AddItems calls skip their own header setup
        /// and only append rows.
        /// </summary>
        private bool _itemsHasBeenAdded = false;
        #endregion
        #region constructor
        /// <summary>
        /// The parent receives the picture box first and the list second. The multiselect argument
        /// is only a starting value, since several header methods set MultiSelect themselves when
        /// they first build their columns.
        /// </summary>
        public ListViewDP(Control control, bool multiselect)
        {
            // The sorter is installed before any rows arrive, so rows added later are ordered by
            // it and column clicks only need to change its settings.
            SorterList = new ListViewColumnSorter();
            base.ListViewItemSorter = SorterList;
            base.Location = new Point(20, 20);
            // Width is the primary screen width less 80, e.g. 1840 on a 1920-pixel screen; height
            // is the screen height less an amount that AdjustToScreenSize derives from 120.
            base.Size = new Size(Screen.PrimaryScreen.Bounds.Width - 80, Screen.PrimaryScreen.Bounds.Height - LocationAndSizeMethods.AdjustToScreenSize(120));
            pictureBoxDP = new PictureBoxDP();
            // With the list at (20,20) the frame starts at (15,15); CreatePicture then makes it 10
            // larger than the list, leaving a 5-pixel margin on each side.
            pictureBoxDP.Location = new Point(this.Location.X - 5, this.Location.Y - 5);
            // Called directly because the SizeChanged handler is attached only further down, so
            // setting the size above never raised it and no bitmap would exist otherwise.
            CreatePicture();
            pictureBoxDP.Image = bitmap;
            control.Controls.Add(pictureBoxDP);
            this.View = View.Details;
            this.LabelEdit = false;
            this.AllowColumnReorder = true;
            this.CheckBoxes = false;
            this.FullRowSelect = true;
            this.GridLines = true;
            this.Sorting = SortOrder.Ascending;
            base.BackColor = ColorDP.ZalriViaGreen;
            base.ForeColor = ColorDP.ZalriViaWhite;
            base.AllowColumnReorder = true;
            this.Font = FontsDP.ListViewDPFonts;
            this.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.Scrollable = true;
            // Column clicks switch or reverse the sort through SorterList.
            this.ColumnClick += new ColumnClickEventHandler(ListViewDP_ColumnClick);
            this.MultiSelect = multiselect;
            // Adding the list after the picture box and then calling BringToFront keeps the list
            // drawn on top of its frame instead of behind it.
            control.Controls.Add(this);
            this.BringToFront();
            // These handlers are attached after Location and Size were already set, which is why
            // the constructor places the picture box and builds the first bitmap by hand.
            this.SizeChanged += new EventHandler(_ListViewDP_SizeChanged);
            this.KeyDown += new KeyEventHandler(_ListViewDP_KeyDown);
            this.LocationChanged += new EventHandler(ListViewDP_LocationChanged);
        }
        /// <summary>
        /// The frame follows the list, 5 pixels up and left of it as the constructor places it.
        /// </summary>
        void ListViewDP_LocationChanged(object sender, EventArgs e)
        {
            pictureBoxDP.Location = new Point(this.Location.X - 5, this.Location.Y - 5);
        }
        /// <summary>
        /// Select-all works across two key events: pressing Ctrl raises a KeyDown whose modifiers
        /// are Control and arms the flag, then the A KeyDown finds the flag set and selects every
        /// row. Nothing is selected when MultiSelect is off.
        /// </summary>
        void _ListViewDP_KeyDown(object sender, KeyEventArgs e)
        {
            // The flag tested here comes from the previous key event, because it is updated only
            // after this test.
            if (_ctrlAAdded && e.KeyCode == Keys.A && MultiSelect)
            {
                // Each item is marked selected in turn, so this walks every row of the list.
                foreach (ListViewItem item in base.Items)
                {
                    item.Selected = true;
                }
            }
            #region keypress ctrl+a
            // Any KeyDown with Control as the only modifier, including the Ctrl key itself and A
            // while Ctrl is held, keeps the flag armed; any other combination, such as Ctrl+Shift,
            // clears it.
            if (e.Modifiers == Keys.Control)
            {
                _ctrlAAdded = true;
            }
            else
            {
                _ctrlAAdded = false;
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the background bitmap at the list size plus 10 in each direction. It is called
        /// on every resize; the Graphics is disposed once the frame is drawn, and the resize
        /// handler disposes the previous bitmap.
        /// </summary>
        private void CreatePicture()
        {
            // The picture box is 10 pixels wider and taller than the list, e.g. an 1840 x 900 list
            // gives an 1850 x 910 box.
            pictureBoxDP.Size = new Size(this.Size.Width + 10, this.Height + 10);
            bitmap = new Bitmap(pictureBoxDP.Size.Width, pictureBoxDP.Size.Height);
            graphics = Graphics.FromImage(bitmap);
            // Clearing to the list's background green fills the whole bitmap, including the
            // 5-pixel margin around the frame.
            graphics.Clear(ColorDP.ZalriViaGreen);
            // The frame starts at (5,5) and measures the bitmap size less 10, which equals the
            // list's own size, so it lines up with the list's bounds inside the picture box.
            ObsaLin.Drawing.FrameDrawingMethods.DrawGreenFrame(graphics, new Point(5, 5), new Size(bitmap.Width - 10, bitmap.Height - 10), false);
            // Only the bitmap is kept by the picture box, so the Graphics used to draw it is
            // released at once.
            graphics.Dispose();
        }
        /// <summary>
        /// Keeps the background in step with the list size: the new bitmap replaces the shown one,
        /// which is then disposed.
        /// </summary>
        void _ListViewDP_SizeChanged(object sender, EventArgs e)
        {
            // The old bitmap is held until the picture box shows the new one, so the picture box
            // is never left pointing at a disposed image.
            Bitmap previousBitmap = bitmap;
            CreatePicture();
            pictureBoxDP.Image = bitmap;
            previousBitmap.Dispose();
            // Refresh repaints immediately instead of waiting for the next invalidation.
            pictureBoxDP.Refresh();
        }
        #endregion

        #region get methods
        /// <summary>
        /// Returns the Tag of each selected row cast to ManualClass, in SelectedIndices order. An
        /// empty selection gives an empty array, and a row whose Tag holds another type makes the
        /// cast throw, so this suits lists filled by the ManualClass overload.
        /// </summary>
        public ManualClass[] GetSelectedManuals()
        {
            ManualClass[] arrReturnValue = new ManualClass[this.SelectedIndices.Count];
            for (int i = 0; i < this.SelectedIndices.Count; i++)
            {
                arrReturnValue[i] = (ManualClass)this.Items[this.SelectedIndices[i]].Tag;
            }
            return arrReturnValue;
        }
        /// <summary>
        /// Same pattern for rows filled by the FileStruct overload; the array has one entry per
        /// selected index.
        /// </summary>
        public FileStruct[] GetSelectedFiles()
        {
            FileStruct[] arrReturnValue = new FileStruct[this.SelectedIndices.Count];
            for (int i = 0; i < this.SelectedIndices.Count; i++)
            {
                arrReturnValue[i] = (FileStruct)this.Items[this.SelectedIndices[i]].Tag;
            }
            return arrReturnValue;
        }
        /// <summary>
        /// Same pattern for rows filled by the DocumentationClass overload, whose header method
        /// turns MultiSelect on so several rows can come back.
        /// </summary>
        public DocumentationClass[] GetSelectedDocumentationClasses()
        {
            DocumentationClass[] arrReturnValue = new DocumentationClass[this.SelectedIndices.Count];
            for (int i = 0; i < this.SelectedIndices.Count; i++)
            {
                arrReturnValue[i] = (DocumentationClass)this.Items[this.SelectedIndices[i]].Tag;
            }
            return arrReturnValue;
        }
        /// <summary>
        /// Unlike the other getters it tests each Tag first, so rows holding something else, such
        /// as folder rows from the folder-aware plan overload, leave their slot at null. Selecting
        /// one folder and two plans gives an array of three with null where the folder was.
        /// </summary>
        public PlanClass[] GetSelectedPlanClasses()
        {
            PlanClass[] arrReturnValue = new PlanClass[this.SelectedIndices.Count];
            for (int i = 0; i < this.SelectedIndices.Count; i++)
            {
                if (this.Items[this.SelectedIndices[i]].Tag is PlanClass)
                {
                    arrReturnValue[i] = (PlanClass)this.Items[this.SelectedIndices[i]].Tag;
                }
            }
            return arrReturnValue;
        }
        #endregion

        #region list view
        /// <summary>
        /// Clicking the current sort column flips between ascending and descending; clicking any
        /// other column makes it the sort column in ascending order. Sort then reorders all rows
        /// with the updated comparer.
        /// </summary>
        private void ListViewDP_ColumnClick(object sender, ColumnClickEventArgs e)
        {

            if (e.Column == SorterList.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (SorterList.Order == System.Windows.Forms.SortOrder.Ascending)
                {
                    SorterList.Order = System.Windows.Forms.SortOrder.Descending;
                }
                else
                {
                    SorterList.Order = System.Windows.Forms.SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                SorterList.SortColumn = e.Column;
                SorterList.Order = System.Windows.Forms.SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.Sort();
        }
        #endregion
        #region Headers Team
        /// <summary>
        /// Builds either nine statistics columns or four company columns. Each fixed column takes
        /// an equal share of the width rounded to whole pixels, e.g. 1840 / 9 = 204.4 gives 204,
        /// and the last uses -2 so it sizes to its header and stretches to fill what is left.
        /// </summary>
        private void CreateHeaderTeam(bool showStats)
        {
            // Set first so a later AddItems call, of this or any other overload, does not add a
            // second set of columns.
            _itemsHasBeenAdded = true;
            int columnWidth;
            if (showStats)
            {
                columnWidth = (int)Math.Round((double)this.Width / 9, 0);
                this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Country, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Site, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Plans + Chars.Spacing + WordsDP.Name, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Documentation_Documentation, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Kits, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Backups, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.NavigationSystem, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Users + Chars.Spacing + WordsDP.Type, -2, HorizontalAlignment.Left);
            }
            else
            {
                columnWidth = (int)Math.Round((double)this.Width / 4, 0);
                this.Columns.Add(WordsDP.Company + Chars.Spacing + WordsDP.ID, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Company + Chars.Spacing + WordsDP.Name, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Country, columnWidth, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Company + Chars.Spacing + WordsDP.Type, -2, HorizontalAlignment.Left);
            }
        }
        /// <summary>
        /// Rows are collected in a list and added with one AddRange call. showStats picks the
        /// columns only on the first call; on later calls it still decides whether rows carry nine
        /// statistics cells or four company cells, whatever columns already exist.
        /// </summary>
        public void AddItems(CompanyClass[] companies, bool showStats)
        {

            List<System.Windows.Forms.ListViewItem> lstListViewItem = new List<System.Windows.Forms.ListViewItem>();
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderTeam(showStats);
            }
            for (int i = 0; i < companies.Length; i++)
            {
                if (showStats)
                {
                    string[] stats = new string[9];
                    stats[0] = companies[i].Name;
                    // Country text comes from CountryMethods.GetDisplayName; the remaining
                    // statistics cells read counts from CompanyStats, so that object has to be set
                    // whenever showStats is true.
                    stats[1] = CountryMethods.GetDisplayName(companies[i].Country);
                    stats[2] = companies[i].CompanyStats.NumberOfSites.ToString();
                    stats[3] = companies[i].CompanyStats.NumberOfPlanFiles.ToString();
                    stats[4] = companies[i].CompanyStats.NumberOfDocumentations.ToString();
                    stats[5] = companies[i].CompanyStats.NumberOfKits.ToString();
                    stats[6] = companies[i].CompanyStats.NumberOfBackups.ToString();
                    stats[7] = companies[i].CompanyStats.NumberOfMeasuringDevices.ToString();
                    stats[8] = companies[i].CompanyStats.NumberOfUsers.ToString();
                    ListViewItem item = new ListViewItem(stats);
                    item.Tag = companies[i];
                    lstListViewItem.Add(item);
                }
                else
                {
                    string[] arrCompanies = new string[4];
                    arrCompanies[0] = companies[i].ID.ToString();
                    arrCompanies[1] = companies[i].Name;
                    arrCompanies[2] = CountryMethods.GetDisplayName(companies[i].Country);
                    // The company type enum is turned into display text by
                    // LanguageMethods.GetString.
                    arrCompanies[3] = LanguageMethods.GetString(companies[i].CompanyType);
                    ListViewItem Item = new ListViewItem(arrCompanies);
                    Item.Tag = companies[i];
                    lstListViewItem.Add(Item);
                }
            }
            // The whole batch goes into the list in one call rather than one Items.Add per
            // company.
            this.Items.AddRange(lstListViewItem.ToArray());
        }
        #endregion
        #region BenchMarks
        /// <summary>
        /// Four equal columns with the last sized by -2, e.g. a 1000-pixel list gives 250-pixel
        /// columns.
        /// </summary>
        private void CreateHeaderBenchmarks()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 4, 0);
            this.Columns.Add(WordsDP.Benchmark, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.North, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.East, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Height, -2, HorizontalAlignment.Left);
        }
        public void AddItems(BenchmarkClass[] benchMarks)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderBenchmarks();
            }
            List<ListViewItem> lstListViewItem = new List<ListViewItem>();
            for (int i = 0; i < benchMarks.Length; i++)
            {
                string[] benchMark = new string[4];
                benchMark[0] = benchMarks[i].Name;
                // Coordinates are formatted with CommonMethods.FloatParams, the same format this
                // class uses for plan sizes and accuracy limits.
                benchMark[1] = benchMarks[i].Northing.ToString(CommonMethods.FloatParams);
                benchMark[2] = benchMarks[i].Easting.ToString(CommonMethods.FloatParams);
                benchMark[3] = benchMarks[i].Height.ToString(CommonMethods.FloatParams);
                ListViewItem Item = new ListViewItem(benchMark);
                Item.Tag = benchMarks[i];
                lstListViewItem.Add(Item);
            }
            this.Items.AddRange(lstListViewItem.ToArray());
        }
        #endregion
        #region CreateHeaderKits
        /// <summary>
        /// Three columns, the kit ID and machine control ID each a third of the width and the
        /// company column sized by -2.
        /// </summary>
        private void CreateHeaderKits()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.ID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.MachineControID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, -2, HorizontalAlignment.Left);
        }
        public void AddItems(ClassDefinitions.CommonStructs.KitStruct[] kits)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderKits();
            }
            // Kit rows are added one at a time rather than batched, each keeping its KitStruct in
            // Tag.
            for (int i = 0; i < kits.Length; i++)
            {
                string[] strKits = new string[3];
                strKits[0] = kits[i].ID.ToString();
                strKits[1] = kits[i].CoordinatorSerialNumber.ToString();
                strKits[2] = kits[i].CompanyName;
                ListViewItem Item = new ListViewItem(strKits);
                Item.Tag = kits[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Backups
        /// <summary>
        /// Five columns, four at a fifth of the width and the upload time sized by -2.
        /// </summary>
        private void CreateHeaderBackup()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.MachineControID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Uploader, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ManuallyUploaded, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// The row list is created with capacity for every backup and handed to the ListView in one
        /// AddRange call.
        /// </summary>
        public void AddItems(BackupStruct[] backUps)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderBackup();
            }
            List<System.Windows.Forms.ListViewItem> lstListViewItem = new List<System.Windows.Forms.ListViewItem>(backUps.Length);
            for (int i = 0; i < backUps.Length; i++)
            {
                string nameUploader = backUps[i].UserNameUploader;
                // A backup whose uploader ID is 1 shows the CommonWords.Computer text instead of
                // the stored user name; any other ID shows UserNameUploader.
                if (backUps[i].UserIDUploader == 1)
                {
                    nameUploader = CommonWords.Computer;
                }
                string[] backUp = new string[5];
                backUp[0] = backUps[i].CoordinatorSerialNumber.ToString();
                backUp[1] = backUps[i].CompanyName;
                backUp[2] = nameUploader;
                // OfficialBackup is rendered through LanguageMethods.GetString and shown under the
                // ManuallyUploaded header.
                backUp[3] = LanguageMethods.GetString(backUps[i].OfficialBackup);
                // Times are converted to local time and formatted with the current culture's
                // default pattern, as in every date cell of this class.
                backUp[4] = backUps[i].BackupTaken.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(backUp);
                Item.Tag = backUps[i];
                lstListViewItem.Add(Item);
            }
            this.Items.AddRange(lstListViewItem.ToArray());
        }
        #endregion
        #region Messages
        /// <summary>
        /// The read-marker column has empty cells and width -2, and the subject takes half the
        /// width. The image list defines the icons AddItems relies on: index 0 for unread and index
        /// 1 for read, fixed by the order of the two Images.Add calls.
        /// </summary>
        private void CreateHeaderMessages()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            this.Columns.Add(WordsDP.Message_Read, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Message_Subject, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.User, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Messages_TimeSent, -2, HorizontalAlignment.Left);
            this.View = View.Details;
            SmallImageList = new ImageList();
            // Icons are stored at a 32 x 32 size scaled by AdjustToScreenSize; the larger source
            // bitmaps are resized by the ImageList as they are added.
            SmallImageList.ImageSize = LocationAndSizeMethods.AdjustToScreenSize(new Size(32, 32));
            // Each icon is drawn onto a green background matching the list's back colour.
            Bitmap MessageNotRead = new Bitmap(128, 128);
            Graphics graphics = Graphics.FromImage(MessageNotRead);
            graphics.Clear(ColorDP.ZalriViaGreen);
            graphics.DrawImage(ZalriViaPictures.UnreadMessage(), new Point(0, 0));
            SmallImageList.Images.Add(MessageNotRead);
            Bitmap MessageRead = new Bitmap(256, 256);
            graphics = Graphics.FromImage(MessageRead);
            graphics.Clear(ColorDP.ZalriViaGreen);
            graphics.DrawImage(ZalriViaPictures.Message(), new Point(0, 0));
            SmallImageList.Images.Add(MessageRead);
        }
        /// <summary>
        /// Cell 0 is left empty so only the icon shows in the read column.
        /// </summary>
        public void AddItems(MessageClass[] messages)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderMessages();
            }
            for (int i = 0; i < messages.Length; i++)
            {
                string[] message = new string[4];
                message[0] = String.Empty;
                message[1] = messages[i].Subject;
                message[2] = messages[i].UserNameOfSender;
                message[3] = messages[i].TimeSent.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(message);
                Item.Tag = messages[i];
                // Read rows get icon 1; unread rows get icon 0 plus the text-box fore colour on
                // grey. Sub-item 0 is the item itself and UseItemStyleForSubItems keeps its
                // default, so the colour applies across the whole row.
                if (messages[i].Read == true)
                {
                    Item.ImageIndex = 1;
                }
                else if (messages[i].Read == false)
                {
                    Item.ImageIndex = 0;
                    Item.SubItems[0].ForeColor = ColorDP.TextBoxDPForeColor;
                    Item.SubItems[0].BackColor = ColorDP.ZalriViaGrey;
                }
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Plan and Folders
        /// <summary>
        /// Six columns at a sixth of the width, the last by -2. Image index 0 is the site-plan icon
        /// and index 1 the folder icon, in the order added, and AddItems sets ImageIndex to match.
        /// MultiSelect is forced on whatever the constructor received.
        /// </summary>
        private void CreateHeaderPlanFiles()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 6, 0);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Size, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
            this.View = View.Details;
            SmallImageList = new ImageList();
            SmallImageList.ImageSize = LocationAndSizeMethods.AdjustToScreenSize(new Size(32, 32));
            Bitmap pic = new Bitmap(256, 256);
            Graphics graphics = Graphics.FromImage(pic);
            graphics.Clear(ColorDP.ZalriViaGreen);
            graphics.DrawImage(ZalriViaPictures.SitePlan(), new Point(0, 0));
            SmallImageList.Images.Add(pic);
            pic = new Bitmap(256, 256);
            graphics = Graphics.FromImage(pic);
            graphics.Clear(ColorDP.ZalriViaGreen);
            graphics.DrawImage(ZalriViaPictures.Folder(), new Point(0, 0));
            SmallImageList.Images.Add(pic);
            this.MultiSelect = true;
        }
        /// <summary>
        /// Shows one level of a folder tree: first every folder whose ParentID equals folderID,
        /// then every plan whose FolderID equals folderID. Folder rows keep the FolderStructure in
        /// Tag and plan rows the PlanClass, which is why GetSelectedPlanClasses tests the Tag type.
        /// </summary>
        public void AddItems(PlanClass[] plansUnderCurrentFolderStructure, FolderStructureClass folderStructure, long folderID)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderPlanFiles();
            }

            // Folder rows leave the extension and uploader cells empty; their size and time are
            // derived from the plans stored directly in that folder.
            for (int i = 0; i < folderStructure.Folders.Count; i++)
            {
                FolderStructureClass.FolderStructure folder = folderStructure.Folders[i];

                if (folder.ParentID == folderID)
                {
                    string[] arrFolder = new string[6]; arrFolder[0] = String.Empty;
                    arrFolder[1] = folderStructure.Folders[i].Name;
                    arrFolder[2] = String.Empty;
                    // E.g. plans of 1.5 and 2.25 megabytes in the folder give 3.75 followed by
                    // Chars.SizeInMb; a folder with no direct plans shows 0.
                    arrFolder[3] = GetSizeInMb(folderStructure.Folders[i], plansUnderCurrentFolderStructure).ToString(CommonMethods.FloatParams) + Chars.SizeInMb;
                    arrFolder[4] = String.Empty;
                    // Empty text when no plan in the array sits directly in this folder.
                    arrFolder[5] = GetHighestDate(folderStructure.Folders[i], plansUnderCurrentFolderStructure);
                    ListViewItem Item = new ListViewItem(arrFolder);
                    Item.Tag = folderStructure.Folders[i];
                    Item.ImageIndex = 1;
                    this.Items.Add(Item);
                }
            }
            // Plans in other folders are skipped, so the same array can be passed at every level
            // while moving through the tree.
            for (int i = 0; i < plansUnderCurrentFolderStructure.Length; i++)
            {
                if (plansUnderCurrentFolderStructure[i].FolderID == folderID)
                {
                    string[] arrPlan = new string[6];
                    arrPlan[0] = String.Empty;
                    arrPlan[1] = plansUnderCurrentFolderStructure[i].Name;
                    arrPlan[2] = plansUnderCurrentFolderStructure[i].FileExtension;
                    arrPlan[3] = plansUnderCurrentFolderStructure[i].SizeMegaBytes.ToString(CommonMethods.FloatParams) + Chars.SizeInMb;
                    arrPlan[4] = plansUnderCurrentFolderStructure[i].UsernameOfUploader;
                    arrPlan[5] = plansUnderCurrentFolderStructure[i].TimeUploaded.LocalDateTime.ToString();
                    ListViewItem Item = new ListViewItem(arrPlan);
                    Item.Tag = plansUnderCurrentFolderStructure[i];
                    Item.ImageIndex = 0;
                    this.Items.Add(Item);
                }
            }
        }
        /// <summary>
        /// Returns the latest local upload time among plans whose FolderID matches the folder's ID,
        /// as text, or an empty string when the array is empty or nothing matches. Only plans
        /// directly in the folder count, not those in its subfolders.
        /// </summary>
        private string GetHighestDate(ClassDefinitions.FolderStructureClass.FolderStructure folder, ClassDefinitions.PlanClass[] plansUnderCurrentFolderStructure)
        {
            if (plansUnderCurrentFolderStructure.Length == 0)
            {
                return String.Empty;
            }

            // new DateTime() is the minimum date, so the first matching plan with any later time
            // replaces it; hasValue records whether any plan did.
            DateTime time = new DateTime();
            bool hasValue = false;
            for (int i = 0; i < plansUnderCurrentFolderStructure.Length; i++)
            {
                // A plan must belong to the folder and be newer than the best so far; e.g. upload
                // times 09:00, 11:30 and 10:15 leave 11:30.
                if (plansUnderCurrentFolderStructure[i].FolderID == folder.ID
                    && time < plansUnderCurrentFolderStructure[i].TimeUploaded.LocalDateTime)
                {
                    time = plansUnderCurrentFolderStructure[i].TimeUploaded.LocalDateTime;
                    hasValue = true;
                }
            }
            if (hasValue)
            {
                return time.ToString();
            }
            else
            {
                return String.Empty;
            }

        }
        /// <summary>
        /// Sums SizeMegaBytes of plans whose FolderID equals the folder's ID and returns 0 when
        /// none match. Plans in nested subfolders are not added in.
        /// </summary>
        private double GetSizeInMb(ClassDefinitions.FolderStructureClass.FolderStructure folder, ClassDefinitions.PlanClass[] plansUnderCurrentFolderStructure)
        {
            double size = 0;
            for (int i = 0; i < plansUnderCurrentFolderStructure.Length; i++)
            {
                if (plansUnderCurrentFolderStructure[i].FolderID == folder.ID)
                {
                    size = size + plansUnderCurrentFolderStructure[i].SizeMegaBytes;
                }
            }
            return size;
        }
        #endregion
        #region Header Firmware Files
        /// <summary>
        /// All five columns use -2, so each sizes to its header text and the last stretches to fill
        /// the remaining width.
        /// </summary>
        private void CreateHeaderForFirmwareFiles()
        {
            _itemsHasBeenAdded = true;
            this.Columns.Add(WordsDP.ID, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.VersionNumber, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Importance, -2, HorizontalAlignment.Left);

        }
        /// <summary>
        /// Hardware model and importance are both turned into text with LanguageMethods.GetString;
        /// each FirmwareClass stays in Tag.
        /// </summary>
        public void AddItems(FirmwareClass[] firmwares)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderForFirmwareFiles();
            }
            for (int i = 0; i < firmwares.Length; i++)
            {
                string[] files = new string[5];
                files[0] = firmwares[i].ID.ToString();
                files[1] = LanguageMethods.GetString(firmwares[i].HardwareModel);
                files[2] = firmwares[i].VersionNumber;
                files[3] = firmwares[i].TimeUpLoaded.LocalDateTime.ToString();
                files[4] = LanguageMethods.GetString(firmwares[i].Importance);
                ListViewItem Item = new ListViewItem(files);
                Item.Tag = firmwares[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        /// <summary>
        /// Fills a one-column menu list from plain strings in the menu font. It neither checks nor
        /// sets _itemsHasBeenAdded, so each call adds another column, and its rows have no Tag, so
        /// a selection is identified by its text or index.
        /// </summary>
        public void AddItemsForMenu(String heading, string[] items)
        {
            this.Font = FontsDP.ListViewDPMenuFont;
            this.Columns.Add(heading, -2, HorizontalAlignment.Left);
            // With scrolling turned off, rows beyond the visible height cannot be brought into
            // view, so the list has to be tall enough for every item.
            this.Scrollable = false;
            for (int i = 0; i < items.Length; i++)
            {
                string[] strItem = new string[1];
                strItem[0] = items[i];
                ListViewItem Item = new ListViewItem(strItem);
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Two columns, the name at half the width and the country sized by -2, with each
        /// CompanyClass kept in Tag. Like the string menu it adds columns on every call and ignores
        /// the flag.
        /// </summary>
        public void AddItemsForMenu(string heading, CompanyClass[] items)
        {
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            this.Font = FontsDP.ListViewDPMenuFont;
            this.Columns.Add(heading, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Country, -2, HorizontalAlignment.Left);
            for (int i = 0; i < items.Length; i++)
            {
                string[] item = new string[2];
                item[0] = items[i].Name;
                item[1] = CountryMethods.GetDisplayName(items[i].Country);
                ListViewItem Item = new ListViewItem(item);
                Item.Tag = items[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// One column with the name of each accuracy, in the menu font. Like AddItemsForMenu it
        /// ignores _itemsHasBeenAdded.
        /// </summary>
        public void PopulateListViewForMenu(string heading, BenchmarkAccuracyClass[] items)
        {
            this.Font = FontsDP.ListViewDPMenuFont;
            this.Columns.Add(heading, -2, HorizontalAlignment.Left);
            for (int i = 0; i < items.Length; i++)
            {
                // The string constructor makes a single-cell row, matching the one column.
                ListViewItem Item = new ListViewItem(items[i].Name);
                Item.Tag = items[i];
                this.Items.Add(Item);
            }
        }
        #region Documentations
        /// <summary>
        /// MultiSelect is turned on so GetSelectedDocumentationClasses can return several rows. The
        /// name column takes a third of the width; the other three use -2 and size to their
        /// headers.
        /// </summary>
        private void CreateHeaderDocumentations()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = true;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.Documentation_Documentation + Chars.Spacing + WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Documentation_Documentation + Chars.Spacing + WordsDP.Type, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Rows carry name, extension, local upload time and uploader name, with the
        /// DocumentationClass in Tag for GetSelectedDocumentationClasses.
        /// </summary>
        public void AddItems(DocumentationClass[] documentations)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderDocumentations();
            }
            for (int i = 0; i < documentations.Length; i++)
            {
                string[] arrDocumentation = new string[4];
                arrDocumentation[0] = documentations[i].Name;
                arrDocumentation[1] = documentations[i].FileExtension;
                arrDocumentation[2] = documentations[i].TimeUploaded.LocalDateTime.ToString();
                arrDocumentation[3] = documentations[i].UserNameOfUploader;
                ListViewItem Item = new ListViewItem(arrDocumentation);
                Item.Tag = documentations[i];
                this.Items.Add(Item);
            }
        }
        #endregion

        #region Headers For Firmware And kits
        /// <summary>
        /// Six columns at a sixth of the width each, the last by -2, used by the FileStruct
        /// overload.
        /// </summary>
        private void CreateHeaderForKitsAndFirmware()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 6, 0);
            this.Columns.Add(WordsDP.File + Chars.Spacing + WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.VersionNumber, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(Words.Path, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(Words.Main, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(Words.VersionNumber + Chars.Spacing + Words.HyMain, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Each FileStruct is kept in Tag for GetSelectedFiles; MainFile and both version numbers
        /// are shown through their ToString.
        /// </summary>
        public void AddItems(FileStruct[] fileStruct)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderForKitsAndFirmware();
            }
            for (int i = 0; i < fileStruct.Length; i++)
            {
                string[] arrFile = new string[6];
                arrFile[0] = fileStruct[i].Name;
                arrFile[1] = fileStruct[i].VersionNumber.ToString();
                arrFile[2] = fileStruct[i].LocalPathWithFileName;
                arrFile[3] = fileStruct[i].MainFile.ToString();
                arrFile[4] = fileStruct[i].VersionNumberMainFile.ToString();
                arrFile[5] = fileStruct[i].TimeUploaded.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(arrFile);
                Item.Tag = fileStruct[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Header Error Log
        /// <summary>
        /// Five columns, four at a fifth of the width and the upload time sized by -2.
        /// </summary>
        private void CreateHeaderErrorLog()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(CommonWords.MachineControl, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(CommonWords.Version, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(CommonWords.Error, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(CommonWords.StackTrace, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// The coordinator serial is converted with ToString; version, message and stack trace are
        /// shown as stored.
        /// </summary>
        public void AddItems(ErrorLogClass[] errorLogs)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderErrorLog();
            }
            for (int i = 0; i < errorLogs.Length; i++)
            {
                string[] strCorrectionLog = new string[5];
                strCorrectionLog[0] = errorLogs[i].CoordinatorSerial.ToString();
                strCorrectionLog[1] = errorLogs[i].Version;
                strCorrectionLog[2] = errorLogs[i].Message;
                strCorrectionLog[3] = errorLogs[i].StackTrace;
                strCorrectionLog[4] = errorLogs[i].TimeUpLoaded.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strCorrectionLog);
                Item.Tag = errorLogs[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Header Sites
        /// <summary>
        /// Five columns, four at a fifth of the width and the status sized by -2.
        /// </summary>
        private void CreateHeaderSites()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.LastChanged, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Status, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Status is rendered through LanguageMethods.GetString; LastChanged and TimeCreated are
        /// shown in local time.
        /// </summary>
        public void AddItems(SiteClass[] sites)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderSites();
            }
            for (int i = 0; i < sites.Length; i++)
            {
                string[] arrSite = new string[5];
                arrSite[0] = sites[i].Name;
                arrSite[1] = sites[i].CompanyName;
                arrSite[2] = sites[i].LastChanged.LocalDateTime.ToString();
                arrSite[3] = sites[i].TimeCreated.LocalDateTime.ToString();
                arrSite[4] = LanguageMethods.GetString(sites[i].SiteStatus);
                ListViewItem Item = new ListViewItem(arrSite);
                Item.Tag = sites[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Header Users

        /// <summary>
        /// Shows users and then companies with their access rights, each right formatted through
        /// LanguageMethods.GetXIfTrue. The arrays are parallel: accessRightsUser[i] belongs to
        /// users[i] and companiesAccessRights[i] to companies[i], so a shorter rights array throws
        /// IndexOutOfRangeException. Columns are added on every call and the flag is ignored.
        /// </summary>
        public void AddItems(UserClass[] users, AccessRightsClass[] accessRightsUser, CompanyClass[] companies, AccessRightsClass[] companiesAccessRights, bool forSingleSite)
        {
            // A single-site list shows only the three file rights; otherwise three administration
            // rights follow as extra columns.
            if (forSingleSite == true)
            {
                this.Columns.Add(WordsDP.Name + Chars.Spacing + WordsDP.GettingsAccess, -2, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.ReadFiles, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.Documentation_UploadDocumentation, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.UploadPlanFiles, -2, HorizontalAlignment.Center);

                // The Type cell holds the User word and the Tag the UserClass, so user and company
                // rows can be told apart by either.
                for (int i = 0; i < users.Length; i++)
                {
                    string[] arrUsers = new string[5];
                    arrUsers[0] = users[i].FirstName;
                    arrUsers[1] = WordsDP.User;
                    arrUsers[2] = LanguageMethods.GetXIfTrue(accessRightsUser[i].ReadFiles);
                    arrUsers[3] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadDocumentation);
                    arrUsers[4] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadPlanFiles);
                    ListViewItem Item = new ListViewItem(arrUsers);
                    Item.Tag = users[i];
                    this.Items.Add(Item);
                }
                // Company rows come after all user rows and use the same column order, with the
                // CompanyClass in Tag.
                for (int i = 0; i < companies.Length; i++)
                {
                    string[] arrCompanies = new string[5];
                    arrCompanies[0] = companies[i].Name;
                    arrCompanies[1] = WordsDP.Company;
                    arrCompanies[2] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].ReadFiles);
                    arrCompanies[3] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadDocumentation);
                    arrCompanies[4] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadPlanFiles);
                    ListViewItem Item = new ListViewItem(arrCompanies);
                    Item.Tag = companies[i];
                    this.Items.Add(Item);
                }
            }
            else
            {
                #region Original code
                // Same layout as the single-site branch plus site, user and company administration
                // columns, giving eight cells per row.
                this.Columns.Add(WordsDP.Name + Chars.Spacing + WordsDP.GettingsAccess, -2, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
                this.Columns.Add(WordsDP.ReadFiles, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.Documentation_UploadDocumentation, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.UploadPlanFiles, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.SiteAdministration, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.UserAdministration, -2, HorizontalAlignment.Center);
                this.Columns.Add(WordsDP.CompanyAdministration, -2, HorizontalAlignment.Center);
                for (int i = 0; i < users.Length; i++)
                {
                    string[] arrUsers = new string[8];
                    arrUsers[0] = users[i].FirstName;
                    arrUsers[1] = WordsDP.User;
                    arrUsers[2] = LanguageMethods.GetXIfTrue(accessRightsUser[i].ReadFiles);
                    arrUsers[3] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadDocumentation);
                    arrUsers[4] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadPlanFiles);
                    arrUsers[5] = LanguageMethods.GetXIfTrue(accessRightsUser[i].SiteAdministration);
                    arrUsers[6] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UserAdministration);
                    arrUsers[7] = LanguageMethods.GetXIfTrue(accessRightsUser[i].CompanyAdministration);
                    ListViewItem Item = new ListViewItem(arrUsers);
                    Item.Tag = users[i];
                    this.Items.Add(Item);
                }
                for (int i = 0; i < companies.Length; i++)
                {
                    string[] arrCompanies = new string[8];
                    arrCompanies[0] = companies[i].Name;
                    arrCompanies[1] = WordsDP.Company;
                    arrCompanies[2] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].ReadFiles);
                    arrCompanies[3] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadDocumentation);
                    arrCompanies[4] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadPlanFiles);
                    arrCompanies[5] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].SiteAdministration);
                    arrCompanies[6] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UserAdministration);
                    arrCompanies[7] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].CompanyAdministration);
                    ListViewItem Item = new ListViewItem(arrCompanies);
                    Item.Tag = companies[i];
                    this.Items.Add(Item);
                }
                #endregion
            }
        }
        /// <summary>
        /// Adds a leading column naming the company that grants the access. Users, accessRightsUser
        /// and companiesGivingAccessRightsUser run in parallel, as do companies,
        /// companiesAccessRights and companiesGivingAccessRightsCompany, each set indexed by the
        /// same i. All nine columns size by -2 and are added on every call.
        /// </summary>
        public void AddItems(UserClass[] users, AccessRightsClass[] accessRightsUser, CompanyClass[] companies, AccessRightsClass[] companiesAccessRights, CompanyClass[] companiesGivingAccessRightsUser, CompanyClass[] companiesGivingAccessRightsCompany)
        {
            this.Columns.Add(WordsDP.CompanyThatGivesAccess, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Name + Chars.Spacing + WordsDP.GettingsAccess, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ReadFiles, -2, HorizontalAlignment.Center);
            this.Columns.Add(WordsDP.Documentation_UploadDocumentation, -2, HorizontalAlignment.Center);
            this.Columns.Add(WordsDP.UploadPlanFiles, -2, HorizontalAlignment.Center);
            this.Columns.Add(WordsDP.SiteAdministration, -2, HorizontalAlignment.Center);
            this.Columns.Add(WordsDP.UserAdministration, -2, HorizontalAlignment.Center);
            this.Columns.Add(WordsDP.CompanyAdministration, -2, HorizontalAlignment.Center);
            for (int i = 0; i < users.Length; i++)
            {
                string[] arrUsers = new string[9];
                arrUsers[0] = companiesGivingAccessRightsUser[i].Name;
                arrUsers[1] = users[i].FirstName;
                arrUsers[2] = WordsDP.User;
                arrUsers[3] = LanguageMethods.GetXIfTrue(accessRightsUser[i].ReadFiles);
                arrUsers[4] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadDocumentation);
                arrUsers[5] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UpLoadPlanFiles);
                arrUsers[6] = LanguageMethods.GetXIfTrue(accessRightsUser[i].SiteAdministration);
                arrUsers[7] = LanguageMethods.GetXIfTrue(accessRightsUser[i].UserAdministration);
                arrUsers[8] = LanguageMethods.GetXIfTrue(accessRightsUser[i].CompanyAdministration);
                ListViewItem Item = new ListViewItem(arrUsers);
                Item.Tag = users[i];
                this.Items.Add(Item);
            }
            for (int i = 0; i < companies.Length; i++)
            {
                string[] arrCompanies = new string[9];
                arrCompanies[0] = companiesGivingAccessRightsCompany[i].Name;
                arrCompanies[1] = companies[i].Name;
                arrCompanies[2] = WordsDP.Company;
                arrCompanies[3] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].ReadFiles);
                arrCompanies[4] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadDocumentation);
                arrCompanies[5] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UpLoadPlanFiles);
                arrCompanies[6] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].SiteAdministration);
                arrCompanies[7] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].UserAdministration);
                arrCompanies[8] = LanguageMethods.GetXIfTrue(companiesAccessRights[i].CompanyAdministration);
                ListViewItem Item = new ListViewItem(arrCompanies);
                Item.Tag = companies[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Header Manuals
        /// <summary>
        /// MultiSelect is turned on so GetSelectedManuals can return several rows; the name column
        /// takes a quarter of the width and the others size by -2.
        /// </summary>
        private void CreateHeaderManuals()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = true;
            int columnWidth = (int)Math.Round((double)this.Width / 4, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Language, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
        }
        public void AddItems(ManualClass[] manuals)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderManuals();
            }
            for (int i = 0; i < manuals.Length; i++)
            {
                string[] manual = new string[4];
                manual[0] = manuals[i].FileName;
                manual[1] = manuals[i].FileType;
                // The culture name is turned into its native display name by
                // LanguageMethods.GetNativeName.
                manual[2] = LanguageMethods.GetNativeName(manuals[i].CultureName);
                manual[3] = manuals[i].TimeUpLoaded.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(manual);
                Item.Tag = manuals[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Plans
        /// <summary>
        /// Five columns, four at a fifth of the width and the upload time sized by -2; MultiSelect
        /// is turned on.
        /// </summary>
        private void CreateHeaderPlans()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = true;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.PlanName, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Size, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Shows plans with no folder filtering, unlike the folder-aware overload, which shows only
        /// one folder level.
        /// </summary>
        public void AddItems(PlanClass[] plans)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderPlans();
            }
            for (int i = 0; i < plans.Length; i++)
            {
                string[] arrPlan = new string[5];
                arrPlan[0] = plans[i].Name;
                arrPlan[1] = plans[i].FileExtension;
                // Size is formatted with FloatParams and followed by Chars.SizeInMb, e.g. 2.5 then
                // the megabyte suffix.
                arrPlan[2] = plans[i].SizeMegaBytes.ToString(CommonMethods.FloatParams) + Chars.SizeInMb;
                arrPlan[3] = plans[i].UsernameOfUploader;
                arrPlan[4] = plans[i].TimeUploaded.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(arrPlan);
                Item.Tag = plans[i];
                this.Items.Add(Item);
            }
        }
        #endregion
        #region Users
        /// <summary>
        /// Six columns, five at a sixth of the width and the family name sized by -2.
        /// </summary>
        private void CreateHeaderUsers()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 6, 0);
            this.Columns.Add(WordsDP.User + Chars.Spacing + WordsDP.ID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.FirstName, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.FamilyName, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Builds the header once, then hands each user to AddItem with the checked state off.
        /// </summary>
        public void AddItems(UserClass[] users)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderUsers();
            }
            for (int i = 0; i < users.Length; i++)
            {
                AddItem(users[i], false);
            }
        }
        /// <summary>
        /// Appends one user row without touching the headers, so the six columns have to exist
        /// already, for example from the UserClass overload. The Checked state is stored on the
        /// item but is not drawn while CheckBoxes stays false as the constructor sets it.
        /// </summary>
        public void AddItem(UserClass user, bool itemChecked)
        {
            string[] arrUser = new string[6];
            arrUser[0] = user.ID.ToString();
            arrUser[1] = user.Username;
            arrUser[2] = user.CompanyName;
            arrUser[3] = LanguageMethods.GetString(user.UserType);
            arrUser[4] = user.FirstName;
            arrUser[5] = user.FamilyName;
            ListViewItem Item = new ListViewItem(arrUser);
            Item.Tag = user;
            Item.Checked = itemChecked;
            this.Items.Add(Item);
        }
        /// <summary>
        /// Lays out one coordinate control as a two-column key/value sheet: four fixed rows for
        /// machine name, time, username and user ID, then four rows per benchmark. With two
        /// benchmarks that gives 4 + 2 × 4 = 12 rows. Both columns get half the width and empty
        /// headers and are added on every call.
        /// </summary>
        public void AddItem(CoordinateControlClass coordinateControl)
        {
            #region AddItemInToLists
            ListViewItem item;
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            Columns.Add(String.Empty, columnWidth, HorizontalAlignment.Left);
            Columns.Add(String.Empty, columnWidth, HorizontalAlignment.Left);
            //Add machinename
            string[] strCoordinateControlMachineName = new string[2];
            strCoordinateControlMachineName[0] = WordsDP.MachineName;
            strCoordinateControlMachineName[1] = coordinateControl.MachineName;
            item = new ListViewItem(strCoordinateControlMachineName);
            this.Items.Add(item);
            //Add time finished
            string[] strCoordinateControlTimeUploaded = new string[2];
            strCoordinateControlTimeUploaded[0] = WordsDP.TimeUploaded;
            strCoordinateControlTimeUploaded[1] = coordinateControl.TimeTaken.LocalDateTime.ToString();
            item = new ListViewItem(strCoordinateControlTimeUploaded);
            this.Items.Add(item);
            //Add username
            string[] strCoordinateControlUserName = new string[2];
            strCoordinateControlUserName[0] = WordsDP.Username;
            strCoordinateControlUserName[1] = coordinateControl.User.Username;
            item = new ListViewItem(strCoordinateControlUserName);
            this.Items.Add(item);
            //Add userid
            string[] strMachineCoordinateUserID = new string[2];
            strMachineCoordinateUserID[0] = WordsDP.ID;
            strMachineCoordinateUserID[1] = coordinateControl.User.ID.ToString();
            item = new ListViewItem(strMachineCoordinateUserID);
            this.Items.Add(item);
            #endregion
            //Write result for each benchmark
            for (int i = 0; i < coordinateControl.XDifference.Length; i++)
            {
                //Make row space
                string[] strNewLine = new string[2];
                strNewLine[0] = String.Empty;
                strNewLine[1] = String.Empty;
                item = new ListViewItem(strNewLine);
                this.Items.Add(item);
                string[] strBenchmarkNumber = new string[2];
                // Numbering starts at 1, so index 0 is labelled with the Benchmark word followed
                // by 1.
                strBenchmarkNumber[0] = WordsDP.Benchmark + (i + 1).ToString();
                strBenchmarkNumber[1] = String.Empty;
                item = new ListViewItem(strBenchmarkNumber);
                this.Items.Add(item);
                //Write benchmark XDifference
                string[] strXDifferenceForBenchmark = new string[2];
                strXDifferenceForBenchmark[0] = WordsDP.OffsetHorisontal;
                // The horizontal offset comes from GetHorisontalOffset(i) and is rounded to 3
                // decimals, e.g. 0.01249 becomes 0.012, before the metre suffix is added.
                strXDifferenceForBenchmark[1] = Math.Round(coordinateControl.GetHorisontalOffset(i), 3).ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                item = new ListViewItem(strXDifferenceForBenchmark);
                this.Items.Add(item);
                //Write benchmark ZDifference
                string[] strZDifferenceForBenchmark = new string[2];
                strZDifferenceForBenchmark[0] = WordsDP.OffsetVertical;
                // The vertical offset is read straight from ZDifference and rounded to 3 decimals
                // the same way.
                strZDifferenceForBenchmark[1] = Math.Round(coordinateControl.ZDifference[i], 3).ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                item = new ListViewItem(strZDifferenceForBenchmark);
                this.Items.Add(item);
            }
            // Repaints at once after the whole sheet has been added.
            this.Refresh();
        }
        #endregion

        #region Debug Logs
        /// <summary>
        /// All three columns use a third of the width, e.g. 1000 / 3 rounds to 333, so none is
        /// sized by -2 to fill what remains.
        /// </summary>
        private void CreateHeaderDebugLog()
        {
            _itemsHasBeenAdded = true;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.ID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.File, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.TimeUploaded, columnWidth, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Each row shows the log ID, the MachineID and the local upload time, with the
        /// DebugLogStruct in Tag.
        /// </summary>
        public void AddItems(DebugLogStruct[] debugLogStruct)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderDebugLog();
            }
            for (int i = 0; i < debugLogStruct.Length; i++)
            {
                string[] arrFile = new string[3];
                arrFile[0] = debugLogStruct[i].ID.ToString();
                arrFile[1] = debugLogStruct[i].MachineID.ToString();
                arrFile[2] = debugLogStruct[i].TimeUpLoaded.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(arrFile);
                Item.Tag = debugLogStruct[i];
                this.Items.Add(Item);
            }
        }
        #endregion

        #region Create header accuracy result List
        /// <summary>
        /// Returns the Tag of each selected row as BenchmarkClass, in SelectedIndices order, for
        /// lists filled by the benchmark overload; an empty selection gives an empty array.
        /// </summary>
        public BenchmarkClass[] GetSelectedBenchmarks()
        {
            BenchmarkClass[] arrReturnValue = new BenchmarkClass[this.SelectedIndices.Count];
            for (int i = 0; i < this.SelectedIndices.Count; i++)
            {
                arrReturnValue[i] = (BenchmarkClass)this.Items[this.SelectedIndices[i]].Tag;
            }
            return arrReturnValue;
        }
        /// <summary>
        /// MultiSelect is turned on; the result column takes a third of the width and the other
        /// five size by -2.
        /// </summary>
        private void CreateHeaderAccuracyResult()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = true;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.Result, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.MachineControID, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Benchmark, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.OffsetHorisontal, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.OffsetVertical, -2, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ReportSent, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Each test becomes one row with the result text first. Tests with the UnknownDevices
        /// result leave benchmark and both offsets empty and never read Benchmark; the others show
        /// the benchmark name and offsets formatted with LocationParams plus the metre suffix.
        /// </summary>
        public void AddItems(BenchmarkTestClass[] benchmarkTestClass)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderAccuracyResult();
            }
            for (int i = 0; i < benchmarkTestClass.Length; i++)
            {
                ListViewItem listViewItem = default(ListViewItem);
                BenchmarkTestClass.AccuracyResultEnum benchmarkResult = benchmarkTestClass[i].AccuracyResult;
                if (benchmarkResult == BenchmarkTestClass.AccuracyResultEnum.UnknownDevices)
                {
                    string[] strErrorTestLine = new string[6];
                    strErrorTestLine[0] = LanguageMethods.GetString(benchmarkTestClass[i].AccuracyResult);
                    strErrorTestLine[1] = benchmarkTestClass[i].LastUnitID.ToString();
                    strErrorTestLine[2] = string.Empty;
                    strErrorTestLine[3] = string.Empty;
                    strErrorTestLine[4] = string.Empty;
                    strErrorTestLine[5] = benchmarkTestClass[i].TimeTaken.LocalDateTime.ToString();
                    listViewItem = new ListViewItem(strErrorTestLine);
                    listViewItem.Tag = benchmarkTestClass[i];
                }
                else
                {
                    string[] strTestLine = new string[6];
                    strTestLine[0] = LanguageMethods.GetString(benchmarkTestClass[i].AccuracyResult);
                    strTestLine[1] = benchmarkTestClass[i].LastUnitID.ToString();
                    strTestLine[2] = benchmarkTestClass[i].Benchmark.Name;
                    strTestLine[3] = benchmarkTestClass[i].OffsetHorisontalInMeters.ToString(CommonMethods.LocationParams) + WordsDP.ShortForMeter;
                    strTestLine[4] = benchmarkTestClass[i].OffsetVerticalInMeters.ToString(CommonMethods.LocationParams) + WordsDP.ShortForMeter;
                    strTestLine[5] = benchmarkTestClass[i].TimeTaken.LocalDateTime.ToString();
                    listViewItem = new ListViewItem(strTestLine);
                    listViewItem.Tag = benchmarkTestClass[i];
                }

                // Rows are coloured by result with black text: Questionable on yellow, Failed on
                // red, UnknownDevices on orange; any other result keeps the list's own colours.
                switch (benchmarkTestClass[i].AccuracyResult)
                {
                    case BenchmarkTestClass.AccuracyResultEnum.Questionable:
                        listViewItem.ForeColor = Color.Black;
                        listViewItem.BackColor = Color.Yellow;
                        break;
                    case BenchmarkTestClass.AccuracyResultEnum.Failed:
                        listViewItem.ForeColor = Color.Black;
                        listViewItem.BackColor = Color.Red;
                        break;
                    case BenchmarkTestClass.AccuracyResultEnum.UnknownDevices:
                        listViewItem.ForeColor = Color.Black;
                        listViewItem.BackColor = Color.Orange;
                        break;
                    default:
                        break;
                }
                this.Items.Add(listViewItem);
            }
        }
        #endregion
        #region Project Names
        /// <summary>
        /// Single-column list of accuracy names in the menu font, the column 10 pixels narrower
        /// than the list. It neither checks nor sets _itemsHasBeenAdded and keeps each
        /// BenchmarkAccuracyClass in Tag.
        /// </summary>
        internal void CreateHeaderRandomTextNameList(string headerName, ClassDefinitions.BenchmarkAccuracyClass[] accuracies)
        {
            this.Font = FontsDP.ListViewDPMenuFont;
            this.Columns.Add(headerName, this.Width - 10, HorizontalAlignment.Left);
            for (int i = 0; i < accuracies.Length; i++)
            {
                string[] strLevel = new string[1];
                strLevel[0] = accuracies[i].Name;
                ListViewItem Item = new ListViewItem(strLevel);
                Item.Tag = accuracies[i];
                this.Items.Add(Item);
            }
        }
        #endregion

        #region Single BenchMarktest Result
        /// <summary>
        /// Writes one test as a key/value sheet of ten rows with no Tag: result, machine control
        /// ID, horizontal and vertical offset, report time, result again, user name, accuracy name,
        /// machine name and tool name. userName comes from the caller, not from the test.
        /// </summary>
        public void AddItems(BenchmarkTestClass benchmarkTestClass, string userName)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderSingleAccuracyResult();
            }
            ListViewItem listViewItem;
            string[] strAccuracyResult = new string[2];
            strAccuracyResult[0] = WordsDP.Result;
            strAccuracyResult[1] = LanguageMethods.GetString(benchmarkTestClass.AccuracyResult);
            listViewItem = new ListViewItem(strAccuracyResult);
            Items.Add(listViewItem);
            string[] strLastUnitID = new string[2];
            strLastUnitID[0] = WordsDP.MachineControID;
            strLastUnitID[1] = benchmarkTestClass.LastUnitID.ToString();
            listViewItem = new ListViewItem(strLastUnitID);
            Items.Add(listViewItem);
            // For UnknownDevices the offset rows keep their labels but leave the value empty, so
            // the sheet has the same ten rows for every result.
            if (benchmarkTestClass.AccuracyResult == BenchmarkTestClass.AccuracyResultEnum.UnknownDevices)
            {
                string[] strEmptyOffsetHorisontal = new string[2];
                strEmptyOffsetHorisontal[0] = WordsDP.OffsetHorisontal;
                strEmptyOffsetHorisontal[1] = string.Empty;
                listViewItem = new ListViewItem(strEmptyOffsetHorisontal);
                Items.Add(listViewItem);
            }
            else
            {
                string[] strOffsetHorisontal = new string[2];
                strOffsetHorisontal[0] = WordsDP.OffsetHorisontal;
                strOffsetHorisontal[1] = benchmarkTestClass.OffsetHorisontalInMeters.ToString(CommonMethods.LocationParams) + WordsDP.ShortForMeter;
                listViewItem = new ListViewItem(strOffsetHorisontal);
                Items.Add(listViewItem);
            }
            if (benchmarkTestClass.AccuracyResult == BenchmarkTestClass.AccuracyResultEnum.UnknownDevices)
            {
                string[] strEmptyOffsetVertical = new string[2];
                strEmptyOffsetVertical[0] = WordsDP.OffsetVertical;
                strEmptyOffsetVertical[1] = string.Empty;
                listViewItem = new ListViewItem(strEmptyOffsetVertical);
                Items.Add(listViewItem);
            }
            else
            {
                string[] strOffsetVertical = new string[2];
                strOffsetVertical[0] = WordsDP.OffsetVertical;
                strOffsetVertical[1] = benchmarkTestClass.OffsetVerticalInMeters.ToString(CommonMethods.LocationParams) + WordsDP.ShortForMeter;
                listViewItem = new ListViewItem(strOffsetVertical);
                Items.Add(listViewItem);
            }
            string[] strReportSent = new string[2];
            strReportSent[0] = WordsDP.ReportSent;
            strReportSent[1] = benchmarkTestClass.TimeTaken.LocalDateTime.ToString();
            listViewItem = new ListViewItem(strReportSent);
            Items.Add(listViewItem);
            string[] strAccuracyResult1 = new string[2];
            strAccuracyResult1[0] = WordsDP.Result;
            strAccuracyResult1[1] = LanguageMethods.GetString(benchmarkTestClass.AccuracyResult);
            listViewItem = new ListViewItem(strAccuracyResult1);
            Items.Add(listViewItem);
            string[] strUserName = new string[2];
            strUserName[0] = WordsDP.Username;
            strUserName[1] = userName;
            listViewItem = new ListViewItem(strUserName);
            Items.Add(listViewItem);
            string[] strAccuracyName = new string[2];
            strAccuracyName[0] = WordsDP.Accuracy;
            // BenchMarkAccuracy has to be set, because its Name is read whatever the result is.
            strAccuracyName[1] = benchmarkTestClass.BenchMarkAccuracy.Name;
            listViewItem = new ListViewItem(strAccuracyName);
            Items.Add(listViewItem);
            string[] strMachineName = new string[2];
            strMachineName[0] = WordsDP.MachineName;
            strMachineName[1] = benchmarkTestClass.MachineControlMachineName;
            listViewItem = new ListViewItem(strMachineName);
            Items.Add(listViewItem);
            string[] strBucketName = new string[2];
            strBucketName[0] = WordsDP.ToolName;
            strBucketName[1] = benchmarkTestClass.MachineControlBucketName;
            listViewItem = new ListViewItem(strBucketName);
            Items.Add(listViewItem);
        }
        /// <summary>
        /// Two empty-headed columns, the key at half the width and the value sized by -2;
        /// MultiSelect is turned off.
        /// </summary>
        private void CreateHeaderSingleAccuracyResult()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            this.Columns.Add(String.Empty, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(String.Empty, -2, HorizontalAlignment.Left);
        }
        #endregion

        #region Accuracy Report Rules
        /// <summary>
        /// Each rule becomes five cells: user name, when to send, and three yes/no values rendered
        /// with LanguageMethods.GetString. GetAccuracyReportRules parses cells 1 to 4 back, so
        /// these texts have to stay exactly as GetString produces them.
        /// </summary>
        public void AddItems(AccuracyReportRules[] accuracyReportRules)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderAccuracyReportRules();
            }
            for (int i = 0; i < accuracyReportRules.Length; i++)
            {
                string[] strAccuracyReportRules = new string[5];
                strAccuracyReportRules[0] = accuracyReportRules[i].UserName;
                strAccuracyReportRules[1] = LanguageMethods.GetString(accuracyReportRules[i].WhenToSendReport);
                strAccuracyReportRules[2] = LanguageMethods.GetString(accuracyReportRules[i].SendByDigPilotOffice);
                strAccuracyReportRules[3] = LanguageMethods.GetString(accuracyReportRules[i].SendByEmail);
                strAccuracyReportRules[4] = LanguageMethods.GetString(accuracyReportRules[i].WarnIfFailed);
                ListViewItem Item = new ListViewItem(strAccuracyReportRules);
                Item.Tag = accuracyReportRules[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Five columns, four at a fifth of the width and the warn column sized by -2; MultiSelect
        /// is turned off.
        /// </summary>
        private void CreateHeaderAccuracyReportRules()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.WhenToSend, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(Words.SendByZalriVia, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.EMail, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.WarnIfFailed, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Rebuilds the rules from the rows, starting from each row's Tag and overwriting four
        /// fields from the cell text, so code that has changed a cell's text changes what is
        /// returned. Rows come out in display order, and each row needs an AccuracyReportRules Tag;
        /// the user name cell is not read back.
        /// </summary>
        public AccuracyReportRules[] GetAccuracyReportRules()
        {
            List<AccuracyReportRules> listAccuracyReportRules = new List<AccuracyReportRules>();
            AccuracyReportRules tempReturnValue;
            for (int i = 0; i < this.Items.Count; i++)
            {
                tempReturnValue = (AccuracyReportRules)this.Items[i].Tag;
                // A flag is true only when the cell equals GetString(true) exactly; any other
                // text, including an empty cell, reads as false.
                tempReturnValue.SendByDigPilotOffice = (LanguageMethods.GetString(true) == this.Items[i].SubItems[2].Text);
                tempReturnValue.SendByEmail = (LanguageMethods.GetString(true) == this.Items[i].SubItems[3].Text);
                tempReturnValue.WarnIfFailed = (LanguageMethods.GetString(true) == this.Items[i].SubItems[4].Text);
                // WhenToSendReport is found by rendering each enum value and comparing it with
                // cell 1; with no match the Tag's value stays, and if two values render alike the
                // later one in enum order wins.
                foreach (object whenToSendReport in Enum.GetValues(typeof(AccuracyReportRules.WhenToSendReportEnum)))
                {
                    if (LanguageMethods.GetString((AccuracyReportRules.WhenToSendReportEnum)whenToSendReport) == this.Items[i].SubItems[1].Text)
                    {
                        tempReturnValue.WhenToSendReport = (AccuracyReportRules.WhenToSendReportEnum)whenToSendReport;
                    }
                }
                listAccuracyReportRules.Add(tempReturnValue);
            }
            return listAccuracyReportRules.ToArray();
        }
        #endregion

        #region Position System Single
        /// <summary>
        /// Shows each system's device name, last unit ID, last user, type text and accuracy name;
        /// BenchmarkAccuracy has to be set, since its Name is read for every row.
        /// </summary>
        public void AddItems(PositionSystemClass[] positionSystems)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderPositionSystemLoadSingle();
            }
            for (int i = 0; i < positionSystems.Length; i++)
            {
                string[] strData = new string[5];
                strData[0] = positionSystems[i].CurrentDeviceOnUnitName;
                strData[1] = positionSystems[i].LastUnitID.ToString();
                strData[2] = positionSystems[i].LastUserName;
                strData[3] = LanguageMethods.GetString(positionSystems[i].TypeOfPositionSystem);
                strData[4] = positionSystems[i].BenchmarkAccuracy.Name;
                ListViewItem Item = new ListViewItem(strData);
                Item.Tag = positionSystems[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Five columns, four at a fifth of the width and accuracy sized by -2; MultiSelect is
        /// turned off.
        /// </summary>
        private void CreateHeaderPositionSystemLoadSingle()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Accuracy, -2, HorizontalAlignment.Left);
        }
        #endregion

        #region Accuracy list
        /// <summary>
        /// Five columns for the approved and questionable limits, four at a fifth of the width and
        /// the last sized by -2.
        /// </summary>
        private void CreateHeaderAccuracyList()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ApprovedHorizontal, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.ApprovedVertical, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.QuestionableHorizontal, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.QuestionableVertical, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// The four limits are formatted with FloatParams and followed by the metre suffix, with
        /// the BenchmarkAccuracyClass kept in Tag.
        /// </summary>
        public void AddItems(BenchmarkAccuracyClass[] benchmarkAccuracyClass)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderAccuracyList();
            }
            for (int i = 0; i < benchmarkAccuracyClass.Length; i++)
            {
                string[] strResult = new string[5];
                strResult[0] = benchmarkAccuracyClass[i].Name;
                strResult[1] = benchmarkAccuracyClass[i].ApprovedHorisontal.ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                strResult[2] = benchmarkAccuracyClass[i].ApprovedVertical.ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                strResult[3] = benchmarkAccuracyClass[i].QuestionableHorisontal.ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                strResult[4] = benchmarkAccuracyClass[i].QuestionableVertical.ToString(CommonMethods.FloatParams) + WordsDP.ShortForMeter;
                ListViewItem Item = new ListViewItem(strResult);
                Item.Tag = benchmarkAccuracyClass[i];
                this.Items.Add(Item);
            }
        }
        #endregion

        #region Create header control MachineControl List
        /// <summary>
        /// Three groups separated by blank rows: machines, sensors, then coordinate controls. Names
        /// pair with their type arrays by index, so machineTypes and sensorTypes need at least as
        /// many entries. Tags tell the groups apart: Words.MachineControl text, CommonWords.Sensor
        /// text, the coordinate-control object, and nothing on spacers. Columns are added on every
        /// call.
        /// </summary>
        public void AddItems(
            string[] machineNames,
            string[] machineTypes,
            string[] sensorNames,
            string[] sensorTypes,
            CoordinateControlClass[] coordinateControls)
        {
            this._itemsHasBeenAdded = true;
            this.MultiSelect = false;
            ListViewItem item;
            int i;
            int i1;
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            this.Columns.Add(WordsDP.Name, (columnWidth), HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            for (i = 0; i < (machineNames.Length); i++)
            {
                string[] arrMachines = new string[2];
                arrMachines[0] = machineNames[i];
                arrMachines[1] = machineTypes[i];
                item = new System.Windows.Forms.ListViewItem(arrMachines);
                item.Tag = Words.MachineControl;
                this.Items.Add(item);
            }
            // Spacer row of two empty cells between the machine and sensor groups; it has no Tag.
            string[] arrSplit = new String[2];
            arrSplit[0] = String.Empty;
            arrSplit[1] = String.Empty;
            item = new System.Windows.Forms.ListViewItem(arrSplit);
            this.Items.Add(item);
            for (i = 0; i < sensorNames.Length; i++)
            {
                string[] arrSensors = new string[2];
                arrSensors[0] = sensorNames[i];
                arrSensors[1] = sensorTypes[i];
                item = new System.Windows.Forms.ListViewItem(arrSensors);
                item.Tag = CommonWords.Sensor;
                this.Items.Add(item);
            }
            string[] arrSplit2 = new String[2];
            arrSplit2[0] = String.Empty;
            arrSplit2[1] = String.Empty;
            item = new System.Windows.Forms.ListViewItem(arrSplit2);
            this.Items.Add(item);
            // Coordinate-control rows pair the machine name with the CommonWords.CoordinateControl
            // text and keep the object in Tag for later lookup.
            for (i1 = 0; (i1
                        < coordinateControls.Length); i1++)
            {
                string[] arrCoordinateControls = new string[2];
                arrCoordinateControls[0] = coordinateControls[i1].MachineName;
                arrCoordinateControls[1] = CommonWords.CoordinateControl;
                item = new System.Windows.Forms.ListViewItem(arrCoordinateControls);
                item.Tag = coordinateControls[i1];
                this.Items.Add(item);
            }
        }
        #endregion

        #region Create header measurement MachineControl List
        /// <summary>
        /// Same three-group layout with blank spacers: machine measurements, calibration values,
        /// then bucket measurements. Each name array pairs with its value array by index, and only
        /// bucket rows get a Tag, the Words.MachineControlMeasurements text. Columns are added on
        /// every call.
        /// </summary>
        public void AddItems(
            string[] machineMeasurementNames,
            string[] machineMeasurements,
            string[] nameCalibrationValues,
            string[] calibrationValues,
            string[] bucketNames,
            string[] bucketMeasurements)
        {
            this._itemsHasBeenAdded = true;
            this.MultiSelect = false;
            System.Windows.Forms.ListViewItem item;
            int i;
            int i1;
            int i2;
            int columnWidth = (int)Math.Round((double)this.Width / 2, 0);
            this.Columns.Add(WordsDP.Name, (columnWidth), HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, -2, HorizontalAlignment.Left);
            for (i = 0;
                    (i < machineMeasurementNames.Length);
                    i++)
            {
                string[] arrMachines = new string[2];
                arrMachines[0] = machineMeasurementNames[i];
                arrMachines[1] = machineMeasurements[i];
                item = new System.Windows.Forms.ListViewItem(arrMachines);
                this.Items.Add(item);
            }
            string[] arrSplit = new String[2];
            arrSplit[0] = String.Empty;
            arrSplit[1] = String.Empty;
            item = new System.Windows.Forms.ListViewItem(arrSplit);
            this.Items.Add(item);
            for (i1 = 0; (i1
                        < nameCalibrationValues.Length); i1++)
            {
                string[] arrSensors = new string[2];
                arrSensors[0] = nameCalibrationValues[i1];
                arrSensors[1] = calibrationValues[i1];
                item = new System.Windows.Forms.ListViewItem(arrSensors);
                this.Items.Add(item);
            }
            string[] arrSplit2 = new String[2];
            arrSplit2[0] = String.Empty;
            arrSplit2[1] = String.Empty;
            item = new System.Windows.Forms.ListViewItem(arrSplit2);
            this.Items.Add(item);
            for (i2 = 0; (i2
                        < bucketNames.Length); i2++)
            {
                string[] arrCoordinateControls = new string[2];
                arrCoordinateControls[0] = bucketNames[i2];
                arrCoordinateControls[1] = bucketMeasurements[i2];
                item = new System.Windows.Forms.ListViewItem(arrCoordinateControls);
                item.Tag = Words.MachineControlMeasurements;
                this.Items.Add(item);
            }
        }
        #endregion
        #region Create header database crash test
        /// <summary>
        /// Hands this list to a DocumentClassDP with a black title, drawn lines and heading rows, a
        /// 50 mm top margin and the Words.SitePlan title, then calls CreatePDFDocument. Title fonts
        /// are 34 for the document and 40 for the print method, and the title text is the same
        /// whatever data the list holds.
        /// </summary>
        public void Print()
        {
            DocumentClassDP doc = new DocumentClassDP();
            doc.PrintableListViewDP = this;
            doc.FontTitleColor = Color.Black;
            doc.DrawLines = true;
            doc.DrawAnyHeadingRows = true;
            doc.TitleFont = new Font(FontFamily.GenericSansSerif, 34);
            doc.Title = Words.SitePlan;
            doc.ImageColor = Color.Gray;
            doc.MarginTopInMm = 50;
            PrintMethodDP printMethodDP = new PrintMethodDP();
            printMethodDP.TitleFont = new Font(FontFamily.GenericSansSerif, 40);
            doc.PrintMethodDP = printMethodDP;
            doc.CreatePDFDocument();
        }
        /// <summary>
        /// Three empty-headed columns, two at a third of the width and the last by -2, are added on
        /// every call. GetLength(0) on the jagged array gives the number of rows, and each inner
        /// array needs at least three entries, read as cells 0 to 2.
        /// </summary>
        public void AddItems(String[][] infoDatabaseServer)
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(String.Empty, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(String.Empty, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(String.Empty, -2, HorizontalAlignment.Left);
            for (int i = 0; i < infoDatabaseServer.GetLength(0); i++)
            {
                string[] strDatabaseServerValue = new string[3];
                strDatabaseServerValue[0] = infoDatabaseServer[i][0];
                strDatabaseServerValue[1] = infoDatabaseServer[i][1];
                strDatabaseServerValue[2] = infoDatabaseServer[i][2];
                ListViewItem Item = new ListViewItem(strDatabaseServerValue);
                this.Items.Add(Item);
            }
        }
        #endregion

        #region Broken Device

        /// <summary>
        /// HardwareSetup has to be set, since its display name and type are read; status is
        /// rendered through LanguageMethods.GetString.
        /// </summary>
        public void AddItems(HardwareClass[] hardwareClass)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderBrokenDevice();
            }
            for (int i = 0; i < hardwareClass.Length; i++)
            {
                string[] strData = new string[5];
                strData[0] = hardwareClass[i].HardwareSetup.DisplayName;
                strData[1] = hardwareClass[i].SerialNumber;
                strData[2] = hardwareClass[i].UniqueID;
                strData[3] = LanguageMethods.GetString(hardwareClass[i].HardwareSetup.HardwareSetupType);
                strData[4] = LanguageMethods.GetString(hardwareClass[i].Status);
                ListViewItem Item = new ListViewItem(strData);
                Item.Tag = hardwareClass[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Five columns, four at a fifth of the width and status sized by -2; MultiSelect is turned
        /// off.
        /// </summary>
        private void CreateHeaderBrokenDevice()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 5, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.SerialNumber, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.UniqeID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Status, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// CompanyOwner has to be set, as its Name fills the company column; the creation time is
        /// shown in local time.
        /// </summary>
        public void AddItems(HardwareSetupClass[] hardwareClass)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderHardwareSetup();
            }
            for (int i = 0; i < hardwareClass.Length; i++)
            {
                string[] strData = new string[4];
                strData[0] = hardwareClass[i].DisplayName;
                strData[1] = LanguageMethods.GetString(hardwareClass[i].HardwareSetupType);
                strData[2] = hardwareClass[i].CompanyOwner.Name;
                strData[3] = hardwareClass[i].TimeCreated.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strData);
                Item.Tag = hardwareClass[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Four columns, three at a quarter of the width and the time sized by -2; MultiSelect is
        /// turned off.
        /// </summary>
        private void CreateHeaderHardwareSetup()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 4, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, -2, HorizontalAlignment.Left);
        }

        #endregion
        #region Correction logs
        /// <summary>
        /// Each row shows the coordinator serial, the local time taken and the company name, with
        /// the CorrectionLogClass in Tag.
        /// </summary>
        public void AddItems(CorrectionLogClass[] correctionLogClass)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderCorrectionLog();
            }
            for (int i = 0; i < correctionLogClass.Length; i++)
            {
                string[] strCorrectionLog = new string[3];
                strCorrectionLog[0] = correctionLogClass[i].CoordinatorSerial.ToString();
                strCorrectionLog[1] = correctionLogClass[i].TimeTaken.LocalDateTime.ToString();
                strCorrectionLog[2] = correctionLogClass[i].CompanyName;
                ListViewItem Item = new ListViewItem(strCorrectionLog);
                Item.Tag = correctionLogClass[i];
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Three columns, ID and time each a third of the width and the company sized by -2.
        /// </summary>
        private void CreateHeaderCorrectionLog()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.ID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, -2, HorizontalAlignment.Left);
        }

        #endregion
        #region News
        /// <summary>
        /// Unread news rows get the same grey styling as unread messages on sub-item 0, which
        /// colours the whole row; Attachments is shown through its ToString.
        /// </summary>
        public void AddItems(NewsClass[] news)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderNews();
            }
            for (int i = 0; i < news.Length; i++)
            {
                string[] strData = new string[4];
                strData[0] = news[i].Subject;
                strData[1] = news[i].Attachments.ToString();
                strData[2] = news[i].UsernameOfUploader;
                strData[3] = news[i].TimeMade.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strData);
                Item.Tag = news[i];
                if (news[i].Read == false)
                {
                    Item.SubItems[0].ForeColor = ColorDP.TextBoxDPForeColor;
                    Item.SubItems[0].BackColor = ColorDP.ZalriViaGrey;
                }
                this.Items.Add(Item);
            }
        }
        /// <summary>
        /// Four columns, three at a quarter of the width and the time sized by -2; MultiSelect is
        /// turned off.
        /// </summary>
        private void CreateHeaderNews()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 4, 0);
            this.Columns.Add(WordsDP.Subject, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Attachments, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, -2, HorizontalAlignment.Left);
        }
        #endregion
        #region Features
        /// <summary>
        /// Same four cells as news, without the unread styling, with each FeaturesClass kept in
        /// Tag.
        /// </summary>
        public void AddItems(FeaturesClass[] features)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderFeatures();
            }
            for (int i = 0; i < features.Length; i++)
            {
                string[] strData = new string[4];
                strData[0] = features[i].Subject;
                strData[1] = features[i].Attachments.ToString();
                strData[2] = features[i].UsernameOfUploader;
                strData[3] = features[i].TimeMade.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strData);
                Item.Tag = features[i];
                this.Items.Add(Item);
            }
        }
        private void CreateHeaderFeatures()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 4, 0);
            this.Columns.Add(WordsDP.Subject, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Attachments, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, -2, HorizontalAlignment.Left);
        }
        #endregion

        #region Create header code lists
        /// <summary>
        /// Lists folder structures themselves by name, last changer and local change time, each
        /// object kept in Tag.
        /// </summary>
        public void AddItems(FolderStructureClass[] folderStructures)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderFolderStructureList();
            }
            for (int i = 0; i < folderStructures.Length; i++)
            {
                string[] strListName = new string[3];
                strListName[0] = folderStructures[i].Name;
                strListName[1] = folderStructures[i].UserNameChanged;
                strListName[2] = folderStructures[i].LastChanged.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strListName);
                Item.Tag = folderStructures[i];
                this.Items.Add(Item);
            }

        }
        private void CreateHeaderFolderStructureList()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Username, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, -2, HorizontalAlignment.Left);
        }
        /// <summary>
        /// Two cells per row, name and local change time; the name column takes a third of the
        /// width and the time column sizes by -2.
        /// </summary>
        public void AddItems(CodeListClass[] codeLists)
        {
            if (_itemsHasBeenAdded == false)
            {
                CreateHeaderCodeList();
            }
            for (int i = 0; i < codeLists.Length; i++)
            {
                string[] strListName = new string[2];
                strListName[0] = codeLists[i].Name;
                strListName[1] = codeLists[i].LastChanged.LocalDateTime.ToString();
                ListViewItem Item = new ListViewItem(strListName);
                Item.Tag = codeLists[i];
                this.Items.Add(Item);
            }
        }
        private void CreateHeaderCodeList()
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round((double)this.Width / 3, 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Time, -2, HorizontalAlignment.Left);
        }
        #endregion

        #region computer license
        /// <summary>
        /// Sets the flag and adds six columns on every call, five at a fifth of the width, e.g.
        /// 1000 / 5 = 200, and the sixth by -2. The first cell is the unique identifier passed
        /// through LicensingMethods.GetMacAddressDisplayed, and RentalKit goes through
        /// LanguageMethods.GetString.
        /// </summary>
        public void AddItems(PositionSystemComputerLicenseClass[] positionSystemComputerLicenseClass)
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round(((double)this.Width / 5), 0);
            this.Columns.Add(WordsDP.Name, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.MachineControID, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Company, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Licenses, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.Dealer, columnWidth, HorizontalAlignment.Left);
            this.Columns.Add(WordsDP.RentalKit, -2, HorizontalAlignment.Left);

            for (int i = 0; i < positionSystemComputerLicenseClass.Length; i++)
            {
                string[] stringLicense = new string[6];
                stringLicense[0] = LicensingMethods.GetMacAddressDisplayed(positionSystemComputerLicenseClass[i].Uniqueidentifier);
                stringLicense[1] = positionSystemComputerLicenseClass[i].LastCoordinator.ToString();
                stringLicense[2] = positionSystemComputerLicenseClass[i].CompanyOwnerName;
                stringLicense[3] = positionSystemComputerLicenseClass[i].CurrentLicense.ToString();
                stringLicense[4] = positionSystemComputerLicenseClass[i].DealerCompany;
                stringLicense[5] = LanguageMethods.GetString(positionSystemComputerLicenseClass[i].RentalKit);

                ListViewItem Item = new ListViewItem(stringLicense);
                Item.Tag = positionSystemComputerLicenseClass[i];
                this.Items.Add(Item);
            }
        }
        #endregion

        /// <summary>
        /// Seven columns, six at a seventh of the width (1000 / 7 = 142.86 rounds to 143) and the
        /// last by -2, added on every call. Serial number and sensor type use ToString, both times
        /// are shown in local time, and the fifth and sixth cells hold FinalControlID and
        /// CaseNumber.
        /// </summary>
        public void AddItems(List<SensorClass> sensors)
        {
            _itemsHasBeenAdded = true;
            this.MultiSelect = false;
            int columnWidth = (int)Math.Round(((double)this.Width / 7), 0);
            Columns.Add(WordsDP.SerialNumber, columnWidth, HorizontalAlignment.Left);
            Columns.Add(WordsDP.Type, columnWidth, HorizontalAlignment.Left);
            Columns.Add(WordsDP.Firmware, columnWidth, HorizontalAlignment.Left);
            Columns.Add(WordsDP.TimeUploaded, columnWidth, HorizontalAlignment.Left);
            Columns.Add(Words.insurance, columnWidth, HorizontalAlignment.Left);
            Columns.Add(WordsDP.SerialNumber + Words.InsuranceSystemNumber, columnWidth, HorizontalAlignment.Left);
            Columns.Add(WordsDP.TimeUploaded, -2, HorizontalAlignment.Left);

            for (int i = 0; i < sensors.Count; i++)
            {
                string[] strings = new string[7];
                strings[0] = sensors[i].SerialNumber.ToString();
                strings[1] = sensors[i].SensorType.ToString();
                strings[2] = sensors[i].Firmware;
                strings[3] = sensors[i].FirstRegistered.LocalDateTime.ToString();
                strings[4] = sensors[i].FinalControlID.ToString(); ;
                strings[5] = sensors[i].CaseNumber.ToString();
                strings[6] = sensors[i].FinalControlDone.LocalDateTime.ToString();

                ListViewItem Item = new ListViewItem(strings);
                Item.Tag = sensors[i];
                this.Items.Add(Item);
            }
        }
    }
}
