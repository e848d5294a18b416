using System.Windows.Controls;

namespace Selmerel.UserInterface;

/// <summary>
/// Image element for icons. The copy constructor makes a new element that shows the same image,
/// because a WPF element can have only one visual parent.
/// </summary>
public class SelmerelDynamicImage : Image
{
    public SelmerelDynamicImage()
    {
    }

    public SelmerelDynamicImage(SelmerelDynamicImage image)
    {
        Source = image.Source;
        Margin = image.Margin;
        Width = image.Width;
        Height = image.Height;
        Stretch = image.Stretch;
    }
}
