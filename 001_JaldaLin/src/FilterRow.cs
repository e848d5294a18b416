/*
 * Shows filter tiles side by side in a horizontal scroll view. AddItem sizes each tile as a square
 * and records it. Once the row has a size, reported through SizeAllocatedMixin, it scrolls so that
 * the first selected tile is in view.
 */
namespace JaldaLin;

public class FilterRow : CustomScrollView2, ISizeAllocatedMixinClient
{
    public static float ItemSize => (float)SelmerelSizes.FilterTileSize;
    private readonly List<IFilterItem> _items;
    private readonly StackLayout _stack;

    public IEnumerable<IFilterItem> Items => _items;

    private readonly SizeAllocatedMixin _sizer;

    public FilterRow()
    {
        _sizer = new SizeAllocatedMixin(this, 20);
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
        HeightRequest = ItemSize;
        Padding = new Thickness(10, 0);
        HorizontalScrollBarVisibility = ScrollBarVisibility.Always;
        _items = new List<IFilterItem>();
        _stack = new StackLayout {
            Spacing = SelmerelSizes.Spacing,
            Orientation = StackOrientation.Horizontal,
        };
        Orientation = ScrollOrientation.Horizontal;
        Effects.Add(new SelmerelScrollViewEffect());
        Content = _stack;
    }

    /// <summary>
    /// The item must also be a View, because the cast throws for anything else. It is forced to a
    /// FilterTileSize square.
    /// </summary>
    public void AddItem(IFilterItem item)
    {
        _items.Add(item);
        var v = (View)item;
        v.HeightRequest = SelmerelSizes.FilterTileSize;
        v.WidthRequest = SelmerelSizes.FilterTileSize;
        _stack.Children.Add(v);
    }

    /// <summary>
    /// Every stack child is cast to IFilterItem, so the stack may only hold items added through
    /// AddItem.
    /// </summary>
    private async void ScrollToSelectedTile()
    {
        var item = _stack.Children.FirstOrDefault(x => {
            var item = (IFilterItem)x;
            return item.Selected;
        });
        if (item == null)
        {
            return;
        }
        var index = _stack.Children.IndexOf(item);
        // Left edge of the tile, counting every earlier tile plus its spacing.
        var itemPosition = (ItemSize + SelmerelSizes.Spacing) * index;
        // Offset that lines the tile's right edge up with the right edge of the view. For example,
        // with tile 60, spacing 10, width 300 and index 5: position 350 is greater than 240, so it
        // scrolls to 350 − 300 + 60 = 110.
        var itemPositionTop = itemPosition - Width + ItemSize;
        // Tiles that already fit inside the first screen leave the scroll position unchanged.
        if (itemPosition > Width - ItemSize)
        {
            await ScrollToAsync(itemPositionTop, 0, false);
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        _sizer.OnSizeAllocated();
    }

    /// <summary>
    /// The callback comes from SizeAllocatedMixin rather than straight from OnSizeAllocated.
    /// </summary>
    void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
    {
        ScrollToSelectedTile();
    }
    double ISizeAllocatedMixinClient.Height => Height;
}
