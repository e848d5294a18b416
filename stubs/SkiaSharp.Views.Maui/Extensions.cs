// Stand-in for SkiaSharp.Views.Maui.Extensions (the library is not served here): conversions between MAUI graphics and SkiaSharp types.
using Microsoft.Maui.Graphics;

namespace SkiaSharp.Views.Maui;

public static class Extensions
{
    public static SKColor ToSKColor(this Color color) =>
        new SKColor(
            (byte)(color.Red * 255),
            (byte)(color.Green * 255),
            (byte)(color.Blue * 255),
            (byte)(color.Alpha * 255));

    public static Color ToMauiColor(this SKColor color) =>
        new Color(color.Red / 255f, color.Green / 255f, color.Blue / 255f, color.Alpha / 255f);

    public static SKRect ToSKRect(this Rect rect) =>
        new SKRect((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom);

    public static SKPoint ToSKPoint(this Point point) =>
        new SKPoint((float)point.X, (float)point.Y);

    public static SKSize ToSKSize(this Size size) =>
        new SKSize((float)size.Width, (float)size.Height);
}
