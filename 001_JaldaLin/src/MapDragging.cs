/*
 * Turns raw touch events into a long-press drag gesture for side-bar items. A press starts a
 * one-shot 500 ms timer and remembers the press point; moving more than 10 units on either axis
 * first cancels it. When the timer fires, the main thread finds the side-bar item under the press
 * point and raises UnUseTarget if it is already used, otherwise BeginDragging. Whenever no timer
 * is pending, moves raise Dragging and a release raises EndDragging, each carrying whether the
 * point lies over a CanvasGrid. A null _timer separates "waiting for a long press" from "dragging
 * or idle".
 */
using System.Diagnostics;
using System.Threading;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System;

namespace JaldaLin;

public class MapDragging {

    private const string TAG = nameof(MapDragging);

    public event Action<ITarget, double, double> BeginDragging;
    public event Action<double, double, bool> Dragging;
    public event Action<bool> EndDragging;
    public event Action<ITarget> UnUseTarget;

    private readonly MapView _view;
    /// <summary>
    /// Non-null only from a press until the timer fires, the finger moves away, or the touch is
    /// released.
    /// </summary>
    private System.Threading.Timer _timer;
    private Point _longPressPoint;

    public MapDragging(MapView view) {
        Logger.Info(TAG);
        _view = view;
    }

    private MapSideBarItemViewModel GetSideBarItemViewModelAtPoint(double x, double y) {
        var point = new Point(x, y);
        var view = ViewSearchHelper.FindViewUnderPoint<MapSideBarItemView>(_view, point);
        if (view == null) {
            return null;
        }

        var result = view.BindingContext as MapSideBarItemViewModel;
        if (result == null) {
            // Reached when the view under the point is bound to something other than a
            // MapSideBarItemViewModel; null is still returned.
            Debugger.Break();
        }

        return result;
    }

    public bool CanTouch(double x, double y) {
        var point = new Point(x, y);
        var result = GetSideBarItemViewModelAtPoint(x, y) != null;
        Logger.Info(TAG, $"point:{point}, result:{result}");
        return result;
    }

    public void GlobalTouchHandler(TouchActionType type, double x, double y) {
        Logger.Info(TAG, $"type:{type}, x:{x}, y:{y}");
        // Hit-tested for every event, so Dragging and EndDragging both know whether the finger is
        // over the drop canvas.
        var dragTest = DragTest(x, y);
        // A cancelled touch goes down the Released path, so the timer still stops and listeners
        // still get EndDragging.
        if (type == TouchActionType.Cancelled) {
            type = TouchActionType.Released;
        }

        switch (type) {
            case TouchActionType.Pressed:
                // A second press while a timer is pending keeps the first press point.
                if (_timer == null) {
                    _timer = new System.Threading.Timer(TimerLongPressHandler, null, 500, Timeout.Infinite);
                    _longPressPoint = new Point(x, y);
                }
                break;
            case TouchActionType.Moved:
                if (_timer != null) {
                    // DragOut
                    var temX = Math.Abs(x - _longPressPoint.X);
                    var temY = Math.Abs(y - _longPressPoint.Y);
                    // Example: press at (100,100), move to (105,112); temY is 12 > 10, so the
                    // timer is destroyed and no long press happens.
                    if (temX > 10 || temY > 10) {
                        DestroyTimer();
                    }
                } else {
                    Dragging?.Invoke(x, y, dragTest);
                }
                break;
            case TouchActionType.Released:
                // EndDragging is raised on every release, even when no drag ever began.
                DestroyTimer();
                EndDragging?.Invoke(dragTest);
                break;
        }
    }

    private void DestroyTimer() {
        _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        _timer?.Dispose();
        _timer = null;
        _longPressPoint = Microsoft.Maui.Graphics.Point.Zero;
    }

    private void TimerLongPressHandler(object state) {
        // The timer callback runs on a pool thread, so the view search and the event handlers are
        // posted to the main thread.
        var task = new Action(() => {
            var vm = GetSideBarItemViewModelAtPoint(_longPressPoint.X, _longPressPoint.Y);
            if (vm != null) {
                // Check target used
                if (vm.IsUsed) {
                    UnUseTarget?.Invoke(vm.Target);
                }
                else {
                    BeginDragging?.Invoke(vm.Target, _longPressPoint.X, _longPressPoint.Y);
                }
            }
            // Clearing _timer here is what lets later Moved events reach Dragging.
            DestroyTimer();
        });

        MainThread.BeginInvokeOnMainThread(task);
    }

    private bool DragTest(double x, double y) {
        var point = new Point(x, y);
        var target = ViewSearchHelper.FindViewUnderPoint<CanvasGrid>(_view, point);
        var result = target != null;
        Logger.Info(TAG, $"x:{x}, y:{y}, result:{result}");
        return result;
    }

}
