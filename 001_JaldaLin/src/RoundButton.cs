/*
 * A circular button sized to the standard height, whose background shows an assigned TrueColor.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class RoundButton : Button
{
    private TrueColor _color;

    public RoundButton()
    {
        HeightRequest = SelmerelSizes.StandardHeight;
        WidthRequest = SelmerelSizes.StandardHeight;
        Margin = new Thickness(5, 0);
        VerticalOptions = LayoutOptions.Center;
        HorizontalOptions = LayoutOptions.Center;
        BorderColor = SelmerelColors.AccentColor;
        // A corner radius of half the width turns the square into a circle. The int cast
        // truncates, so a width of 45 gives 22.
        CornerRadius = (int)(WidthRequest / 2);
    }

    public TrueColor Color
    {
        get => _color;
        // Setting the color also repaints the background from the TrueColor through ToColor.
        set
        {
            _color = value;
            BackgroundColor = _color.ToColor();
        }
    }
}
