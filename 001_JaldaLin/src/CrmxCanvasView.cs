/*
 * Draws and edits the coexistence map held in a CrmxCanvasModel. Frequencies map linearly to
 * canvas x at 10 units per MHz, then pass through the base class's ToDisplay transform. Single
 * channels are drawn as bars above the centre line and Wi-Fi channels as half-ovals below it. Taps
 * above the centre toggle channels, either a whole Wi-Fi channel or single channels depending on
 * the horizontal zoom, and then every Wi-Fi flag is recomputed from its channels. Dragging pans
 * the view.
 */
using System.Diagnostics;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace JaldaLin;

public class CrmxCanvasView : CanvasView
{
    /// <summary>
    /// Half the height of each Wi-Fi oval, in canvas units.
    /// </summary>
    private const int HW = 110;
    public readonly CrmxCanvasModel Model;

    public CrmxCanvasView()
    {
        Model = new CrmxCanvasModel();
        ScaleDataY = new ScaleData
        {
            Locked = true
        };
    }

    public void ResetScale()
    {
        // Fixes the canvas at 1000 units wide and sets the x scale so that width exactly fills the
        // display, which is also the minimum zoom; y scaling stays locked.
        CanvasWidth = 1000;
        CanvasHeight = DisplayHeight;

        var f = DisplayWidth / CanvasWidth;
        ScaleDataX = new ScaleData
        {
            Min = f,
            Value = f
        };
        ScaleDataY = new ScaleData
        {
            Locked = true
        };
        CanvasTranslation = new Microsoft.Maui.Graphics.PointF(0, 0);
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
    {
        base.OnPaintSurface(args);
        var canvas = args.Surface.Canvas;
        canvas.Clear();
        var width = CanvasWidth;
        var height = CanvasHeight;
        var centerY = height / 2;

        SKRect Oval(CrmxCanvasModel.WifiChannel channel)
        {
            return ToDisplayFromFreq(channel.Low, centerY - HW, channel.High, centerY + HW);
        }

        var pipeH = centerY / 4 * 2;
        var fontTx = width / 40;
        var fontTxS = fontTx * 1.2f;
        var fontWiTx = fontTx * 2;

        SKPaint paint = new()
        {
            TextAlign = SKTextAlign.Center,
            Style = SKPaintStyle.Fill,
            Color = SKColors.Yellow,
            StrokeWidth = 4,
            StrokeCap = SKStrokeCap.Round
        };
        paint.Color = SKColors.Chartreuse;
        canvas.DrawLine(ToDisplayFromFreq(2402, centerY), ToDisplayFromFreq(2480, centerY), paint);

        foreach (var bc in Model.BlockedChannels)
        {
            paint.Color = bc.Banned ? SKColors.Red : bc.Blocked ? SKColors.Gray : SKColors.Blue;

            var r = ToDisplayFromFreq(bc.Freq, centerY - pipeH, bc.Freq + 1, centerY);
            canvas.DrawRect(r, paint);

            paint.Color = SKColors.LightGray;
            canvas.DrawLine(ToDisplayFromFreq(bc.Freq, centerY - pipeH), ToDisplayFromFreq(bc.Freq, centerY), paint);
            canvas.DrawLine(ToDisplayFromFreq(bc.Freq + 1, centerY - pipeH), ToDisplayFromFreq(bc.Freq + 1, centerY), paint);
            // Labels appear only when zoomed in: channel numbers above x scale 3, and frequencies
            // above 10.
            if (ScaleDataX.Value > 10)
            {
                paint.TextSize = fontTx;
                canvas.DrawText($"{bc.Freq} Mhz", ToDisplayFromFreq(bc.Freq, centerY - pipeH - fontTx), paint);
            }

            if (ScaleDataX.Value > 3)
            {
                paint.TextSize = fontTxS;
                canvas.DrawText($"{bc.Number}", ToDisplayFromFreq(bc.Freq + 0.5f, centerY - pipeH - fontTxS), paint);
            }
        }

        // Fills are drawn in their own pass, so a neighbour's overlapping fill never hides the
        // outlines drawn in the next loop.
        foreach (var wc in Model.WifiChannels)
        {
            paint.Color = wc.Blocked ? SKColors.Red.WithAlpha(32) : SKColors.Green;
            // A sweep from 0 to 180 with y pointing down gives the lower half of the oval, closed
            // to its centre.
            canvas.DrawArc(Oval(wc), 0, 180, true, paint);
        }

        foreach (var wc in Model.WifiChannels)
        {
            paint.Color = wc.Blocked ? SKColors.Red : SKColors.White;
            paint.Style = SKPaintStyle.Stroke;
            paint.StrokeWidth = 3;
            canvas.DrawLine(ToDisplayFromFreq(wc.Low, centerY), ToDisplayFromFreq(wc.Low, centerY + HW), paint);
            canvas.DrawLine(ToDisplayFromFreq(wc.High, centerY), ToDisplayFromFreq(wc.High, centerY + HW), paint);

            canvas.DrawLine(ToDisplayFromFreq(wc.F0, centerY + HW), ToDisplayFromFreq(wc.F0, centerY + HW + 20), paint);

            canvas.DrawLine(ToDisplayFromFreq(wc.F0 - 0.1f, centerY + HW + 20), ToDisplayFromFreq(wc.F0 + 0.1f, centerY + HW + 20), paint);

            canvas.DrawArc(Oval(wc), 0, 180, true, paint);

            // Restores fill style and width so the labels below are drawn filled rather than
            // outlined.
            paint.Style = SKPaintStyle.Fill;
            paint.StrokeWidth = 4;

            if (!wc.Blocked)
            {
                paint.TextSize = fontTx;
                canvas.DrawText($"{wc.Low} MHz", ToDisplayFromFreq(wc.Low, centerY + HW + fontTx), paint);
                canvas.DrawText($"{wc.High} MHz", ToDisplayFromFreq(wc.High, centerY + HW + fontTx), paint);
            }

            paint.TextSize = fontWiTx;
            canvas.DrawText($"{wc.Index}", ToDisplayFromFreq(wc.F0, centerY + HW + fontWiTx + 20), paint);
        }
    }

    protected override void OnTapped(Microsoft.Maui.Graphics.PointF c)
    {
        var height = CanvasHeight;
        var centerY = height / 2;
        if (c.Y > centerY)
        {
            return;
        }

        var f = ToFreq(c.X);

        // Below x scale 4, a tap toggles the Wi-Fi channel whose centre is nearest and copies the
        // flag to its non-banned channels.
        if (ScaleDataX.Value < 4)
        {
            var ba = Model.FindWifiChannelFromF0(f);
            if (ba == null)
            {
                Debugger.Break();
                return;
            }

            ba.Blocked = !ba.Blocked;
            Model.UpdateBlockedChannels(ba);
        }
        else
        {
            var bl = Model.FindBlockedChannel(f);
            if (bl == null || bl.Banned)
            {
                return;
            }

            var v = !bl.Blocked;
            bl.Blocked = v;

            // This branch needs scale 4 or more, so n is at most 2: exactly 4 gives one neighbour
            // per side, and anything higher gives n = 1 and no loop.
            var n = (int)(8 / ScaleDataX.Value);
            var i = 1;
            while (i < n)
            {
                var bl0 = Model.FindBlockedChannel(f - i);
                var bl1 = Model.FindBlockedChannel(f + i);
                // Near the low edge, f - i can resolve to the tapped channel itself, hence the
                // reference check.
                if (bl0 != null && !ReferenceEquals(bl0, bl) && !bl0.Banned)
                {
                    bl0.Blocked = bl.Blocked;
                }

                if (bl1 != null && !ReferenceEquals(bl1, bl) && !bl1.Banned)
                {
                    bl1.Blocked = bl.Blocked;
                }

                i++;
            }
        }

        // After either branch, a Wi-Fi channel is blocked only when all of its channels are.
        foreach (var ba in Model.WifiChannels)
        {
            ba.Blocked = Model.FindChannelsByWifiChannel(ba).All(ch => ch.Blocked);
        }
    }

    protected override void OnLongPress(Microsoft.Maui.Graphics.PointF c)
    {
    }

    protected override void OnMoved(TouchActionEventArgs args)
    {
        TranslateTo(args.Delta);
    }

    private float FromFreq(float freq)
    {
        // 2402 MHz maps to x = 50, and 2480 to x = 830.
        return (freq - 2402) * 10 + 50;
    }

    private int ToFreq(float x)
    {
        // Truncation toward zero makes every x from just over 40 to just under 60 give 2402;
        // beyond that, each 10 units is one MHz.
        return (int)((x - 50) / 10) + 2402;
    }

    private SKPoint ToDisplayFromFreq(float freq, float y)
    {
        var x = FromFreq(freq);
        Microsoft.Maui.Graphics.PointF p = new(x, y);
        return ToDisplay(p);
    }

    private SKRect ToDisplayFromFreq(float freq0, float y0, float freq1, float y1)
    {
        var p0 = ToDisplayFromFreq(freq0, y0);
        var p1 = ToDisplayFromFreq(freq1, y1);
        // The first point becomes left/top and the second right/bottom; every caller here passes
        // the lower frequency and the smaller y first.
        return new SKRect(p0.X, p0.Y, p1.X, p1.Y);
    }
}
