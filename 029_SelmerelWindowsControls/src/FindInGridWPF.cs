using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Find in Control assists the searching of text in a 
    /// Selmerel WPF grid
    /// </summary>
    public class FindInGridWPF : FindInControlWPF
    {
        /// <summary>
        /// whether the search feature has unselected its default selected item
        /// </summary>
        private bool unselectedDefaultSelectedItem = false;

        // list of ordered items by which selection is guaranteed
        private readonly List<DataGridCellInfo> OrderedSelectedCells = new List<DataGridCellInfo>();

        /// <summary>
        /// Initialize FindInGridWPF with a grid control
        /// </summary>
        /// <param name="grid"></param>
        public FindInGridWPF(SelmerelDataGridWpf grid, FindOptionsWPF options) : base(options)
        {
            Grid = grid;
        }

        /// <summary>
        /// Returns the grid that is used to carry out search with
        /// SearchInGrid
        /// </summary>
        private SelmerelDataGridWpf Grid { get; }

        protected override string GetPropValue(PropertyInfo prop ,object item)
        {
            // A null property or value becomes empty text, so IsMatch never gets null.
            return prop?.GetValue(item)?.ToString() ?? string.Empty;
        }

        private int ResetStartRow()
        {
            int rowIndex = 0;
            if (Options.SearchUp)
            {
                // With an empty grid this gives -1, which GetItemsUp treats as out of range and
                // returns no items.
                rowIndex = Grid.Items.Count - 1;
                return rowIndex;
            }

            return rowIndex;
        }

        /// <summary>
        /// Moves one row past the selection in the search direction so repeated finds advance. At
        /// the last row (going down) or row 0 (going up) it stays put, so that row is searched
        /// again. Example: 10 rows, row 9 selected, searching down gives 9.
        /// </summary>
        private int UpdateStartRow(int startRow)
        {
            if (!Options.SearchUp)
            {
                if (startRow < Grid.Items.Count - 1)
                {
                    startRow++;
                }
            }

            else
            {
                if (startRow > 0)
                {
                    startRow--;
                }
            }

            return startRow;
        }

        /// <summary>
        /// Precondition: Grid.SelectedCells is not empty; otherwise Last() throws.
        /// GetSearchPosition checks this before calling.
        /// </summary>
        private DataGridCellInfo GetOrderedLastSelectedCell()
        {

            // if there are more ordered selected cells than actually selected
            // it means that user has either selected all items from previous search results using CTRL+A
            // or a different list of cells. in either case, discard the list and create a fresh one.
            if (OrderedSelectedCells.Count>Grid.SelectedCells.Count)
            {
                OrderedSelectedCells.Clear();
            }

            foreach (var cell in Grid.SelectedCells)
            {
                if (!OrderedSelectedCells.Contains(cell))
                {
                    OrderedSelectedCells.Add(cell);
                }
            }

            return OrderedSelectedCells.Last();
        }

        protected override SearchPosition GetSearchPosition()
        {
            int startRow = 0;
            if (Grid.SelectedCells.Count > 0)
            {
                if (Grid.SelectionUnit == DataGridSelectionUnit.FullRow)
                {
                    var row = Grid.SelectedRows.Cast<DataGridRow>().Last();
                    // IndexOf returns -1 for an item not found. UpdateStartRow turns that into 0
                    // when searching down; when searching up it stays -1 and no items are
                    // searched.
                    startRow = Grid.Items.IndexOf(row.Item);
                }
                else if(Grid.SelectionUnit == DataGridSelectionUnit.Cell || Grid.SelectionUnit == DataGridSelectionUnit.CellOrRowHeader)
                {
                    // selecting the last cell by default gives an unordered selection
                    // as in random. this leads to FindInControl selecting random items
                    // instead of going from 0th row to nth row.
                    // to remedy this, we will create ourselves the ordered list of selected cells.
                    var cell = GetOrderedLastSelectedCell();

                    startRow = Grid.Items.IndexOf(cell.Item);
                }

                startRow = UpdateStartRow(startRow);
            }
            else
            {
                startRow = ResetStartRow();
            }

            // Runs after the start row has been read, so the first search still starts from the
            // initial selection. The selection is cleared only once per instance.
            UnselectDefaultSelectedItem();

            // The column is always 0, so each row is searched from its first value.
            return new GridSearchPosition(startRow, 0);
        }

        /// <summary>
        /// Unselects selected default item when Find features calls first time to 
        /// search the results. This prevents the very first selected item from 
        /// being searched for a match
        /// </summary>
        private void UnselectDefaultSelectedItem()
        {
            if (unselectedDefaultSelectedItem)
            {
                return;
            }

            unselectedDefaultSelectedItem = true;
            Grid.SelectedItems.Clear();
        }

        /// <summary>
        /// Gets the properties of an item that needs to be scanned
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override IEnumerable<PropertyInfo> GetProps(object item)
        {
            var list = new List<PropertyInfo>();
            var properties = item.GetType().GetProperties();
            foreach (var matchProp in properties)
            {
                list.Add(matchProp);
            }
            return list;
        }

        protected override IEnumerable<object> GetItemsDown(SearchPosition position)
        {
            var result = new List<object>();

            var startIndex = position.Index;
            // An out-of-range start returns an empty list instead of throwing.
            if (startIndex >= Grid.Items.Count || startIndex < 0)
            {
                return result;
            }

            // Copies the items at call time, so later changes to the grid do not affect this pass.
            for (int iterator = startIndex; iterator < Grid.Items.Count; iterator++)
            {
                result.Add(Grid.Items[iterator]);
            }

            return result;
        }

        protected override IEnumerable<object> GetItemsUp(SearchPosition position)
        {
            var result = new List<object>();

            var startIndex = position.Index;
            if (startIndex >= Grid.Items.Count || startIndex < 0)
            {
                return result;
            }

            for (int iterator = startIndex; iterator >= 0; iterator--)
            {
                result.Add(Grid.Items[iterator]);
            }

            return result;
        }
    }
}
