// Stand-in for SkiaSharp.Views.Maui.Controls.SKCanvasView (the library is not served here): a plain MAUI View
// without a platform renderer. InvalidateSurface draws into an offscreen SkiaSharp raster surface of the view's
// size and hands it to OnPaintSurface / PaintSurface, where the SkiaSharp native library is present.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace SkiaSharp.Views.Maui.Controls;

public class SKCanvasView : View
{
    public static readonly BindableProperty IgnorePixelScalingProperty =
        BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false,
            propertyChanged: (b, _, _) => ((SKCanvasView)b).InvalidateSurface());

    public static readonly BindableProperty EnableTouchEventsProperty =
        BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

    public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

    public bool IgnorePixelScaling
    {
        get => (bool)GetValue(IgnorePixelScalingProperty);
        set => SetValue(IgnorePixelScalingProperty, value);
    }

    public bool EnableTouchEvents
    {
        get => (bool)GetValue(EnableTouchEventsProperty);
        set => SetValue(EnableTouchEventsProperty, value);
    }

    /// <summary>Size of the last drawn surface, in pixels.</summary>
    public SKSize CanvasSize { get; private set; }

    public void InvalidateSurface()
    {
        var width = (int)Math.Ceiling(Width);
        var height = (int)Math.Ceiling(Height);
        if (width <= 0 || height <= 0)
            return;

        var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
        SKSurface surface;
        try
        {
            surface = SKSurface.Create(info);
        }
        catch (Exception e) when (e is DllNotFoundException || e is TypeInitializationException)
        {
            // No SkiaSharp native library on this host: nothing can be drawn.
            return;
        }

        if (surface == null)
            return;

        using (surface)
        {
            CanvasSize = info.Size;
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info, info));
            surface.Canvas.Flush();
        }
    }

    protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        PaintSurface?.Invoke(this, e);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        InvalidateSurface();
    }
}
