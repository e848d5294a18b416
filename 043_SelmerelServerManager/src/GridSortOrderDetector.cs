/*
 * Reports the grid's sort order from the first column that has a sort direction set.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Windows.Controls;

namespace Selmerel.ServerManager;

/// <summary>
/// Gets current sort order from grid
/// </summary>
public class GridSortOrderDetector
{
    public static SortOrder GetGridSortOrder(SelmerelDataGridWpf selmerelDatagridView)
    {
        DataGridColumn sortedColumn = selmerelDatagridView.Columns.FirstOrDefault(column => column.SortDirection != null);
        // With no sorted column the result defaults to Ascending; only a Descending column gives
        // Descending.
        return (sortedColumn is null or { SortDirection: ListSortDirection.Ascending }) ? SortOrder.Ascending : SortOrder.Descending;
    }
}
