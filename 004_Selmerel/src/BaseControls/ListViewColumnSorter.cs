using System.Collections;
using System.Windows.Forms;

namespace Selmerel.BaseControls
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
		/// Comparison follows the current culture's casing rules, so "a" and "A" sort as equal.
		/// </summary>
		private readonly CaseInsensitiveComparer ObjectCompare = new CaseInsensitiveComparer();
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder OrderOfSort;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter() {
			// Initialize the column to '0'
			ColumnToSort = 0;

			// Initialize the sort order to 'none'
			OrderOfSort = SortOrder.None;
		}

		/// <summary>
		/// Gets or sets the number of the column to which to
		/// apply the sorting operation (Defaults to '0').
		/// </summary>
		public int SortColumn {
			// No range check: a column beyond an item's subitems makes Compare throw.
			set {
				ColumnToSort = value;
			}
			get {
				return ColumnToSort;
			}
		}

		/// <summary>
		/// Gets or sets the order of sorting to apply (for example,
		/// 'Ascending' or 'Descending').
		/// </summary>
		public SortOrder Order {
			set {
				OrderOfSort = value;
			}
			get {
				return OrderOfSort;
			}
		}

		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects passed using a case insensitive comparison.
		/// </summary>
		/// <param name="x">First object to be compared</param>
		/// <param name="y">Second object to be compared</param>
		/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
		public int Compare(object x, object y) {
			// Both arguments must be ListViewItem; any other type throws InvalidCastException.
			int compareResult;
			var listviewX = (ListViewItem)x;
			var listviewY = (ListViewItem)y;
			// Compare the two items
			compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

			// Calculate correct return value based on object comparison
			if (OrderOfSort == SortOrder.Ascending) {
				// Ascending sort is selected, return normal result of compare operation
				return compareResult;
			} else if (OrderOfSort == SortOrder.Descending) {
				// Descending sort is selected, return negative result of compare operation
				return (-compareResult);
			} else {
				// Return '0' to indicate they are equal
				return 0;
			}
		}
	}
}
