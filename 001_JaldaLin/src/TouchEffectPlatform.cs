/*
 * Passes Android touch events from an element's native view to the element's TouchEffect. On
 * attach, it finds the TouchEffect and installs a Listener on the control, or on the container
 * when there is no control. Each event's pointer is turned into a screen position and then into
 * device-independent units relative to the view. That point is sent together with its offset from
 * the press-start point and from the last reported point.
 */
using Android.Views;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using Microsoft.Maui.Platform;
using Platform = Microsoft.Maui.Controls.Platform;
using View = Android.Views.View;

namespace JaldaLin;

public class TouchEffectPlatform : Platform.PlatformEffect
{
    private Listener _listener;
    private View _view;
    private TouchEffect _effect;
    private Microsoft.Maui.Controls.Element _formsElement;
    private Func<double, double> _fromPixels;
    private readonly int[] twoIntArray = new int[2];
    private Point _startPoint;
    private Point _lastPoint;
    #region Overrides
    protected override void OnAttached()
    {
        _view = (View)(Control ?? Container);
        var effect = (TouchEffect?)Element.Effects.FirstOrDefault(e => e is TouchEffect);
        if (effect != null && _view != null)
        {
            _effect = effect;
            _formsElement = Element;
            // FromPixels divides by the display density, so 90 px at density 3 becomes 30.
            _fromPixels = pxls => _view.Context.FromPixels(pxls);
            _listener = new Listener(this);
            _view.SetOnTouchListener(_listener);
        }
    }

    protected override void OnDetached()
    {
        _view.SetOnTouchListener(null);
    }
    #endregion
    
    #region TouchEvents
    private void OnTouch(View sender, MotionEvent motionEvent)
    {
        var index = motionEvent.ActionIndex;
        var id = motionEvent.GetPointerId(index);
        // The view's screen origin plus the event's view-relative coordinates gives a screen
        // position, and ActionIndex picks the pointer that caused the event. The two-int buffer is
        // reused on every event.
        sender.GetLocationOnScreen(twoIntArray);
        var pointerLocation = new Point(twoIntArray[0] + motionEvent.GetX(index), twoIntArray[1] + motionEvent.GetY(index));
        // Only Down, Move, Up and Cancel are reported; other masked actions, such as secondary
        // pointers going down or up, are ignored.
        switch (motionEvent.ActionMasked)
        {
            case MotionEventActions.Down:
                _startPoint = pointerLocation;
                FireEvent(id, TouchActionType.Pressed, pointerLocation);
                break;
            case MotionEventActions.Move:
                FireEvent(id, TouchActionType.Moved, pointerLocation);
                break;
            case MotionEventActions.Up:
                FireEvent(id, TouchActionType.Released, pointerLocation);
                break;
            case MotionEventActions.Cancel:
                FireEvent(id, TouchActionType.Cancelled, pointerLocation);
                break;
        }
    }

    private void FireEvent(int id, TouchActionType actionType, Point pointerLocation)
    {
        // The view's current screen origin is read again so that both the current point and the
        // start point are measured from where the view is now.
        _view.GetLocationOnScreen(twoIntArray);
        var dX = pointerLocation.X - twoIntArray[0];
        var dY = pointerLocation.Y - twoIntArray[1];
        var point = new Point(_fromPixels(dX), _fromPixels(dY));
        var dStart_x = _startPoint.X - twoIntArray[0];
        var dStart_y = _startPoint.Y - twoIntArray[1];
        var pStart = new Point(_fromPixels(dStart_x), _fromPixels(dStart_y));
        // Offsets are the earlier point minus the current one: a start at (10,10) and a current
        // point at (30,25) give a startOffset of (-20,-15).
        var startOffset = new Point(pStart.X - point.X, pStart.Y - point.Y);
        var lastMoveOffset = new Point(_lastPoint.X - point.X, _lastPoint.Y - point.Y);

        // Do not fire moved event, if there are no changes
        if (actionType == TouchActionType.Moved)
        {
            if (lastMoveOffset.X == 0 && lastMoveOffset.Y == 0)
                return;
        }
        _effect.OnTouchAction(_formsElement, new TouchActionEventArgs(id, actionType, point, startOffset, lastMoveOffset));
        // _lastPoint changes only when an event is sent, so skipped Moves do not reset the
        // baseline for lastMoveOffset.
        _lastPoint = point;
    }

    private class Listener : Java.Lang.Object, View.IOnTouchListener
    {
        readonly TouchEffectPlatform _parent;

        public Listener(TouchEffectPlatform parent)
        {
            _parent = parent;
        }

        #region IOnTouchListener implementation

        public bool OnTouch(View sender, MotionEvent e)
        {
            _parent.OnTouch(sender, e);
            // Returning true for Down claims the gesture, so the later events of that gesture
            // reach this listener; for every other action it returns false.
            return e.Action == MotionEventActions.Down;
        }

        #endregion
    }
    #endregion
}
