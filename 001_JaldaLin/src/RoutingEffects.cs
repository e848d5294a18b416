/*
 * Declares named routing effects for the platform layers and a touch effect that turns raw touch
 * events into clicks, taps and long presses. Touch events enter through TouchEffect.OnTouchAction,
 * which first runs gesture detection, then forwards the event, and, when LockParentScroll is set,
 * turns off scrolling of the nearest enclosing CustomScrollView from press until release or
 * cancel. SelmerelTouch wraps one TouchEffect instance, re-raises its events and attaches it to
 * views. TouchActionEventArgs carries one touch event, with StartPoint filled in by the effect.
 */
using System;
using Microsoft.Maui.Controls;
using Point = Microsoft.Maui.Graphics.Point;

namespace JaldaLin
{
    public class SelmerelRoutingEffect : RoutingEffect
    {
        protected SelmerelRoutingEffect(string name)
        {
        }
    }

    /// <summary>
    /// Each subclass passes its own class name through nameof.
    /// </summary>
    public class SelmerelButtonEffect : SelmerelRoutingEffect
    {
        public SelmerelButtonEffect() : base(nameof(SelmerelButtonEffect))
        {
        }
    }

    public class SelmerelScrollViewEffect : SelmerelRoutingEffect
    {
        public SelmerelScrollViewEffect() : base(nameof(SelmerelScrollViewEffect))
        {
        }
    }

    public class EntryEffect : SelmerelRoutingEffect
    {
        public EntryEffect() : base(nameof(EntryEffect))
        {
        }
    }


    public class TransparentBackgroundEffect : SelmerelRoutingEffect
    {
        public TransparentBackgroundEffect() : base(nameof(TransparentBackgroundEffect))
        {
        }
    }

    public class ListViewSortableEffect : SelmerelRoutingEffect
    {
        public ListViewSortableEffect() : base(nameof(ListViewSortableEffect))
        {
        }
    }

    public class AllowsSelectionEffect : SelmerelRoutingEffect
    {
        public AllowsSelectionEffect() : base(nameof(AllowsSelectionEffect))
        {
        }
    }

    #region TouchEffect

    public class SelmerelTouch
    {
        private readonly TouchEffect _effect;

        /// <summary>
        /// The wrapper's own handlers are subscribed first, so its Clicked and TouchAction events
        /// mirror the effect's.
        /// </summary>
        public SelmerelTouch()
        {
            _effect = new TouchEffect();
            _effect.Clicked += EffectClickedHandler;
            _effect.TouchAction += EffectTouchActionHandler;
        }

        /// <summary>
        /// The callback is added straight to the effect's Clicked, alongside the wrapper's Clicked
        /// event; returning this allows chained calls.
        /// </summary>
        public SelmerelTouch AddClickedHandler(Action clicked)
        {
            _effect.Clicked += clicked;
            return this;
        }

        public SelmerelTouch Attach(View view)
        {
            // The same effect instance is added, so attaching to several views shares one gesture
            // state.
            view.Effects.Add(_effect);
            return this;
        }

        private void EffectTouchActionHandler(object sender, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(sender, args);
        }

        private void EffectClickedHandler()
        {
            Clicked?.Invoke();
        }

        public event EventHandler<TouchActionEventArgs> TouchAction;
        public event Action Clicked;
    }

    public class TouchEffect : SelmerelRoutingEffect
    {
        public bool LockParentScroll { get; set; }
        public event EventHandler<TouchActionEventArgs> TouchAction;
        public event Action Clicked;
        public event Action<Point> Tapped;

        /// <summary>
        /// Delay handed to Throttling.Run before LongPressHandler runs.
        /// </summary>
        private const uint LongPressDelay = 800;

        public TouchEffect(bool withLongPress = false) : base(nameof(TouchEffect))
        {
            // Without long press the token source stays null, and every later long-press step is
            // skipped through the null checks.
            if (withLongPress)
            {
                _longPressCts = new System.Threading.CancellationTokenSource();
            }
        }

