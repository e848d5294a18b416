/*
 * Draws a battery gauge on a SkiaSharp canvas: a coloured rectangle whose height follows Progress,
 * with a battery-shaped SVG outline painted over it. Progress is the only property that repaints
 * the view, so both a direct set and each tick of the charging animation redraw it. RunAnimation,
 * IsAnimationRunning and StopAnimation all use one animation key, so they act on the same
 * animation. The charging loop keeps repeating only while IsCharging stays true.
 */
using Microsoft.Maui.Layouts;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System;

namespace JaldaLin
{
    public class BatteryNormalView : SKCanvasView
    {
        /// <summary>
        /// Each change calls InvalidateSurface, so OnPaintSurface runs again. The value is painted
        /// as a percentage of the outline's height, so 0 to 100 covers it from empty to full.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(BatteryNormalView), 0.0d, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((BatteryNormalView)bindable).InvalidateSurface());
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BatteryNormalView), Colors.Transparent, BindingMode.OneWay);
        public static readonly BindableProperty IsChargingProperty = BindableProperty.Create(nameof(IsCharging), typeof(bool), typeof(BatteryNormalView), null, BindingMode.OneWay, propertyChanged: OnIsChargingChanged);
        /// <summary>
        /// Shared key that lets the start, check and stop methods find the same running animation.
        /// </summary>
        const string AnimationKey = "charging";

        /// <summary>
        /// SVG path data for the outline. It is parsed again on every paint.
        /// </summary>
        private readonly string _data;

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        private static void OnIsChargingChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
        }
        public void RunAnimation()
        {
            // Aborting first means a restart never runs two animations on the same key at once.
            if (this.AnimationIsRunning(AnimationKey))
            {
                this.AbortAnimation(AnimationKey);
            }

            Action<double> callback = new Action<double>((v) =>
            {
                // The value is narrowed to float before it is stored back into the double
                // Progress.
                Progress = (float)v;
            });
            Animation animation = new Animation(callback, 0, 100);
            // Runs 0 to 100 over 3000 ms with a 50 ms tick rate. The repeat callback returns
            // IsCharging, so the sweep loops until IsCharging turns false and then ends after its
            // current cycle.
            animation.Commit(this, AnimationKey, 50, 3000, null, (l, c) =>
            {
                animation = null;
            }, () => IsCharging);

        }

        public bool IsAnimationRunning()
        {
            return this.AnimationIsRunning(AnimationKey);
        }

        public void StopAnimation()
        {
            this.AbortAnimation(AnimationKey);
        }

        public bool IsCharging
        {
            get => (bool)GetValue(IsChargingProperty);
            set => SetValue(IsChargingProperty, value);
        }

        public BatteryNormalView()
        {
            _data = "M103.906 0H262.963V23H306.778C346.893 23 350.794 23.2 354.495 24.9C356.696 25.9 360.097 28.4 362.098 30.6C364.499 33.3 365.999 36.2 366.8 39.8C367.7 43.7 368 103.2 368 275.7C368 402.7 367.8 507.5 367 511L0.369825 510.5L0.0697185 276.5C-0.130352 92.9 0.0697185 41.5 1.07007 38C1.87036 35.1 3.77103 32 6.37195 29.5C8.57273 27.3 12.174 24.9 14.3748 24.2C17.2758 23.4 30.4805 23 103.906 23V0ZM46.186 69.1C44.9856 70.4 43.285 73.2 42.4847 75.2C41.0842 78.6 40.8842 100 40.8842 275.5C40.8842 465.5 40.9842 472.1 42.7848 475.7C43.7852 477.8 46.2861 481 48.2868 482.7C50.2875 484.5 53.5887 486.4 55.6894 487C57.9902 487.6 104.307 488 183.235 488C275.967 488 308.179 487.7 311.78 486.8C315.081 486 317.782 484.3 320.783 481.3C323.184 478.8 325.385 475.4 325.985 473.2C326.585 470.8 326.985 400.5 326.985 274.5V79.5C323.084 71.4 320.583 68.4 317.882 66.5L313.681 63.5C61.6915 63 56.1896 63.1 52.3882 64.9C50.1875 65.9 47.3865 67.8 46.186 69.1V69.1Z";
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            var canvas = e.Surface.Canvas;
            var info = e.Info;

            canvas.Clear(SKColors.Transparent); // Clear the canvas

            // Create SKPath for the battery image
            var path = SKPath.ParseSvgPathData(_data);

            // Get the path bounds
            var bounds = path.Bounds;

            // Calculate the scale and translation to fit and center the path
            var scaleX = info.Width / bounds.Width;
            // Uniform scale: the smaller axis ratio keeps the outline's aspect. For example, a
            // 300x400 canvas and 100x200 bounds give scaleX 3 and scaleY 2, so the scale is 2.
            var scaleY = info.Height / bounds.Height;
            var scale = Math.Min(scaleX, scaleY);

            // Centres the scaled bounds and cancels their offset from the origin. In the example,
            // (300 - 200) / 2 = 50 minus Left * 2.
            var translateX = (info.Width - bounds.Width * scale) / 2f - bounds.Left * scale;
            var translateY = (info.Height - bounds.Height * scale) / 2f - bounds.Top * scale;

            var paint = new SKPaint
            {
                Color = Color.ToSKColor()
            };
            // With Progress 50 and scaled height 400, fillHeight = 0.5 * 400 = 200.
            var fillHeight = (float)Progress / 100 * bounds.Height * scale;
            var radiusBoardHeight = 0.05f * bounds.Height * scale;
            // 5% of the scaled height is cut from the top of the fill (20 in the example). Below
            // 5% progress nothing is cut, so a small fill keeps its height.
            radiusBoardHeight = Progress < 5 ? 0 : radiusBoardHeight;

            var boundHeight = bounds.Height * scale;
            // Distance from the top of the scaled bounds down to the top of the fill: 400 - 200 =
            // 200. translateY then shifts it into canvas space.
            var y = boundHeight - fillHeight;
            var bottomY = y + translateY;
            // The fill spans the full scaled width and ends at the bottom of the bounds, so it
            // rises from the bottom.
            canvas.DrawRect(translateX, bottomY + radiusBoardHeight, bounds.Width * scale, fillHeight - radiusBoardHeight, paint);

            using (var strokePaint = new SKPaint())
            {
                strokePaint.Color = SKColors.White;

                // Apply the translation and scaling transformations to the path
                var matrix = SKMatrix.CreateTranslation(translateX, translateY);
                // PreConcat scales a point first and then translates it. This matches the scale
                // and translateX/translateY computed above.
                matrix = matrix.PreConcat(SKMatrix.CreateScale(scale, scale));

                // The paint keeps SkiaSharp's default fill style, so the outline shape is painted
                // solid white over the level rectangle.
                path.Transform(matrix);
                // Draw the stroke path
                canvas.DrawPath(path, strokePaint);
            }
        }
    }
}
