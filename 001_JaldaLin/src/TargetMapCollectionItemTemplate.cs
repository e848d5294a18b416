/*
 * Draws one row of the map list, with the map name in a stretching column and its item count in a
 * fitted column, both bound by path to the row's BindingContext. A tap selects the bound map
 * through MapService.
 */
namespace JaldaLin;

public class TargetMapCollectionItemTemplate : Grid
{
    public TargetMapCollectionItemTemplate()
    {
        BackgroundColor = SelmerelColors.GrayColor;
        HeightRequest   = 60;

        ColumnSpacing = 0;
        Padding       = new Thickness(10, 5);
        ColumnDefinitions =
        [
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto },
        ];
        var name = new SelmerelLabel
                        {
                            LineBreakMode      = LineBreakMode.TailTruncation,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions       = LayoutOptions.Fill,
                        }.Bind(Label.TextProperty, "Name");
        var count = new SelmerelLabel
                         {
                             Padding            = new Thickness(0,5),
                             LineBreakMode      = LineBreakMode.NoWrap,
                             HorizontalOptions  = LayoutOptions.End,
                             VerticalTextAlignment = TextAlignment.Center,
                             VerticalOptions       = LayoutOptions.Fill,
                         }.Bind(Label.TextProperty, "Items.Count");
        this.Children_Add(name, 0, 0);
        this.Children_Add(count, 1, 0);
        var tappedGestureRecognizer = new TapGestureRecognizer();
        tappedGestureRecognizer.Tapped += TappedHandler;
        GestureRecognizers.Add(tappedGestureRecognizer);
    }

    private void TappedHandler(object? sender, EventArgs e)
    {
        // A BindingContext that is not a TargetMap makes the tap do nothing.
        if (BindingContext is TargetMap map)
        {
            MapService.Instance.SelectMap(map);
        }
    }
}
