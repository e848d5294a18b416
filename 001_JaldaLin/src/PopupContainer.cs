/*
 * Hosts a popup over a backdrop BoxView, filling the available space for IScrollPopup popups and
 * centring all others vertically.
 */
namespace JaldaLin;

public class PopupContainer : Grid
{
    public PopupContainer(BasePopup popup)
    {
        var isScrollPopup = popup is IScrollPopup;

        var backnround = new BoxView {
            Color = Color.FromUint(0xA0_000000),
        };
        Children.Add(backnround);

        GestureRecognizers.Add(new TapGestureRecognizer());

        // The horizontal margin always applies. The vertical margin applies only to scroll popups,
        // which fill the height and would otherwise reach the edges.
        var content = new ContentView
        {
            Margin = new Thickness(SelmerelSizes.PopupPadding, isScrollPopup ? SelmerelSizes.PopupPadding : 0),
            VerticalOptions = isScrollPopup ? LayoutOptions.Fill : LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
            Content = popup,
        };
        Children.Add(content);
    }
}
