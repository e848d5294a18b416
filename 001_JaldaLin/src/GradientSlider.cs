/*
 * A slider drawn as a stretched background image under a 15% black overlay. A box marks the
 * current value and takes the main color given to UpdateMainColor.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class GradientSlider : BaseSlider
{
    private readonly BoxView _picker;

    public GradientSlider(string image)
    {
        var img = new Image
        {
            Source = ResourceHelper.GetImageSource(image),
            Aspect = Aspect.Fill,
            InputTransparent = true
        };
        var mask = new BoxView
        {
            InputTransparent = true,
            Color = Colors.Black,
            HorizontalOptions = LayoutOptions.Fill,
            Opacity = 0.15
        };
        _picker = new BoxView
        {
            WidthRequest = _pickerWidth,
            HeightRequest = _height,
            HorizontalOptions = LayoutOptions.Start,
            InputTransparent = true
        };
        // Children are added back to front, so the marker is drawn on top of the mask and the
        // image.
        Children.Add(img);
        Children.Add(mask);
        Children.Add(_picker);
    }

    public override void UpdateMainColor(Color color)
    {
        base.UpdateMainColor(color);
        _picker.BackgroundColor = color;
    }

    protected override void UpdateControls()
    {
        // Maps Value / Maximum onto the track that remains after the marker width and both
        // borders. With width 300, marker 20, border 2 and value 50 of 100, the offset is 276 ×
        // 0.5 = 138.
        _picker.TranslationX = (Width - _pickerWidth - 2 * _borderWidth) * Value / Maximum;
    }
}
