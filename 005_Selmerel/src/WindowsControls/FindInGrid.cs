/*
 * Provides grid-specific search steps to the base FindInControl. GetSearchPosition works out a
 * start cell from the current cell and the search direction. GetObjectsDown or GetObjectsUp then
 * yields cells lazily, row by row, from that position, and GetObjectValue turns each cell into the
 * text that is searched. Neither direction wraps past the first or last row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Search over a SelmerelDataGridView that walks cells row by row, starting just after the
    /// current cell.
    /// </summary>
    public class FindInGrid : FindInControl
    {
        public FindInGrid(SelmerelDataGridView grid, FindOptions options)
            : base(options)
        {
            Grid = grid;
        }

        public SelmerelDataGridView Grid { get; private set; }

        protected override string GetObjectValue(object childObject)
        {
            // childObject must be a DataGridViewCell, as yielded by GetObjectsDown and
            // GetObjectsUp; any other type throws InvalidCastException here.
            var cell = (DataGridViewCell)childObject;
            var value = cell.Value;

            // A null Value gives empty text before FormattedValue is consulted, so a placeholder
            // the grid might display for null is never matched.
            if (value == null)
            {
                return string.Empty;
            }

            // The formatted text, which is what the user sees, is preferred; the raw value's
            // ToString is only a fallback.
            return cell.FormattedValue == null ? value.ToString() : cell.FormattedValue.ToString();
        }

        protected override SearchPosition GetSearchPosition()
        {
            // With no current cell, a downward search starts at row 0, column 0.
            int rowIndex = 0;
            int startColumn = 0;

            if (Grid.CurrentCell != null)
            {
                rowIndex = Grid.CurrentCell.RowIndex;

                // Searching up, the position is one row below the current cell because upward
                // search starts one row above the position. Searching down from the last column
                // wraps to column 0 of the next row.
                if (Options.SearchUp)
                {
                    rowIndex++;
                    // Example: the current cell is at row 3, column 2, so the position is row 4,
                    // column 1, and GetObjectsUp starts at row 3, column 1. At column 0 the column
                    // becomes -1, so row 3 yields nothing and the search moves on to the end of
                    // row 2.
                    startColumn = Grid.CurrentCell.ColumnIndex - 1;
                }
                else if (Grid.CurrentCell.ColumnIndex == Grid.Columns.Count - 1)
                {
                    startColumn = 0;
                    rowIndex++;
                }
                else
                {
                    // Example: the current cell is at row 2, column 1 in a 4-column grid, so the
                    // search starts at row 2, column 2.
                    startColumn = Grid.CurrentCell.ColumnIndex + 1;
                }
            }
            else if (Options.SearchUp)
            {
                // Math.Max keeps both indices at 0 for an empty grid instead of -1.
                rowIndex = Math.Max(0, Grid.Rows.Count - 1);
                startColumn = Math.Max(0, Grid.Columns.Count - 1);
            }

            return new GridSearchPosition(rowIndex, startColumn);
        }

        protected override IEnumerable<object> GetObjectsDown(SearchPosition position)
        {
            // Only the first row visited starts part-way through; every later row starts at its
            // first column.
            bool isStartingRow = true;

            int startRow = position.Index;

            int startColumn = ((GridSearchPosition)position).ColumnIndex;

            // Cells are produced only as the caller asks for them, so a caller that stops at a
            // match never touches later cells.
            for (int rowIndex = startRow; rowIndex < Grid.RowCount; rowIndex ++) 
            {
                var initialColumn = isStartingRow ? startColumn : 0;
                for (int cellIndex = initialColumn; cellIndex < Grid.Columns.Count; cellIndex++)
                {
                    // The DataGridView indexer takes the column index first and the row index
                    // second.
                    yield return Grid[cellIndex, rowIndex];
                }

                isStartingRow = false;
            }
        }

        protected override IEnumerable<object> GetObjectsUp(SearchPosition position)
        {
            bool isStartingRow = true;

            int startRow = position.Index;

            int startColumn = ((GridSearchPosition)position).ColumnIndex;

            // Starts one row above position.Index, which is why GetSearchPosition adds one for
            // upward searches; the loop ends after row 0 and never wraps to the bottom.
            for (int rowIndex = startRow - 1; rowIndex >= 0; rowIndex--)
            {
                int initialColumn = isStartingRow ? startColumn : Grid.Columns.Count - 1;
                for (int cellIndex = initialColumn; cellIndex >= 0; cellIndex--)
                {
                    yield return Grid[cellIndex, rowIndex];
                }

                isStartingRow = false;
            }
        }

    }
}
