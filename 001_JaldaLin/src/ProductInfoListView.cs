/*
 * Lists every entry of DataService.Instance.ProductsInfos vertically, each rendered as a
 * ProductInfoView built with the same select flag; the black background shows through the 2-unit
 * gaps as separators.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class ProductInfoListView : CollectionView
{
    public ProductInfoListView(bool select)
    {
        BackgroundColor = Colors.Black;
        HorizontalOptions = LayoutOptions.Fill;
        ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            ItemSpacing = 2
        };
        ItemTemplate = new DataTemplate(() =>
        {
            return new ProductInfoView(select);
        });

        ItemsSource = DataService.Instance.ProductsInfos;
    }
}
