/*
 * Slider drawn as two dark overlay boxes, each as wide as the travel width. The left box is scaled
 * to _scale from its left edge and the right box to 1 - _scale from its right edge, so together
 * they split the track at the picker.
 */
namespace JaldaLin;

public class CustomSlider : BaseSlider
{
    private readonly BoxView _box1;
    private readonly BoxView _box2;

    public CustomSlider()
    {
        _box1 = new BoxView
        {
            InputTransparent = true,
            Color = SelmerelColors.Black,
            HorizontalOptions = LayoutOptions.Start,
            AnchorX = 0,
            Opacity = 0.2
        };

        _box2 = new BoxView
        {
            InputTransparent = true,
            Color = SelmerelColors.Black,
            HorizontalOptions = LayoutOptions.End,
            AnchorX = 1,
            Opacity = 0.6,
        };

        Children.Add(_box1);
        Children.Add(_box2);
    }

    protected override void UpdateControls()
    {
        // Returns if called before the constructor body has created the boxes.
        if (_box1 == null)
            return;

        try
        {
            _box1.ScaleX = _scale;
            _box2.ScaleX = 1 - _scale;
        }
        catch (Exception e)
        {
            string debugInf = $"Value:{Value}, Minimum:{Minimum}, ValueRange:{ValueRange}, _scale:{_scale}";
            // Reports the exception together with the values that produced _scale.
            Tiamat.ShitHappens(e, debugInf);
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        if (_box1 == null)
            return;

        _box1.WidthRequest = _maxWidth;
        _box2.WidthRequest = _maxWidth;
    }
}
