using System;
using System.Collections;
using System.Windows.Forms;

namespace ObsaLin.Controls.ListViews
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// Specifies the column to be sorted
        /// </summary>
        private int ColumnToSort;
        /// <summary>
        /// Specifies the order in which to sort (i.e. 'Ascending').
        /// </summary>
        private SortOrder OrderOfSort;
        /// <summary>
        /// Case insensitive comparer object
        /// </summary>
        private CaseInsensitiveComparer ObjectCompare;

        /// <summary>
        /// Constructor.  Initializes various elements
        /// </summary>
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'none'
            OrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            ObjectCompare = new CaseInsensitiveComparer();

            
        }

        /// <summary>
        /// Fields reused as out targets for each comparison; they hold no state between calls.
        /// </summary>
        private DateTime x_Date, y_Date;
        private int x_int32, y_int32;
        private double x_dbl, y_dbl;

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            int compareResult;
            ListViewItem listviewX, listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;
            // Order of attempts: date, then int, then double, then case-insensitive text; a type
            // is used only when both cells parse as it. Two numbers such as 1.5 are never taken
            // as dates.
            if (!(double.TryParse(listviewX.SubItems[ColumnToSort].Text, out x_dbl) && double.TryParse(listviewY.SubItems[ColumnToSort].Text, out y_dbl)) && DateTime.TryParse(listviewX.SubItems[ColumnToSort].Text, out x_Date) && DateTime.TryParse(listviewY.SubItems[ColumnToSort].Text, out y_Date) )
            {
                compareResult = DateTime.Compare(x_Date, y_Date);
            }
            else if (int.TryParse(listviewX.SubItems[ColumnToSort].Text, out x_int32) && int.TryParse(listviewY.SubItems[ColumnToSort].Text, out y_int32))
            {
                compareResult = x_int32.CompareTo(y_int32);
            }
            else if (double.TryParse(listviewX.SubItems[ColumnToSort].Text, out x_dbl) && double.TryParse(listviewY.SubItems[ColumnToSort].Text, out y_dbl))
            {
                // Mixed columns can order inconsistently, since one pair may compare as numbers
                // and another as text.
                compareResult = x_dbl.CompareTo(y_dbl);
            }
            else 
            {
                // Compare the two items
                compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);
            }
            
            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return(-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0; 
            }
        }

        /// <summary>
        /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
        /// </summary>
        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        /// <summary>
        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    
    }
}
