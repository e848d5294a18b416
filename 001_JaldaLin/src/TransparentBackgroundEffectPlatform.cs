using Android.Graphics;
using Platform = Microsoft.Maui.Controls.Platform;
namespace JaldaLin;

public class TransparentBackgroundEffectPlatform : Platform.PlatformEffect
{
    protected override void OnAttached()
    {
        // Does nothing when there is no native control.
        Control?.SetBackgroundColor(Color.Transparent);
    }

    protected override void OnDetached()
    {
    }
}
