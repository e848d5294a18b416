/*
 * Overlays a view on a page by adding it to the page's content grid, putting it above all existing
 * children and making it span every row and column.
 */
namespace JaldaLin;

public static class ContentPageExtensions
{
    public static void AddView(this SelmerelBasePage page, View view)
    {
        var grid = page.PageContent;
        grid.Children.Add(view);
        grid.RaiseChild(view);
        // Spans are set only when there is more than one definition, since a single row or column
        // already covers the grid.
        if (grid.RowDefinitions is not null && grid.RowDefinitions.Count > 1)
        {
            Grid.SetRowSpan(view, grid.RowDefinitions.Count);
        }
        if (grid.ColumnDefinitions is not null && grid.ColumnDefinitions.Count > 1)
        {
            Grid.SetColumnSpan(view, grid.ColumnDefinitions.Count);
        }
    }
}
