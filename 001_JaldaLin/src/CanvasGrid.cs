/*
 * Hosts a CanvasView in a black, clipped grid and routes input to it. Pinches drive the view's
 * ScaleStart, ScaleRun and ScaleStop sequence. Presses, moves, taps and long presses go to its
 * Handle methods, and touch is ignored while a pinch is active. After each move or zoom,
 * Invalidate refreshes the scroll bars from the view's ratios and translation, then repaints.
 */
using Microsoft.Maui.Graphics;
using System;

namespace JaldaLin;

public class CanvasGrid : Grid
{
    private readonly CanvasView _view;
    private readonly CanvasScrollers _scrollers;

    public bool EditBackground { get; set; }

    public CanvasGrid(CanvasView view)
    {
        IsClippedToBounds = true;
        BackgroundColor = Colors.Black;
        _view = view;
        Children.Add(_view);

        var pinch = new PinchGestureRecognizer();
        pinch.PinchUpdated += PinchUpdatedHandler;
        GestureRecognizers.Add(pinch);

        TouchEffect eff = new(true);
        eff.TouchAction += TouchActionHandler;
        eff.Tapped += TappedHandler;
        eff.LongPress += LongPressHandler;
        Effects.Add(eff);

        // Created after the view is added, so the bars come later than the canvas in the child
        // order.
        _scrollers = new CanvasScrollers(this);
    }

    private void PinchUpdatedHandler(object sender, PinchGestureUpdatedEventArgs e)
    {
        if (e.Status == GestureStatus.Started)
        {
            _view.ScaleStart();
        }
        else if (e.Status == GestureStatus.Running)
        {
            _view.ScaleRun(e.ScaleOrigin, e.Scale);
            Invalidate();
        }
        else if (e.Status == GestureStatus.Canceled || e.Status == GestureStatus.Completed)
        {
            _view.ScaleStop();
        }
    }

    private void TouchActionHandler(object sender, TouchActionEventArgs args)
    {
        // While a pinch is running, single-finger events are dropped so a drag cannot shift the
        // canvas mid-zoom.
        if (_view.IsScaling)
        {
            return;
        }

        if (args.Type == TouchActionType.Pressed)
        {
            _view.HandlePressed(args.Location);
        }
        else if (args.Type == TouchActionType.Moved)
        {
            _view.HandleMoved(args);
            Invalidate();
        }
        else if (args.Type == TouchActionType.Released || args.Type == TouchActionType.Cancelled)
        {
            _view.HandleReleased();
            // Ending the scale state and repainting are posted to the main thread; clearing the
            // scale state also lets later touches through the IsScaling check.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _view.ScaleStop();
                Invalidate();
            });
        }
    }

    private void TappedHandler(Point point)
    {
        _view.HandleTapped(point);
    }

    private void LongPressHandler(Point point)
    {
        _view.HandleLongPress(point);
    }

    public void Invalidate()
    {
        // The scroll bars are updated before the repaint, so both reflect the same scale and
        // translation.
        UpdateScrollBars(_view.CanvasSize.Width, _view.CanvasSize.Height);
        _view.InvalidateSurface();
    }

    private void UpdateScrollBars(double width, double height)
    {
        _scrollers.Update(width, height, _view.RatioX, _view.RatioY, _view.CanvasTranslation);
    }

    public void ChangeScale(bool increase)
    {
        _view.ScaleStart();
        // One step zooms by 10% in or out around the view's center, clamped to the view's limits;
        // for example, scale 2.0 becomes 2.2 on increase and 1.8 on decrease.
        _view.ScaleRun(new Point(0.5f, 0.5f), increase ? 1.1 : 0.9);
        _view.ScaleStop();
        Invalidate();
    }
}
