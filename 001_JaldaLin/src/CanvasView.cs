/*
 * Base Skia canvas that keeps a per-axis zoom (1 to 16 by default) and a pixel translation, and
 * converts touch points to canvas coordinates. Touch points in device-independent units are
 * multiplied by the display density, then the inverse of ToDisplay (canvas × scale + translation)
 * is applied. Pinch zoom runs as ScaleStart, any number of ScaleRun calls, then ScaleStop, and
 * each run keeps the canvas point under the pinch origin fixed on screen. SetTranslation clamps
 * every new offset so the scaled canvas leaves no gap at its edges.
 */
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System;

namespace JaldaLin;

public class CanvasView : SKCanvasView
{
    protected class ScaleData
    {
        /// <summary>
        /// A locked axis keeps its Value through ScaleRun.
        /// </summary>
        public bool Locked;
        public float Min = 1.0f;
        public float Max = 16.0f;
        public float Value = 1.0f;
    }

    private Scaling _scaling;
    protected ScaleData ScaleDataX = new ScaleData();
    protected ScaleData ScaleDataY = new ScaleData();

    /// <summary>
    /// The value is static, so all instances share the density read from the main display by the
    /// latest constructor.
    /// </summary>
    public static float Density { get; private set; }

    public float ScaleValueY => ScaleDataY.Value;
    public float ScaleValueX => ScaleDataX.Value;

    // Canvas Size
    public PointF CanvasTranslation;
    public float CanvasWidth;
    public float CanvasHeight;

    protected float DisplayWidth => (float)Width * Density;
    protected float DisplayHeight => (float)Height * Density;

    /// <summary>
    /// This is the visible fraction of the scaled canvas: a 1000 px display, CanvasWidth 2000 and
    /// scale 1 give 0.5, and 1 or more means the whole axis fits.
    /// </summary>
    public float RatioX => DisplayWidth / CanvasWidth / ScaleDataX.Value;
    public float RatioY => DisplayHeight / CanvasHeight / ScaleDataY.Value;

    protected CanvasView()
    {
        Density = (float)DeviceDisplay.MainDisplayInfo.Density;
        // The view takes no input itself; CanvasGrid's recognizer and effect reach it through the
        // Handle methods.
        InputTransparent = true;
    }

    public void ScaleStart()
    {
        // Stores the scale at pinch start; each ScaleRun adds (scale − 1) times this start value.
        _scaling = new Scaling { StartX = ScaleDataX.Value, StartY = ScaleDataY.Value };
    }

    public void ScaleStop()
    {
        _scaling = null;
    }

    public bool IsScaling => _scaling != null;

    public void ScaleRun(Point scaleOrigin, double scale)
    {
        // ScaleRun needs a preceding ScaleStart; without one it calls Debugger.Break and changes
        // nothing.
        if (_scaling == null)
        {
            System.Diagnostics.Debugger.Break();
            return;
        }

        float z = (float)scale - 1.0f;
        float xz = z * _scaling.StartX;
        float yz = z * _scaling.StartY;
        float displayPostX = (float)(DisplayWidth * scaleOrigin.X);
        float displayPostY = (float)(DisplayHeight * scaleOrigin.Y);

        PointF screenPostRelTranslate = FromDisplay(new PointF(displayPostX, displayPostY));

        if (!ScaleDataX.Locked)
        {
            ScaleDataX.Value = Math.Min(ScaleDataX.Max, Math.Max(ScaleDataX.Min, ScaleDataX.Value + xz));
        }
        if (!ScaleDataY.Locked)
        {
            ScaleDataY.Value = Math.Min(ScaleDataY.Max, Math.Max(ScaleDataY.Min, ScaleDataY.Value + yz));
        }

        Console.WriteLine($"ScaleX:{ScaleDataX.Value}, ScaleY:{ScaleDataY.Value}");

        var newDisplayPostRelTranslate = ToDisplay(screenPostRelTranslate);
        // The offset shifts by how far the pivot drifted. At scale 1, translation 0, a 1000 px
        // display and origin 0.5, canvas x 500 maps to 550 after zooming to 1.1, so translation
        // becomes −50.
        PointF newtr = new PointF(CanvasTranslation.X - (newDisplayPostRelTranslate.X - displayPostX), CanvasTranslation.Y - (newDisplayPostRelTranslate.Y - displayPostY));

        SetTranslation(newtr);
    }

    protected void TranslateTo(Point delta)
    {
        float dx = (float)delta.X * Density;
        float dy = (float)delta.Y * Density;
        PointF newt = new(CanvasTranslation.X - dx, CanvasTranslation.Y - dy);
        SetTranslation(newt);
    }

    private void SetTranslation(PointF t)
    {
        // Translation ranges from −xmax to 0, so the edge of the scaled canvas never comes inside
        // the display.
        float xmax = (ScaleDataX.Value * CanvasWidth) - DisplayWidth;
        float ymax = (ScaleDataY.Value * CanvasHeight) - DisplayHeight;

        t.X = Math.Max(Math.Min(t.X, 0), -xmax);
        t.Y = Math.Max(Math.Min(t.Y, 0), -ymax);

        // When the whole axis fits, xmax is zero or negative and the clamp above would give a
        // positive offset, so the axis is pinned to 0.
        if (RatioX >= 1.0f)
        {
            t.X = 0;
        }
        if (RatioY >= 1.0f)
        {
            t.Y = 0;
        }

        Console.WriteLine($"xmax:{xmax}, ymax:{ymax}, t:{t}");
        CanvasTranslation = t;
    }

    protected virtual void OnTapped(PointF point)
    {
    }

    protected virtual void OnPressed(PointF point)
    {
    }

    protected virtual void OnMoved(TouchActionEventArgs args)
    {
    }

    protected virtual void OnLongPress(PointF point)
    {
    }

    protected virtual void OnReleased()
    {
    }

    public void HandleTapped(Point point)
    {
        PointF p = FromDisplay(point);
        OnTapped(p);
    }

    public void HandlePressed(Point point)
    {
        PointF p = FromDisplay(point);
        OnPressed(p);
    }

    public void HandleMoved(TouchActionEventArgs args)
    {
        // Moves are passed on without conversion, so the subclass gets the raw event args.
        OnMoved(args);
    }

    public void HandleLongPress(Point point)
    {
        PointF p = FromDisplay(point);
        OnLongPress(p);
    }

    public void HandleReleased()
    {
        OnReleased();
    }

    public SKPoint ToDisplay(PointF location)
    {
        return new SKPoint((float)location.X * ScaleDataX.Value + CanvasTranslation.X, (float)location.Y * ScaleDataY.Value + CanvasTranslation.Y);
    }

    public PointF FromDisplay(Point point)
    {
        PointF p = new PointF((float)point.X * Density, (float)point.Y * Density);
        return FromDisplay(p);
    }

    private PointF FromDisplay(PointF p)
    {
        float x = (p.X - CanvasTranslation.X) / ScaleDataX.Value;
        float y = (p.Y - CanvasTranslation.Y) / ScaleDataY.Value;
        return new PointF(x, y);
    }

    private class Scaling
    {
        public float StartX;
        public float StartY;
    }
}
