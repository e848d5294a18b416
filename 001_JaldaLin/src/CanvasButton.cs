/*
 * A semi-transparent square button with rounded corners and the standard height.
 */
namespace JaldaLin;

public class CanvasButton : Button
{
    public CanvasButton()
    {
        Opacity = 0.5;
        CornerRadius = 4;
        Margin = new Thickness(10);
        HeightRequest = WidthRequest = SelmerelSizes.StandardHeight;
    }
}
