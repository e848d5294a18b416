/*
 * Binds a LightFilter to the four rows of a LightFilterLayout. Each tile's handler changes one
 * collection on the filter in place and then re-derives the Selected state of every tile in that
 * row from the filter. The four Update calls at the end make the first display match the filter
 * that was passed in. Sort allows a single choice. Products, Targets and Other allow several
 * choices, each with a -1 tile that clears its collection and is selected exactly when that
 * collection is empty.
 */
using System;

namespace JaldaLin;

public class LightFilterController
{
    private readonly LightFilter _filter;
    public LightFilter Filter => _filter;
    public LightFilterLayout Layout { get; }

    private FilterRow Sort => Layout.Sort;
    private FilterRow Products => Layout.Products;
    private FilterRow Targets => Layout.Targets;
    private FilterRow Other => Layout.Other;

    public LightFilterController(LightFilter filter)
    {
        _filter = filter;
        Layout = new LightFilterLayout();
        IFilterItem item;
        // The Sort tiles use the fixed values 1 to 12; a filter.Sort outside that range leaves no
        // Sort tile selected.
        foreach (var sortValue in new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 })
        {
            item = new ImageFilterItem(LightFilter.SortTypes.GetImageName(sortValue), sortValue, SortHandler);
            Sort.AddItem(item);
        }

        item = new ImageFilterItem("icon_no_filter.png", -1, ProductHandler);
        Products.AddItem(item);
        // Products are sorted by FilterOrder, and each tile's Value is the product's ProdId.
        foreach (var target in (from l in ProductRepositoryHelper.GetLights(true)
                                orderby l.FilterOrder
                                select TargetFactory.CreateForProduct(l.Key.ProdId, l.Name)).ToList())
        {
            item = new FilterTargetItem(target, target.ProdId, FilterRow.ItemSize, ProductHandler);
            Products.AddItem(item);
        }

        var targets = DataService.Instance.GetTargets().Where(t => t.Type == TargetTypes.BlueToothTask);
        // Without BlueToothTask targets the Targets row is hidden and has no tiles at all, not
        // even the -1 tile.
        if (!targets.Any())
        {
            Targets.IsVisible = false;
        }
        else
        {
            item = new ImageFilterItem("icon_no_filter.png", -1, TargetHandler);
            Targets.AddItem(item);

            item = new ImageFilterItem("icon_sort_no_set.png", 0, TargetHandler);
            Targets.AddItem(item);

            foreach (var target in targets)
            {
                // Target tiles use SetAddress as their Value, the same key that LightFilterBar
                // looks up.
                item = new FilterTargetItem(target, target.SetAddress, FilterRow.ItemSize, TargetHandler);
                Targets.AddItem(item);
            }
        }
        item = new ImageFilterItem("icon_no_filter.png", -1, OtherHandler);
        Other.AddItem(item);
        foreach (var other in new int[] { 1, 2, 3, 4 })
        {
            item = new ImageFilterItem(LightFilter.OtherTypes.GetImageName(other), other, OtherHandler);
            Other.AddItem(item);
        }
        UpdateSort();
        UpdateProducts();
        UpdateTargets();
        UpdateOther();
    }

    #region Sort
    private void SortHandler(IFilterItem item)
    {
        // Tapping the Sort tile that is already selected does nothing, so it cannot be deselected.
        if (_filter.Sort == item.Value)
        {
            return;
        }
        _filter.Sort = item.Value;
        UpdateSort();
    }

    private void UpdateSort()
    {
        foreach (var i in Sort.Items)
        {
            i.Selected = i.Value == _filter.Sort;
        }
    }
    #endregion

    #region Products

    private void ProductHandler(IFilterItem item)
    {
        // -1 is the reset tile: it empties the collection instead of being stored in it.
        if (item.Value == -1)
        {
            _filter.Products.Clear();
        }
        else if (_filter.Products.Contains(item.Value))
        {
            _filter.Products.Remove(item.Value);
        }
        else
        {
            _filter.Products.Add(item.Value);
        }
        UpdateProducts();
    }
    private void UpdateProducts()
    {
        foreach (var i in Products.Items)
        {
            if (i.Value == -1)
            {
                i.Selected = !_filter.Products.Any();
            }
            else
            {
                i.Selected = _filter.Products.Contains(i.Value);
            }
        }
    }
    #endregion

    #region Targets
    private void TargetHandler(IFilterItem item)
    {
        if (item.Value == -1)
        {
            _filter.Targets.Clear();
        }
        else if (_filter.Targets.Contains(item.Value))
        {
            _filter.Targets.Remove(item.Value);
        }
        else
        {
            // Value 0 and the real target values exclude each other. Choosing 0 with {3, 7} gives
            // {0}; choosing 7 with {0} gives {7}.
            if (item.Value == 0)
            {
                _filter.Targets.Clear();
            }
            else
            {
                _filter.Targets.Remove(0);
            }
            _filter.Targets.Add(item.Value);
        }
        UpdateTargets();
    }
    private void UpdateTargets()
    {
        foreach (var i in Targets.Items)
        {
            if (i.Value == -1)
            {
                // The -1 tile reflects an empty set only; with {0} it is off and tile 0 is on.
                i.Selected = !_filter.Targets.Any();
            }
            else
            {
                i.Selected = _filter.Targets.Contains(i.Value);
            }
        }
    }
    #endregion

    #region Other
    private void OtherHandler(IFilterItem item)
    {
        if (item.Value == -1)
        {
            _filter.Other.Clear();
        }
        else if (_filter.Other.Contains(item.Value))
        {
            _filter.Other.Remove(item.Value);
        }
        else
        {
            _filter.Other.Add(item.Value);
        }
        UpdateOther();
    }
    private void UpdateOther()
    {
        foreach (var i in Other.Items)
        {
            if (i.Value == -1)
            {
                i.Selected= !_filter.Other.Any();
            }
            else
            {
                i.Selected = _filter.Other.Contains(i.Value);
            }
        }
    }
    #endregion
}
