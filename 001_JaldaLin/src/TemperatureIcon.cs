/*
 * Skia canvas view that draws a fixed white outline path and, on top of it, a second path whose
 * top edge follows TemperatureHeightFactor and whose color follows the Color property. Both
 * bindable properties ask for a redraw through Throttling.Run with the same token source, and each
 * paint rebuilds both paths, scales them to the view height and offsets them by the same point. A
 * tap raises Clicked.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System;
using System.Threading;
using Color = Microsoft.Maui.Graphics.Color;

namespace JaldaLin
{
    public class TemperatureIcon : SKCanvasView
    {
        private CancellationTokenSource _cts;

        public TemperatureIcon()
        {
            // Created here because both property callbacks pass this token source by ref to
            // Throttling.Run.
            _cts = new CancellationTokenSource();
            // Vertical margin is three quarters of the shared spacing; horizontal margin is zero.
            Margin = new Microsoft.Maui.Thickness(0, SelmerelSizes.Spacing * 0.75);
            var g = new Microsoft.Maui.Controls.TapGestureRecognizer();
            g.Tapped += OnTapped;
            GestureRecognizers.Add(g);
        }

        public event Action Clicked;

        private void OnTapped(object sender, EventArgs e)
        {
            Clicked?.Invoke();
        }

        /// <summary>
        /// Any value other than Low, Medium or High maps to Transparent, which leaves the second
        /// path invisible.
        /// </summary>
        private static Color GetXamarinColor(TemperatureColor temperature)
        {
            switch (temperature)
            {
                case TemperatureColor.Low:
                    return SelmerelColors.LowColor;
                case TemperatureColor.Medium:
                    return SelmerelColors.MediumColor;
                case TemperatureColor.High:
                    return SelmerelColors.HighColor;
            }
            return SelmerelColors.Transparent;
        }

        public static readonly Microsoft.Maui.Controls.BindableProperty ColorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                propertyName: "Color",
                returnType: typeof(TemperatureColor),
                declaringType: typeof(TemperatureIcon),
                defaultValue: TemperatureColor.Low, defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay,
                propertyChanged: OnColorChanged);

        private static void OnColorChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is not TemperatureIcon temperatureIcon) return;

            // Redraws are requested through Throttling.Run instead of calling InvalidateSurface
            // directly; both properties share the same token source.
            Throttling.Run(100, ref temperatureIcon._cts, temperatureIcon.InvalidateSurface);
        }

        public TemperatureColor Color
        {
            get { return (TemperatureColor)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }


        public static readonly Microsoft.Maui.Controls.BindableProperty TemperatureHeightFactorProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(
                propertyName: nameof(TemperatureHeightFactor),
                returnType: typeof(double),
                declaringType: typeof(TemperatureIcon),
                defaultValue: 0d, defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay,
                propertyChanged: OnHeightFactorChanged);

        private static void OnHeightFactorChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is not TemperatureIcon temperatureIcon) return;

            Throttling.Run(100, ref temperatureIcon._cts, temperatureIcon.InvalidateSurface);
        }

        public double TemperatureHeightFactor
        {
            get { return (double)GetValue(TemperatureHeightFactorProperty); }
            set { SetValue(TemperatureHeightFactorProperty, value); }
        }

        /// <summary>
        /// Plain property, so changing it triggers no repaint; it is only read during the next
        /// paint.
        /// </summary>
        public bool ShowValue { get; set; }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            var canvas = e.Surface.Canvas;
            var info = e.Info.Rect;
            canvas.Clear();
            // One paint object serves both paths; its color is switched before drawing the second.
            var paint = new SKPaint
            {
                IsAntialias = true,
                FilterQuality = SKFilterQuality.High,
                Style = SKPaintStyle.Fill,
                Color = SKColors.White
            };



            // Outline built from two closed subpaths in fixed design coordinates, later scaled to
            // pixels.
            var path = new SKPath();

            path.MoveTo(153.84f, 147.25f);
            path.LineTo(153.84f, 34.74f);
            path.CubicTo2(119.09f, 0.0f, 153.84f, 15.59f, 138.25f, 0.0f);
            path.CubicTo2(84.35f, 34.74f, 99.93f, 0.0f, 84.35f, 15.59f);
            path.LineTo(84.35f, 147.25f);
            path.CubicTo2(61.73f, 192.82f, 70.11f, 158.09f, 61.73f, 174.84f);
            path.CubicTo2(119.09f, 250.19f, 61.73f, 224.46f, 87.46f, 250.19f);
            path.CubicTo2(176.46f, 192.82f, 150.73f, 250.19f, 176.46f, 224.46f);
            path.CubicTo2(153.84f, 147.25f, 176.46f, 174.84f, 168.08f, 158.09f);
            path.Close();

            path.MoveTo(119.09f, 235.19f);
            path.CubicTo2(76.73f, 192.82f, 95.73f, 235.19f, 76.73f, 216.19f);
            path.CubicTo2(95.96f, 157.4f, 76.73f, 178.53f, 83.92f, 165.29f);
            path.CubicTo2(99.35f, 151.13f, 98.07f, 156.01f, 99.35f, 153.65f);
            path.LineTo(99.35f, 34.74f);
            path.CubicTo2(119.09f, 15.0f, 99.35f, 23.86f, 108.21f, 15.0f);
            path.CubicTo2(138.85f, 34.74f, 129.99f, 15.0f, 138.85f, 23.86f);
            path.LineTo(138.85f, 151.13f);
            path.CubicTo2(142.24f, 157.4f, 138.85f, 153.66f, 140.12f, 156.01f);
            path.CubicTo2(161.46f, 192.82f, 154.27f, 165.29f, 161.46f, 178.53f);
            path.CubicTo2(119.09f, 235.19f, 161.46f, 216.19f, 142.45f, 235.19f);
            path.Close();





            // Scales the outline to 95% of the surface height: with a 200-pixel surface and an
            // outline about 250 design units tall, scale is 190 / 250.19, about 0.76.
            float scale = (info.Height - (info.Height * 0.05f)) / path.Bounds.Height;
            path.Transform(SKMatrix.CreateScale(scale, scale));

            // Bounds are measured again after scaling, so width and height are in pixels.
            float height = path.Bounds.Height;
            float width = path.Bounds.Width;

            // calculate upper left point in order to draw icon in the middle of the surface
            float factor = ShowValue ? 1.2f : 1.0f;
            // With ShowValue the point moves a further 0.2 widths left: MidX 100 and width 50 give
            // x = 50, or 40 when ShowValue is set.
            SKPoint point = new SKPoint(x: info.MidX - (width * factor), y: info.MidY - (height / 2));
            path.Offset(point);
            canvas.DrawPath(path, paint);


            // fill path
            path = new SKPath();
            // f2 sets the top of the second path: factor 0 gives f2 = 2.1 and a top at y 146.83,
            // factor 1 gives f2 = 0.5 and a top at y 34.96; y grows downward, so a larger factor
            // raises the top. No clamping is applied.
            double f1 = TemperatureHeightFactor;
            double f2 = 2.1 - 1.6 * f1;
            // The sides and the curved bottom use fixed coordinates; only the two top corners move
            // with f2.
            path.MoveTo(126.59f, 169.04f);
            path.LineTo(126.59f, (float)(69.92f * f2));
            path.LineTo(111.59f, (float)(69.92f * f2));
            path.LineTo(111.59f, 169.04f);
            path.CubicTo2(94.16f, 192.82f, 101.49f, 172.22f, 94.16f, 181.66f);
            path.CubicTo2(119.09f, 217.76f, 94.16f, 206.59f, 105.32f, 217.76f);
            path.CubicTo2(144.03f, 192.82f, 132.87f, 217.76f, 144.03f, 206.59f);
            path.CubicTo2(126.59f, 169.04f, 144.03f, 181.66f, 136.7f, 172.22f);
            path.Close();



            // Uses the outline's scale and offset, not values of its own, so the second path lines
            // up with the outline.
            path.Transform(SKMatrix.CreateScale(scale, scale));
            path.Offset(point);
            // The mapped palette color is converted to a Skia color before drawing.
            paint.Color = GetXamarinColor(Color).ToSKColor();
            canvas.DrawPath(path, paint);
        }
    }
}
