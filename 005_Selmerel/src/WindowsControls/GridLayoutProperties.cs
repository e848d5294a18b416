/*
 * Serializable holder for a grid's layout: column widths, the index of the sorted column and the
 * sort direction. A new instance has an empty width list and SortedByColumnIndex of -1, an index
 * that names no column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Selmerel.WindowsControls
{
    [Serializable]
    public class GridLayoutProperties
    {
        private List<int> _ColumnWidths = new List<int>();
        private int _SortedByColumnIndex = -1;
        private ListSortDirection _SortOrder;

        public List<int> ColumnWidths
        {
            get
            {
                return _ColumnWidths;
            }
            set
            {
                // The list is stored as given, not copied, so later changes by the caller show
                // here, and null is accepted.
                _ColumnWidths = value;
            }
        }

        public int SortedByColumnIndex
        {
            get
            {
                return _SortedByColumnIndex;
            }
            set
            {
                _SortedByColumnIndex = value;
            }
        }

        public ListSortDirection SortOrder
        {
            get
            {
                return _SortOrder;
            }
            set
            {
                _SortOrder = value;
            }
        }
    }
}
