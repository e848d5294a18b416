using System;

namespace JaldaLin;

/// <summary>
/// Edits a TargetFilter through three tile rows, as LightFilterController edits a LightFilter.
/// Value -1 stands for "no filter" in the type and product rows.
/// </summary>
public class TargetFilterController
{
    private readonly TargetFilter _filter;
    public TargetFilter Filter => _filter;
    public TargetFilterLayout Layout { get; }

    private FilterRow Sort => Layout.Sort;
    private FilterRow Types => Layout.Types;
    private FilterRow Products => Layout.Products;

    public TargetFilterController(TargetFilter filter)
    {
        _filter = filter;
        Layout = new TargetFilterLayout();
        IFilterItem item;
        // Exactly one sort tile is selected at a time.
        foreach (var sortValue in new[] { TargetFilter.Sorting.Position, TargetFilter.Sorting.Name, TargetFilter.Sorting.TypeName })
        {
            item = new ImageFilterItem(TargetFilter.Sorting.GetImageName(sortValue), sortValue, SortHandler);
            Sort.AddItem(item);
        }

        item = new ImageFilterItem("icon_no_filter.png", -1, TypeHandler);
        Types.AddItem(item);
        foreach (var type in new[] { TargetFilter.TargetType.IndividualLights, TargetFilter.TargetType.SyncSet, TargetFilter.TargetType.FlowSet })
        {
            item = new ImageFilterItem(TargetFilter.TargetType.GetImageName(type), type, TypeHandler);
            Types.AddItem(item);
        }

        item = new ImageFilterItem("icon_no_filter.png", -1, ProductHandler);
        Products.AddItem(item);
        foreach (var target in (from l in ProductRepositoryHelper.GetLights(true)
                                orderby l.FilterOrder
                                select TargetFactory.CreateForProduct(l.Key.ProdId, l.Name)).ToList())
        {
            item = new FilterTargetItem(target, target.ProdId, FilterRow.ItemSize, ProductHandler);
            Products.AddItem(item);
        }

        // Marks the tiles that match the filter's state at start.
        UpdateSort();
        UpdateTypes();
        UpdateProducts();
    }

    private void SortHandler(IFilterItem item)
    {
        // Tapping the current sort again does nothing, so a sort cannot be deselected.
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

    /// <summary>
    /// -1 clears the type filter; any other tile toggles its type in or out.
    /// </summary>
    private void TypeHandler(IFilterItem item)
    {
        Toggle(_filter.Types, item.Value);
        UpdateTypes();
    }

    private void UpdateTypes() => UpdateRow(Types, _filter.Types);

    /// <summary>
    /// -1 clears the product filter; any other tile toggles its product in or out.
    /// </summary>
    private void ProductHandler(IFilterItem item)
    {
        Toggle(_filter.Products, item.Value);
        UpdateProducts();
    }

    private void UpdateProducts() => UpdateRow(Products, _filter.Products);

    private static void Toggle(List<int> values, int value)
    {
        if (value == -1)
        {
            values.Clear();
        }
        else if (values.Contains(value))
        {
            values.Remove(value);
        }
        else
        {
            values.Add(value);
        }
    }

    /// <summary>
    /// The -1 tile is selected exactly when nothing is filtered in the row.
    /// </summary>
    private static void UpdateRow(FilterRow row, List<int> values)
    {
        foreach (var i in row.Items)
        {
            i.Selected = i.Value == -1 ? !values.Any() : values.Contains(i.Value);
        }
    }
}
