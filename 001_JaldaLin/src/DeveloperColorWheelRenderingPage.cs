/*
 * Draws a test color wheel on a SkiaSharp canvas each time it paints. Every pixel inside an inner
 * disc is colored by its angle, which sets the hue, and by its distance from the center, which
 * sets the saturation. Eight colored arcs are then stroked on a ring outside the disc. The paint
 * handler first derives the center and radii from the surface size. DrawDividers then turns the
 * fixed angle list into ring points, and the arc loop reads those points in pairs, so DrawDividers
 * must run after the radii are set.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace JaldaLin;

public class DeveloperColorWheelRenderingPage : SelmerelPage
{
    private SKCanvasView _wheel;
    private float _size;
    private float _radius1;
    private float _radius2;
    private float _maxRadius;
    private SKPoint _center;

    private readonly List<SKPoint> _points;
    /// <summary>
    /// Arc angles in degrees on screen: 0 points right, and angles grow clockwise because y grows
    /// downward.
    /// </summary>
    private readonly int[] _colorAngles = { 255, 285, 315, 345, 60, 120, 165, 195 };
    private readonly List<int> _ang = new List<int>();

    public DeveloperColorWheelRenderingPage()
    {
        _points = new List<SKPoint>();
        foreach (int angle in _colorAngles)
        {
            // Each angle adds two entries, angle-3 and then angle, so the 8 angles give 16 points.
            // The arcs skip the 3° span inside each pair, which leaves a gap.
            _ang.Add((angle - 3));
            _ang.Add(angle);
        }
        _wheel = new SKCanvasView();
        _wheel.PaintSurface += WheelPaintSurfaceHandler;
        SetScrollContent(_wheel);
        _colorValues = new SKColor[] {
            TrueColorFactory.RED.GetSRGBUInt(),
            TrueColorFactory.ORANGE.GetSRGBUInt(),
            TrueColorFactory.YELLOW.GetSRGBUInt(),
            TrueColorFactory.GREEN.GetSRGBUInt(),
            TrueColorFactory.CYAN.GetSRGBUInt(),
            TrueColorFactory.BLUE.GetSRGBUInt(),
            TrueColorFactory.VIOLET.GetSRGBUInt(),
            TrueColorFactory.PINK.GetSRGBUInt(),
        };
    }

    readonly SKColor[] _colorValues;

    TrueColor _color = new ();

    private void WheelPaintSurfaceHandler(object sender, SKPaintSurfaceEventArgs args)
    {
        SKImageInfo skImageInfo = args.Info;
        SKCanvas canvas = args.Surface.Canvas;

        _center = new SKPoint(skImageInfo.Rect.MidX, skImageInfo.Rect.MidY);
        _size = Math.Min(skImageInfo.Width, skImageInfo.Height);
        // Example for a 400x400 surface: _radius2 = 30 (ring thickness), _radius1 = 200 - 60 = 140
        // (disc radius), _maxRadius = 140 + 15 + 20 = 175. The ring stroke then spans 160 to 190,
        // leaving a 20 pixel gap past the disc.
        _radius2 = _size * 0.5f * 0.15f;
        _radius1 = (_size * 0.5f) - (_radius2 * 2f);

        _maxRadius = _radius1 + _radius2 / 2 + 20f;

        canvas.Clear();

        int pointSize = 1;

        SKPaint paint = new SKPaint();

        for (int i = 0; i < skImageInfo.Width; i += pointSize)
        {
            for (int j = 0; j < skImageInfo.Height; j += pointSize)
            {
                float dx = (skImageInfo.Width / 2) - i;
                float dy = (skImageInfo.Height / 2) - j;
                float distance = GetPointDistance(dx, dy);

                // Pixels outside the disc stay cleared.
                if (distance > _radius1)
                {
                    continue;
                }

                // The angle is 0 straight up and grows counterclockwise (90 left, 180 down, 270
                // right), so 360 - angle makes the hue run clockwise from the top.
                float angle = GetPointAngle(dx, dy);
                float hue = 360 - angle;
                // Saturation rises from 0 at the center to 1 at the disc edge, and Min caps it at
                // 1.
                float saturation = Math.Min(distance, _radius1) / _radius1;
                float value = 1f;

                float[] hsv = new float[] { hue, saturation, value };
                // _color and paint are reused for every pixel rather than created per point.
                _color.SetHSV(hsv);

                paint.Color = _color.GetSRGBUInt();
                canvas.DrawCircle(i, j, pointSize, paint);
            }
        }
        // Recomputes the ring points from the _maxRadius just set.
        DrawDividers();
        SKPaint wheelPaint = new SKPaint()
        {
            StrokeWidth = _radius2,
            IsAntialias = true,
            FilterQuality = SKFilterQuality.High,
            Style = SKPaintStyle.Stroke
        };
        int colorIndex = 0;
        // Arc pi runs from entry 2pi+1 (an angle) to entry 2pi+2 (the next angle minus 3),
        // wrapping with modulo. pi=0 goes from 255° to 282°, and pi=7 goes from 195° to index
        // 16%16=0 at 252°. Every span is under 180°, so the small clockwise arc follows the ring.
        for (int pi = 0; pi < _points.Count/2; pi++)
        {
            SKPath path = new SKPath();
            // colorIndex advances once per arc, so the eight arcs use the eight colors in order.
            wheelPaint.Color = _colorValues[colorIndex++];

            SKPoint p1 = _points[(pi * 2) + 1];

            int nextIndex = ((pi * 2 + 2) % _points.Count);
            SKPoint p2 = _points[nextIndex];

            path.MoveTo(p1);
            path.ArcTo(new SKPoint(_maxRadius, _maxRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, p2);
            path.MoveTo(p2);
            path.Close();

            canvas.DrawPath(path, wheelPaint);
        }
    }

    private void DrawDividers()
    {
        _points.Clear();
        foreach (int ang in _ang)
        {
            float radians = (float)(ang * Math.PI / 180);

            SKPoint point = new SKPoint
            (
                x: _center.X + (float)Math.Cos(radians) * _maxRadius,
                y: _center.Y + (float)Math.Sin(radians) * _maxRadius
            );
            _points.Add(point);
        }
    }

    private float GetPointDistance(float dx, float dy)
    {
        double length = Math.Sqrt(dx * dx + dy * dy);
        return (float)length;
    }
    /// <summary>
    /// Turns atan's -90..90 result into a 0..360 angle by quadrant, using the signs of dx and dy.
    /// For dx=0 the ratio is infinite and atan gives ±90, so the point directly above (dy&gt;0)
    /// gets 90 - 90 = 0.
    /// </summary>
    private static float GetPointAngle(float dx, float dy)
    {
        float ratio = dy / dx;
        float angle = (float)Math.Atan(ratio) * 180.0f / (float)Math.PI;

        if (dx >= 0 && dy >= 0)
        {
            angle = 90 - angle;
        }
        else if (dx >= 0 && dy < 0)
        {
            angle = Math.Abs(angle) + 90;
        }
        else if (dx < 0 && dy < 0)
        {
            angle = 90 - angle + 180f;
        }
        else if (dx < 0 && dy >= 0)
        {
            angle = Math.Abs(angle) + 270;
        }
        return angle;
    }
}
