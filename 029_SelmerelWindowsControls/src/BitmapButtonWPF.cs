/*
 * Ribbon button whose small image comes from string keys passed to IconManager.GetImage, refreshed
 * on load and on every enabled-state change. Content is redirected to the ribbon Label.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;

namespace Selmerel.WindowsControls;

public class BitmapButtonWPF : QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Button
{
    public string Image { get; set; }

    public string DisabledImage { get; set; }

    /// <summary>
    /// The new modifier hides the base Content, so reads and writes through this type go to Label.
    /// </summary>
    public new string Content
    {
        get { return base.Label; }
        set { base.Label = value; }
    }

    public BitmapButtonWPF()
    {
        Loaded += BitmapButtonWPF_Loaded;
        IsEnabledChanged += BitmapButtonWPF_IsEnabledChanged;
    }

    private void BitmapButtonWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        AssignImage();
    }

    private void BitmapButtonWPF_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        AssignImage();
    }

    private void AssignImage()
    {
        // A blank Image skips both branches, so ImageSourceSmall keeps whatever it held, even if
        // DisabledImage is set.
        if (string.IsNullOrWhiteSpace(Image))
        {
            return;
        }

        if (IsEnabled)
        {
            ImageSourceSmall = IconManager.GetImage(Image);
        }
        else
        {
            ImageSourceSmall = IconManager.GetImage(DisabledImage);
        }
    }
}
