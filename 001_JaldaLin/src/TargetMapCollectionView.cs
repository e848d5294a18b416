/*
 * Lists the maps held by MapService in a vertical list, drawing each with
 * TargetMapCollectionItemTemplate and ending with a hint on how to create a map.
 */
namespace JaldaLin;

public class TargetMapCollectionView : CollectionView
{
    public TargetMapCollectionView()
    {
        ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
                      {
                          ItemSpacing = 1,
                      };
        Footer = new ContentView
                 {
                     Content = new SelmerelLabel
                               {
                                   VerticalOptions   = LayoutOptions.Center,
                                   HorizontalOptions = LayoutOptions.Center,
                                   Text              = "Use + button to create a new map",
                               },
                     Padding = new Thickness(0, 40)
                 };
        // Built-in selection is off because each row handles taps itself and selects its map.
        SelectionMode      = SelectionMode.None;
        ItemTemplate       = new DataTemplate(() => new TargetMapCollectionItemTemplate());
        ItemsSource        = MapService.Instance.Maps;
    }
}
