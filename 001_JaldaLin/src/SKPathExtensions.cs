using SkiaSharp;

namespace JaldaLin;

public static class SKPathExtensions
{
    /// <summary>
    /// A cubic Bézier with the end point first, then the two control points, the order the
    /// app's design coordinates are written in.
    /// </summary>
    public static void CubicTo2(this SKPath path, float x, float y, float x1, float y1, float x2, float y2)
    {
        path.CubicTo(x1, y1, x2, y2, x, y);
    }
}
