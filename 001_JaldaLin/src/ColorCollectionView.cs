/*
 * A list view that shows colors as rows of ColumnsCount swatches and tracks which swatch is
 * highlighted. LoadColors chunks the colors into rows that become ColorCell binding contexts. Taps
 * come back through OnColorSelected, which asks the IColorSelector before highlighting and
 * selecting.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using System.Linq;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorCollectionView : ListView
{
    public ColorCollectionView(IColorSelector colorSelector, bool isFavorites) : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
    {
        _colorSelector = colorSelector;
        BackgroundColor = Colors.Transparent;
        SelectionMode = ListViewSelectionMode.None;
        SeparatorVisibility = SeparatorVisibility.None;
        SeparatorColor = Colors.Transparent;

        ItemTemplate = new DataTemplate(() => new ViewCell()
        {
            View = new ColorCell(this, isFavorites)
        });

        Margin = new Thickness(0, 0, 0, SelmerelSizes.StandardHeight);
    }

    private readonly IColorSelector _colorSelector;

    /// <summary>
    /// Phones get 3 columns and other devices 4. ColorCell copies this value into its own column
    /// count.
    /// </summary>
    public static readonly int ColumnsCount = SystemInfo.Current.IsPhone ? 3 : 4;

    /// <summary>
    /// Only one item is highlighted at a time, because SetSelectedItem clears this one before
    /// marking the next.
    /// </summary>
    private ColorCellItem _lastItem;

    /// <summary>
    /// Chunks the list into rows of the given size, so 7 colors with size 3 give rows of 3, 3 and
    /// 1. Rows must be List&lt;T&gt; because ColorCell only accepts a List&lt;IColor&gt; binding
    /// context.
    /// </summary>
    private static IEnumerable<List<T>> Split<T>(List<T> colors, int size)
    {
        var result = new List<List<T>>();
        for (var i = 0; i < colors.Count; i += size)
        {
            result.Add(colors.GetRange(i, System.Math.Min(size, colors.Count - i)));
        }
        return result;
    }

    public void LoadColors(IEnumerable<IColor> colors)
    {
        ItemsSource = Split(colors.ToList(), ColumnsCount);
    }

    private IColor SelectedColor => _colorSelector.SelectedColor;

    private void SetSelectedItem(ColorCellItem item)
    {
        _lastItem?.SetSelected(false);
        _lastItem = item;
        _lastItem.SetSelected(true);
    }

    public void SelectItemIfNeeded_temp(ColorCellItem item)
    {
        if (item.Color == null)
        {
            return;
        }
        if (SelectedColor?.Id == item.Color.Id)
        {
            SetSelectedItem(item);
        }
    }

    public void OnColorSelected(ColorCellItem item)
    {
        // When the selector refuses, neither the highlight nor the selection changes.
        if (!_colorSelector.CanUpdateColor()) return;

        SetSelectedItem(item);
        _colorSelector.SelectColor(item.Color);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (width > -1 && height > -1)
        {
            // With a width of 360 and 3 columns the row height is 360 / 3 / 1.2 = 100, truncated
            // to int.
            RowHeight = (int)(Width / ColumnsCount / 1.2);
        }
    }
}
