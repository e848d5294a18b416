/*
 * Shows a tappable row with a link icon and a wrapped prompt, and raises Clicked when the touch
 * grid reports a click. The icon column is twice the standard height wide and the image is just as
 * tall, so the icon area is square. The label column takes its natural width.
 */
namespace JaldaLin;

public class CrmxLinkButton : TouchGrid
{
    public event Action Clicked;

    public CrmxLinkButton()
    {
        double height = SelmerelSizes.StandardHeight * 2;

        ColumnDefinitions.Add(new ColumnDefinition { Width = height });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        Image image = new Image
        {
            Source = ResourceHelper.GetImageSource("crmx_link_button.png"),
            InputTransparent = true,
            HeightRequest = height,
            Margin = 8
        };

        SelmerelLabel label = new SelmerelLabel
        {
            LineBreakMode = LineBreakMode.WordWrap,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "Press here to link lights now"
        };

        Init(image, label);
    }

    protected override void OnClicked()
    {
        Clicked?.Invoke();
    }
}
