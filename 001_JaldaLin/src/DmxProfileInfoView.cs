/*
 * Displays a dark gray bar with a one-unit bottom margin, holding one vertically centered label
 * whose text is bound to the binding context's Text property.
 */
using SkiaSharp;

namespace JaldaLin;

public class DmxProfileInfoView : ContentView
{
    public DmxProfileInfoView()
    {
        BackgroundColor = SelmerelColors.DarkGrayColor;
        Margin = new Thickness(0, 0, 0, 1);

        var label = new SelmerelLabel()
        {
            Margin = new Thickness(SelmerelSizes.Spacing, 0),
            VerticalTextAlignment = TextAlignment.Center,
        };
        label.SetBinding(Label.TextProperty, nameof(Label.Text));
        Content = label;
    }
}
