/*
 * A Grid row of ColumnsCount equal columns, each holding one ColorCellItem. Its BindingContext is
 * one row of colors produced by ColorCollectionView.LoadColors. Binding pushes each color into its
 * item, and item taps are forwarded to the owning ColorCollectionView.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ColorCell : Grid
{
    private static readonly int ColumnsCount = ColorCollectionView.ColumnsCount;

    private readonly ColorCollectionView _collection;
    private readonly ColorCellItem[] _items;

    public ColorCell(ColorCollectionView collection, bool isFavorites)
    {
        _items = new ColorCellItem[ColumnsCount];
        _collection = collection;
        BackgroundColor = Colors.Transparent;

        var spacing = SelmerelSizes.Spacing / 2;
        Padding = new Thickness(spacing, spacing / 2);
        ColumnSpacing = spacing * 2;
        RowSpacing = spacing;

        // Row 0 takes the remaining height for the swatches, and row 1 is fixed at BoxHeight for
        // the name label.
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition {Height = GridLength.Star},
            new RowDefinition {Height = ColorCellItem.BoxHeight} //name
        };

        var columnDefinition = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
        ColumnDefinitions = new ColumnDefinitionCollection();
        for (var i = 0; i < ColumnsCount; i++)
        {
            ColumnDefinitions.Add(columnDefinition);
            _items[i] = new ColorCellItem(this, isFavorites);
            _items[i].AddToCell(this, i);
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (BindingContext is not List<IColor> colors) return;

        for (var i = 0; i < ColumnsCount; i++)
        {
            var item = _items[i];
            // Rows shorter than ColumnsCount give the extra items null, which hides them. With 4
            // columns and 2 colors, items 2 and 3 get null.
            var color = i > colors.Count - 1 ? null : colors[i];
            item.SetColor(color);
        }
    }

    public void OnItemTapped(ColorCellItem item)
    {
        _collection.OnColorSelected(item);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (width > -1 && height > -1)
        {
            // Ties row height to column width. A 360-wide cell with 3 columns requests 360 / 3 /
            // 1.15 ≈ 104.3.
            HeightRequest = Width / ColumnsCount / 1.15;
        }
    }

}
