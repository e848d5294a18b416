/*
 * Builds a read-only summary bar of the shared LightFilter. It adds tiles in a fixed order:
 * products first, then targets, then the Other values. The tiles get no click handlers, so they
 * only display state.
 */
using System;

namespace JaldaLin;

public class LightFilterBar : FilterBar
{
    public LightFilterBar()
    {
        // The shared filter instance is read, not copied, at construction time; later changes are
        // not reflected in this bar.
        var filter = DataService.Instance.LightFilter;
        try
        {
            IFilterItem item;
            foreach (var prodId in filter.Products)
            {
                var product = ProductRepository.GetProducts(prodId).FirstOrDefault();
                var target = TargetFactory.CreateForProduct(product.Key.ProdId, product.Name);
                item = new FilterTargetItem(target, target.ProdId, Layout.ItemSize);
                Layout.Row.AddItem(item);
            }
            foreach (var targetFilterValue in filter.Targets)
            {
                // A target value of 0 is shown with the fixed icon_sort_no_set image instead of a
                // looked-up target.
                if (targetFilterValue == 0)
                {
                    item = new ImageFilterItem("icon_sort_no_set.png", 0);
                    Layout.Row.AddItem(item);
                }
                else
                {
                    var target = DataService.Instance.FindTarget(t => t.SetAddress == targetFilterValue);
                    item = new FilterTargetItem(target, target.SetAddress, Layout.ItemSize);
                    Layout.Row.AddItem(item);
                }
            }
            foreach (var other in filter.Other)
            {
                item = new ImageFilterItem(LightFilter.OtherTypes.GetImageName(other), other);
                Layout.Row.AddItem(item);
            }
        }
        catch (Exception ex)
        {
            // Any exception is passed to Tiamat.ShitHappens. Tiles added before the failure stay
            // in the row.
            Tiamat.ShitHappens(ex);
        }
    }
}
