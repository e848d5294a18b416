/*
 * Makes the native control's background fully transparent when the effect is attached, does
 * nothing when it is detached, and leaves elements without a control untouched.
 */
using Android.Graphics;
using Platform = Microsoft.Maui.Controls.Platform;
using Color = Android.Graphics.Color;
namespace JaldaLin;

public class TransparentBackgroundEffectPlatform : Platform.PlatformEffect
{
    protected override void OnAttached()
    {
        (Control as Android.Views.View)?.SetBackgroundColor(Color.Transparent);
    }

    protected override void OnDetached()
    {
    }
}
