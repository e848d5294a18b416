/*
 * Draws a translucent dark arc over the sector of a color wheel that contains SelectedAngle, and
 * nothing otherwise. At each paint it works out the center and radius from the canvas size, looks
 * up the sector that holds the angle, converts that sector's end angles to points on the circle
 * and strokes a clockwise arc between them.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace JaldaLin
{
    public class ColorWheelSectorsView : SKCanvasView
    {
        /// <summary>
        /// Both are recomputed on every paint before GetSelectedSectorPoints reads them.
        /// </summary>
        private float _maxRadius = 0;
        private SKPoint _center;

        /// <summary>
        /// A negative value means no selection, and the canvas is only cleared.
        /// </summary>
        public double SelectedAngle = -1;

        /// <summary>
        /// Start and end angles in degrees, in Skia's clockwise, y-down sense. Small gaps separate
        /// the sectors, and the last one wraps past 0.
        /// </summary>
        private readonly List<Tuple<float, float>> _sectors = new()
        {
            new Tuple<float, float>(256f, 284.8f),
            new Tuple<float, float>(286.8f, 315f),
            new Tuple<float, float>(317f, 345f),
            new Tuple<float, float>(61f, 118f),
            new Tuple<float, float>(120.5f, 163f),
            new Tuple<float, float>(165.5f, 193.5f),
            new Tuple<float, float>(195.5f, 254f),
            new Tuple<float, float>(347f, 59f)
        };
        
        public ColorWheelSectorsView()
        {
            InputTransparent = true;
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            base.OnPaintSurface(args);

            var info = args.Info;
            var canvas = args.Surface.Canvas;
            // Clearing first removes the previous highlight even when nothing new is drawn.
            canvas.Clear();

            if (SelectedAngle < 0)
                return;

            _center = new SKPoint(info.Rect.MidX, info.Rect.MidY);
            var diameter = Math.Min(info.Width, info.Height);
            var strokeWidth = diameter * 0.062f;
            // Example: a 200-pixel canvas gives a stroke of 12.4 and a radius of (200 - 12.4) / 2
            // + 1.5 = 95.3.
            _maxRadius = (diameter - strokeWidth) / 2 + 1.5f;

            var points = GetSelectedSectorPoints();
            if (points == null)
                return;

            // Black at alpha 80 darkens the sector while the wheel still shows through.
            var paint = new SKPaint
            {
                StrokeWidth = strokeWidth,
                IsAntialias = true,
                FilterQuality = SKFilterQuality.High,
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Black.WithAlpha(80)
            };

            var path = new SKPath();
            path.MoveTo(points.Item1);
            // Arcs clockwise from the sector start to its end on a circle of the computed radius.
            path.ArcTo(new SKPoint(_maxRadius, _maxRadius), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, points.Item2);
            path.MoveTo(points.Item2);
            path.Close();
            canvas.DrawPath(path, paint);
        }

        private Tuple<SKPoint, SKPoint> GetSelectedSectorPoints()
        {
            // An angle inside a gap between sectors matches none, so nothing is drawn.
            var sector = _sectors.FirstOrDefault(a => IsBetween(a.Item1, a.Item2, (float) SelectedAngle));
            if (sector == null) 
                return null;
            
            var startAngleR = (float)(sector.Item1 * Math.PI / 180.0);
            var endAngleR = (float)(sector.Item2 * Math.PI / 180.0);

            // Because y grows downward, a positive sine puts the point below the center.
            var startPoint = new SKPoint(_center.X + (float)Math.Cos(startAngleR) * _maxRadius,
                _center.Y + (float)Math.Sin(startAngleR) * _maxRadius);
            var endPoint = new SKPoint(_center.X + (float)Math.Cos(endAngleR) * _maxRadius,
                _center.Y + (float)Math.Sin(endAngleR) * _maxRadius);

            return new Tuple<SKPoint, SKPoint>(startPoint, endPoint);
        }

        private bool IsBetween(float start, float end, float mid)
        {
            // Shifts both angles so the start is 0 and wraps negatives. Example: start 347, end
            // 59, angle 10 gives end 72 and angle 23, so 23 < 72 is true.
            end = end - start < 0 ? end - start + 360 : end - start;
            mid = mid - start < 0 ? mid - start + 360 : mid - start;
            return mid < end;
        }

    }
}
