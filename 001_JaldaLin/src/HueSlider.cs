/*
 * Places a 0..360 hue GradientSlider across seven equal columns in the top row. Beneath it sits a
 * label every 60 degrees, each drawn in its own hue.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class HueSlider : Grid
{
    public GradientSlider Slider { get; set; }

    public HueSlider()
    {
        RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ColumnSpacing = 0;
        Slider = new GradientSlider("hue_slider_gradient.png") { Maximum = 360 };
        // The slider spans all seven label columns so its ends line up with the outer labels.
        Grid.SetColumnSpan(Slider, 7);
        Children.Add(Slider);
        // Seven labels: 0, 60, ..., 360. The middle label at 180 stays centered, while lower
        // values align to the start of their column and higher values to the end.
        for (var index = 0; index <= 6; ++index)
        {
            var text = index * 60;
            var hue = (float)text / 360;
            var color = Color.FromHsla(hue, 1f, 0.5f, 1f);
            var selmerelLabel = new SelmerelLabel
            {
                Text = text.ToString(),
                TextColor = color,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            if (index != 3)
            {
                selmerelLabel.HorizontalOptions = index < 3 ? LayoutOptions.Start : LayoutOptions.End;
            }

            // One star column per label, which produces the seven columns the slider spans.
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            ViewExtensions.Children_Add(this, selmerelLabel, index, 1);
        }
    }
}
