/*
 * Decides whether a grid's delete command should be offered and, while deciding, changes the
 * grid's selection so the affected rows are selected. When selected cells span more than one row,
 * each of those rows is selected and the answer is just the grid's DisplayDeleteCommand setting.
 * Otherwise the row holding keyboard focus is found, any pending row edit is committed when rows
 * can be added, and that single row becomes the selection and the current item. The helpers pick
 * between selecting whole rows and selecting every cell of a row, depending on the grid's
 * SelectionUnit.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.DataGrid;

namespace Selmerel.WindowsControls
{
    public class DeleteCommandDisplayHandler
    {
        /// <summary>
        /// Besides returning the answer, this changes the grid's selection, so it should only be
        /// called where that side effect is wanted.
        /// </summary>
        public static bool CanDisplayDeleteCommand(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            // Get DataGrid's settings
            var settingDisplayDeleteCommand = selmerelDataGridWpf.DisplayDeleteCommand;

            // Check if cells are selected
            var cellsAreSelected = selmerelDataGridWpf.SelectedCells.Count > 0;

            // Handle cases wherein users have selected cells
            if (cellsAreSelected)
            {
                // The set holds distinct rows, so three selected cells in one row count as one
                // row; collecting them also selects each of those rows.
                var rows = SelectAllRowsFromSelectedCells(selmerelDataGridWpf);

                // Only delete command is enabled in case of multiple rows selected
                if (rows.Count > 1)
                {
                    // With two or more rows the row-level checks in IsAllowed (placeholder row,
                    // editing state) are not applied; only the grid setting decides.
                    return settingDisplayDeleteCommand;
                }
            }

            // Reached when no cells are selected or the selected cells resolve to at most one row,
            // e.g. cells only in the new-item placeholder row.
            return HandleSingleRowClick(selmerelDataGridWpf);
        }

        private static bool HandleSingleRowClick(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            // Without a focused row there is nothing to act on, so the command is not offered.
            var currentRow = GetRowFromMousePosition(selmerelDataGridWpf);
            if (currentRow == null)
            {
                return false;
            }

            // Attempts to commit a pending row edit first, so a row that commits is no longer
            // reported as editing when IsAllowed checks IsEditing.
            if (selmerelDataGridWpf.CanUserAddRows)
            {
                selmerelDataGridWpf.CommitEdit(DataGridEditingUnit.Row, true);
            }

            SelectCurrentSingleRow(selmerelDataGridWpf, currentRow);
            return IsAllowed(selmerelDataGridWpf, currentRow);
        }

        private static void SelectCurrentSingleRow(SelmerelDataGridWpf selmerelDataGridWpf, DataGridRow currentRow)
        {
            // Row-capable selection units select the row object itself; the Cell unit falls back
            // to selecting every cell in the row and clears earlier cell selection.
            if (CanSelectRow(selmerelDataGridWpf))
            {
                currentRow.IsSelected = true;
                selmerelDataGridWpf.SelectedItem = currentRow.DataContext;
            }
            else
            {
                SelectedAllCellsOfCurrentRow(selmerelDataGridWpf, currentRow);
            }

            // to update the editing state, the current item must be set
            selmerelDataGridWpf.CurrentItem = currentRow.DataContext;
        }

        /// <summary>
        /// Unlike the single-row variant this keeps the existing selection, so rows gathered one by
        /// one in a loop stay selected together.
        /// </summary>
        private static void SelectCurrentMultiRows(SelmerelDataGridWpf selmerelDataGridWpf, DataGridRow currentRow)
        {
            if (CanSelectRow(selmerelDataGridWpf))
            {
                currentRow.IsSelected = true;
            }
            else
            {
                SelectedAllCellsOfCurrentRow(selmerelDataGridWpf, currentRow, false);
            }
        }

        /// <summary>
        /// True for FullRow and CellOrRowHeader, the units where setting IsSelected on a row is
        /// used here; Cell mode returns false.
        /// </summary>
        private static bool CanSelectRow(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            return selmerelDataGridWpf.SelectionUnit == DataGridSelectionUnit.FullRow ||
                selmerelDataGridWpf.SelectionUnit == DataGridSelectionUnit.CellOrRowHeader;
        }

        /// <summary>
        /// When clearExisting is true the previous cell selection is dropped first, so only this
        /// row's cells remain selected.
        /// </summary>
        private static void SelectedAllCellsOfCurrentRow(SelmerelDataGridWpf selmerelDataGridWpf, DataGridRow currentRow,
            bool clearExisting = true)
        {
            // The new-item placeholder row is left unselected.
            if (currentRow.Item != CollectionView.NewItemPlaceholder)
            {
                if (clearExisting)
                {
                    selmerelDataGridWpf.SelectedCells.Clear();
                }

                foreach (DataGridColumn column in selmerelDataGridWpf.Columns)
                {
                    var cell = new DataGridCellInfo(currentRow.Item, column);
                    // The Contains check keeps a cell from being added twice when part of the row
                    // was already selected.
                    if (!selmerelDataGridWpf.SelectedCells.Contains(cell))
                    {
                        selmerelDataGridWpf.SelectedCells.Add(cell);
                    }
                }
            }
        }

        /// <summary>
        /// Rows for which GetRow yields nothing are skipped, as are placeholder items, so the count
        /// may be smaller than the number of distinct items in SelectedCells.
        /// </summary>
        private static HashSet<DataGridRow> SelectAllRowsFromSelectedCells(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            var rows = new HashSet<DataGridRow>();
            foreach (var cellInfo in selmerelDataGridWpf.SelectedCells)
            {
                if (cellInfo.Item != CollectionView.NewItemPlaceholder
                    && selmerelDataGridWpf.GetRow(cellInfo.Item) is { } row && !rows.Contains(row))
                {
                    SelectCurrentMultiRows(selmerelDataGridWpf, row);
                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// The row comes from keyboard focus, not the mouse: the walk starts at the focused element
        /// and climbs visual parents until a DataGridRow is found or the tree ends.
        /// </summary>
        public static DataGridRow GetRowFromMousePosition(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            for (var dependencyObject = Keyboard.FocusedElement as DependencyObject; dependencyObject != null; dependencyObject = VisualTreeHelper.GetParent(dependencyObject))
            {
                // VisualTreeHelper.GetParent accepts only visual objects, so the walk stops at the
                // first non-Visual element, such as a text content element, and returns null.
                if (!(dependencyObject is Visual) && !(dependencyObject is FrameworkElement))
                {
                    break;
                }

                if (dependencyObject is DataGridRow row)
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// All four conditions must hold: the grid setting is on, a row exists, it is not the
        /// new-item placeholder, and it is not being edited.
        /// </summary>
        private static bool IsAllowed(SelmerelDataGridWpf selmerelDataGridWpf, DataGridRow currentRow)
        {
            return selmerelDataGridWpf.DisplayDeleteCommand
                   && currentRow is not null
                   && currentRow.Item != CollectionView.NewItemPlaceholder
                   && !currentRow.IsEditing;
        }
    }
}
