/*
 * Skia overlay that draws the target being dragged above the map, while touches pass through to
 * the views below. BeginDragging stores the target, OnDragging converts page coordinates to
 * overlay-local ones and repaints, and EndDragging clears the target, repaints empty and returns
 * the target with its last location. The card is drawn with only the Program module, icon size 96,
 * scale 1, and a green border when droppable or gray otherwise.
 */
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Graphics;
using PointF = System.Drawing.PointF;

namespace JaldaLin;

public class MapOverlay : SKCanvasView {

    private const string TAG = nameof(MapOverlay);

    private ITarget _target;
    private PointF _location;
    private bool _droppable;

    public MapOverlay() {
        Logger.Info(TAG);
        EnableTouchEvents = false;
        InputTransparent = true;
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e) {
        base.OnPaintSurface(e);
        Logger.Info(TAG);
        var canvas = e.Surface.Canvas;
        canvas.Clear();
        if (_target == null) {
            return;
        }

        Logger.Info(TAG, $"Target:{_target}");
        // _location is kept in view units and multiplied by CanvasView.Density to get canvas
        // pixels.
        var location = new SKPoint(CanvasView.Density * _location.X, CanvasView.Density * _location.Y);
        var context = new MapDrawContext(canvas, new List< TargetMapModuleType> {
                TargetMapModuleType.Program,
                },
            96,
            1,
            1);
        var color = _droppable
            ? Colors.Chartreuse
            : Colors.Gray;
        MapDraw.DrawTarget(context, _target, location, color);
    }

    public void BeginDragging(ITarget target, double x, double y) {
        Logger.Info(TAG, $"target:{target}");
        if (_target != null) {
            System.Diagnostics.Debugger.Break();
        }

        _target = target;
        // The first frame always shows the border as not droppable.
        OnDragging(x, y, false);
    }

    public (ITarget, PointF) EndDragging() {
        Logger.Info(TAG);
        var target = _target;
        _target = null;
        InvalidateSurface();
        // _location is not reset, so the caller gets where the card was last drawn.
        return (target, _location);
    }

    public void OnDragging(double x, double y, bool droppable) {
        Logger.Info(TAG, $"x:{x}, y:{y}");
        // Moves with no drag in progress are ignored.
        if (_target == null) {
            return;
        }

        var page = UIUtils.GetLocationOnPage(this);
        // Touch coordinates are page-relative, so subtracting the overlay's page position gives
        // overlay-local ones.
        var location = new Point(x - page.X, y - page.Y);
        _location = new PointF((float) location.X, (float) location.Y);
        _droppable = droppable;
        InvalidateSurface();
    }

}
