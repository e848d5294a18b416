namespace JaldaLin;

/// <summary>
/// Round image button of the scan tool, drawn in the given colour over the camera view.
/// </summary>
public class ScanToolButton : ImageButton
{
    public ScanToolButton(Color color)
    {
        BorderColor = color;
        BackgroundColor = color.MultiplyAlpha(0.5f);
        HeightRequest = WidthRequest = SelmerelSizes.StandardHeight * 1.5;
        CornerRadius = (int)(HeightRequest / 2);
        BorderWidth = 2;
        Margin = 22;
    }
}
