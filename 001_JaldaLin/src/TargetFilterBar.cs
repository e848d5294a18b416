using System;

namespace JaldaLin;

/// <summary>
/// Builds the read-only bar from a target filter: target types first, then products.
/// </summary>
public class TargetFilterBar : FilterBar
{
    public TargetFilterBar(TargetFilter filter)
    {
        // A product that cannot be resolved throws here; the exception is reported and the bar
        // keeps the tiles added before it.
        try
        {
            IFilterItem item;
            foreach (var type in filter.Types)
            {
                item = new ImageFilterItem(TargetFilter.TargetType.GetImageName(type), type);
                Layout.Row.AddItem(item);
            }
            foreach (var prodId in filter.Products)
            {
                var product = ProductRepository.GetProducts(prodId).FirstOrDefault();
                var target = TargetFactory.CreateForProduct(product.Key.ProdId, product.Name);
                item = new FilterTargetItem(target, target.ProdId, Layout.ItemSize);
                Layout.Row.AddItem(item);
            }
        }
        catch (Exception ex)
        {
            Tiamat.ShitHappens(ex);
        }
    }
}
