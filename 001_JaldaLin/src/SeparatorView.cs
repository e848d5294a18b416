/*
 * A full-width heading row: a label centred vertically with a one-unit silver line drawn along the
 * bottom of the same cell.
 */
using Microsoft.Maui.Layouts;

namespace JaldaLin
{
    public class SeparatorView : Grid
    {
        public SeparatorView(string text)
        {
            HeightRequest = SelmerelSizes.StandardHeight;
            // Only the bottom margin is set, half the standard spacing, to separate the heading
            // from what follows.
            Margin = new Thickness(0, 0, 0, SelmerelSizes.StandardSpacing / 2);

            var line = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = Colors.Silver,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
            };

            var label = new SelmerelLabel
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
            };

            Children.Add(label);
            // Both children share the grid's single cell; the line is added last so it is drawn
            // over the label.
            Children.Add(line);
        }
    }
}
