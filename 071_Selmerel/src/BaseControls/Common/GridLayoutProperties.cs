/*
 * Serializable snapshot of a grid's layout: column widths, sorted column and direction, and scroll
 * offsets.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Selmerel.BaseControls.Common
{
    [Serializable]
    public class GridLayoutProperties
    {
        private List<double> _ColumnWidths = new List<double>();
        /// <summary>
        /// -1 marks that no column is sorted.
        /// </summary>
        private int _SortedByColumnIndex = -1;
        private ListSortDirection _SortOrder;
        public List<double> ColumnWidths { get => _ColumnWidths; set => _ColumnWidths = value; }
        public int SortedByColumnIndex { get => _SortedByColumnIndex; set => _SortedByColumnIndex = value; }
        public ListSortDirection SortOrder { get => _SortOrder; set => _SortOrder = value; }
        public int VScroll { get; set; }
        public int HScroll { get; set; }
    }
}