        /// <summary>
        /// A release within this distance of the press point counts as a tap: press at (10,10) and
        /// release at (20,20) gives about 14.1, which is a tap; release at (30,10) gives 20, which
        /// is not.
        /// </summary>
        public double TapDistance { get; set; } = 15;

        private Point _startPoint;
        /// <summary>
        /// Holds the scroll view's Scrollable value from before the press, or null when nothing is
        /// locked.
        /// </summary>
        private bool? _scrollEnabled;
        private CustomScrollView _scroll;
        private System.Threading.CancellationTokenSource _longPressCts;
        public event Action<Point> LongPress;
        private bool _isLongPressInvoked;

        public void InvokeClick()
        {
            Clicked?.Invoke();
        }

        /// <summary>
        /// Walks up the Parent chain to the first CustomScrollView and caches it; when none is
        /// found the cache stays null and the walk is repeated on the next call.
        /// </summary>
        private CustomScrollView GetScroll(Element element)
        {
            if (_scroll != null)
            {
                return _scroll;
            }
            if (element == null)
            {
                return null;
            }

            _scroll = element as CustomScrollView ?? GetScroll(element.Parent);
            return _scroll;
        }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            OnTouchEffectAction(args);
            TouchAction?.Invoke(element, args);

            if (!LockParentScroll)
            {
                return;
            }

            var parentScroll = GetScroll(element);
            if (parentScroll == null)
            {
                return;
            }

            if (args.Type == TouchActionType.Pressed)
            {
                // ??= keeps the first saved value, so a second press before release does not
                // record the already-disabled false.
                _scrollEnabled ??= parentScroll.Scrollable;
                parentScroll.Scrollable = false;
            }

            // Without a saved value from a press, there is nothing to restore.
            if (_scrollEnabled == null)
            {
                return;

            }

            if (args.Type == TouchActionType.Cancelled || args.Type == TouchActionType.Released)
            {
                // Restores the value saved at press time and clears it, so the next press saves
                // afresh.
                parentScroll.Scrollable = _scrollEnabled.Value;
                _scrollEnabled = null;
            }

        }

        private void OnTouchEffectAction(TouchActionEventArgs args)
        {
            if (args.Type == TouchActionType.Pressed)
            {
                // Each press resets the start point and the long-press flag, and restarts the
                // long-press timer if enabled.
                _startPoint = args.Location;
                _isLongPressInvoked = false;
                if (_longPressCts != null)
                {
                    Throttling.Run(LongPressDelay, ref _longPressCts, LongPressHandler);
                }
            }

            var inTapReactionZone = args.Location.Distance(_startPoint) <= TapDistance;

            // Every event gets the press position, including moves and the release.
            args.StartPoint = _startPoint;
            if (args.Type == TouchActionType.Moved)
            {
                // Small moves inside the tap zone keep the long press pending; a move beyond
                // TapDistance cancels it.
                if (inTapReactionZone)
                {
                    return;
                }
                _longPressCts?.Cancel();
            }
            if (args.Type == TouchActionType.Released)
            {
                _longPressCts?.Cancel();
                // If the long press already fired, the release does not also count as a click.
                if (_isLongPressInvoked)
                {
                    return;
                }
                if (inTapReactionZone)
                {
                    // Clicked is raised before Tapped, which also receives the release location.
                    Clicked?.Invoke();
                    Tapped?.Invoke(args.Location);
                }
            }
            if (args.Type == TouchActionType.Cancelled)
            {
                _longPressCts?.Cancel();
            }
        }

        private void LongPressHandler()
        {
            // The flag is set before the event runs, so the following release is not taken as a
            // click.
            _isLongPressInvoked = true;
            LongPress?.Invoke(_startPoint);
        }
    }

    #endregion

    /// <summary>
    /// Carries one touch event; StartPoint is not set by the constructor and is filled in by
    /// TouchEffect.
    /// </summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, Point offset, Point delta)
        {
            Id = id;
            Type = type;
            Location = location;
            Offset = offset;
            Delta = delta;
        }

        public long Id { get; set; }
        public TouchActionType Type { get; set; }
        public Point Location { get; set; }
        public Point Offset { get; set; }
        public Point Delta { get; set; }
        public Point StartPoint { get; set; }
    }
}
