/*
 * Lays out a bar of one row, ItemSize high: a Star column holds the scrollable FilterRow and a
 * 45-wide column holds the reset button.
 */
namespace JaldaLin;

public class FilterBarLayout : Grid
{
    public readonly double ItemSize = SelmerelSizes.FilterBarSize;

    public FilterRow Row { get; }

    /// <summary>
    /// A public field that callers assign; when it is null, a reset tap does nothing.
    /// </summary>
    public Action? ResetClicked;

    public FilterBarLayout()
    {
        RowSpacing = 0;
        ColumnSpacing = 0;
        VerticalOptions = LayoutOptions.Center;
        RowDefinitions.Add(new RowDefinition {
            Height = ItemSize,
        });
        ColumnDefinitions.Add(new ColumnDefinition {
            Width = GridLength.Star,
        });
        ColumnDefinitions.Add(new ColumnDefinition {
            Width = 45,
        });

        Row = new FilterRow();
        var resetButton = new SelmerelImageButton("icon_no_filter.png", false, false);
        resetButton.Clicked += ResetButtonClickedHandler;
        this.Children_Add(Row, 0, 0);
        this.Children_Add(resetButton, 1, 0);
    }

    private void ResetButtonClickedHandler()
    {
        // The callback is queued on the main thread rather than run inline within the click.
        MainThread.BeginInvokeOnMainThread(() => ResetClicked?.Invoke());
    }
}
