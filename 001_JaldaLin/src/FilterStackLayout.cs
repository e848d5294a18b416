/*
 * Vertical stack of filter headers and rows, with bottom padding of half a tile.
 */
namespace JaldaLin;

public class FilterStackLayout : StackLayout
{
    public FilterStackLayout()
    {
        Spacing = 10;
        Margin = new Thickness(0, SelmerelSizes.StandardSpacing);
        Padding = new Thickness(0, 0, 0, SelmerelSizes.FilterTileSize / 2.0);
    }

    /// <summary>
    /// Returns the same instance so that headers and rows can be chained in display order.
    /// </summary>
    public FilterStackLayout AddHeader(string text)
    {
        var label = new SelmerelLabel {
            Text = text,
            Padding = new Thickness(10, 0),
        };
        Children.Add(label);
        return this;
    }

    public FilterStackLayout AddRow(FilterRow row)
    {
        Children.Add(row);
        return this;
    }
}
