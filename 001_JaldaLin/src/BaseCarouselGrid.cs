/*
 * Implements a looping horizontal carousel that shows one page at a time, using three recycled
 * page views in an inner grid, with the previous and next views parked one width to either side.
 * Touch events from a TouchEffect go through TouchActionHandler, which filters them, drags the
 * inner grid during a horizontal gesture, and on release calls MovePages to pick the current, next
 * or previous page. ScrollToPage animates the inner grid, then rotates the three view references,
 * updates CurrentPageIndex with wrap-around and renders fresh data into the recycled view.
 * Subclasses supply LastPageIndex and GetPageData, and can hook the touch, tap, swipe and
 * long-press steps.
 */
#nullable enable
namespace JaldaLin;

public abstract class BaseCarouselGrid<TPageData, TPageView> : Grid, ISizeAllocatedMixinClient where TPageView : BaseCarouselPage<TPageData>, new()
{
    private readonly SizeAllocatedMixin _sizer;

    private double _minMoveDeltaX = 20;
    /// <summary>
    /// Distance needed to change page, as a twentieth of the width: a 400-wide grid needs 20 units,
    /// and anything shorter snaps back.
    /// </summary>
    protected double _minMoveToScrollPageDeltaX => Width / 20;

    private int _tapDistance = 15;
    private int _maxTapTouchEventsCount = 15;

    private int CheckSwipeTickCount = 80;
    /// <summary>
    /// Also the minimum gesture age in MoveHandler, so dragging starts no sooner than the
    /// touch-down callback.
    /// </summary>
    private int TryTouchDownTickCount = 100;

    protected string CarouselGridAnimation = "CarouselGridAnimation";
    protected string EndArrangeAnimation   = "EndArrangeAnimation";
    protected string StartArrangeAnimation = "StartArrangeAnimation";

    /// <summary>
    /// The three views are never recreated; ScrollToPage swaps these references so the view leaving
    /// on one side is reused on the other.
    /// </summary>
    protected TPageView     _prevPage;
    protected TPageView     _currentPage;
    protected TPageView     _nextPage;
    private long            _arrangeTouchId;

    protected Grid          _mainLayout;

    protected bool          _isArranging;
    private bool            _initialized;
    protected double        _moveDeltaX;
    private double          _moveDeltaY;
    protected bool          _moveEnabled;

    private int             _moveCounter;
    private int             _startTickCount;
    protected int           _gestureTickCount => Environment.TickCount - _startTickCount;

    /// <summary>
    /// Latest event of any type, read by TrySwipe after its delay and by LongPressHandler, so both
    /// see the finger's current position rather than the press.
    /// </summary>
    protected TouchActionEventArgs? _touch;
    protected bool          _isSwipe;

    protected bool          _scrollToPageProcess;

    /// <summary>
    /// Each press bumps _touchCounter; _lastTouchIndex records the last press accepted, which lets
    /// the guard below drop a new gesture that starts while the page animation runs.
    /// </summary>
    protected int          _touchCounter;
    private int           _lastTouchIndex = 0;

    public abstract int LastPageIndex {get;}
    protected abstract TPageData GetPageData(int pageIndex);

    protected virtual int  CurrentPageIndex    {get;set;}

    public bool ArrangeMode {get;set;}

    public BaseCarouselGrid()
    {
        _sizer = new(this, 20);

        IsClippedToBounds = true;

        var touch                  = new TouchEffect(true);
        touch.TouchAction         += TouchActionHandler;
        touch.LongPress           += LongPressHandler;

        _prevPage                  = new TPageView();
        _currentPage               = new TPageView();
        _nextPage                  = new TPageView();

        InitPage(_prevPage);
        InitPage(_currentPage);
        InitPage(_nextPage);

        // Provisional offsets until the first size allocation, when UpdateTranslations repositions
        // the pages by the grid's own Width.
        _prevPage.TranslationX     = -SelmerelSizes.ScreenWidth;
        _nextPage.TranslationX     = SelmerelSizes.ScreenWidth;

        _mainLayout = new Grid
        {
            IsClippedToBounds = false,
            Children =
            {
                _prevPage,
                _currentPage,
                _nextPage
            }
        };

        Effects.Add(touch);

        Children.Add(_mainLayout);

        BackgroundColor = Colors.Transparent;
    }

    public virtual void InitPage(TPageView page)
    {}

    protected virtual void LongPressHandler(Point point)
    {
        if (!ArrangeMode)
            return;

        // Pins handling to this finger: the guard in TouchActionHandler drops events with any
        // other touch id, and TrySwipe is skipped while arranging.
        _isArranging = true;
        _arrangeTouchId = _touch!.Id;
    }

    private void TouchActionHandler(object? sender, TouchActionEventArgs args)
    {
        _touch = args;

        if (args.Type == TouchActionType.Pressed)
        {
            _touchCounter++;
        }

        // Drops the event when a newer press arrives mid-animation, when another finger moves
        // during arranging, for the rest of a gesture already handled as a swipe, or while the
        // end-arrange animation runs.
        if (this.AnimationIsRunning(CarouselGridAnimation) && _touchCounter > _lastTouchIndex ||
            (_isArranging && _arrangeTouchId != args.Id) || (_isSwipe && args.Type != TouchActionType.Pressed) ||
            this.AnimationIsRunning(EndArrangeAnimation))
        {return; }

        switch (args.Type)
        {
            case TouchActionType.Pressed:
            {
                _lastTouchIndex     = _touchCounter;
                _isSwipe            = false;
                _moveDeltaX         = 0;
                _moveDeltaY         = 0;
                _moveCounter        = 0;
                _scrollToPageProcess= false;
                _startTickCount     = Environment.TickCount;

                // A subclass can return false to stop this gesture from dragging pages.
                _moveEnabled        = TouchBegin(args);

                // Both start timers without awaiting: the swipe check fires after 80 ms, the
                // touch-down callback after 100 ms and only if no swipe was found.
                TrySwipe();
                TryTouchDown( args);
            }
            break;

            case TouchActionType.Moved:
            {
                _moveCounter++;
                    
                _moveDeltaX += args.Delta.X;
                _moveDeltaY += args.Delta.Y;

                // The direction is locked once, on the fourth move: dragging stays allowed only if
                // the horizontal total beats 1.5 times the vertical, e.g. dx 30, dy 15 passes
                // (22.5 < 30) while dy 25 fails (37.5).
                if (_moveCounter == 4)
                {
                    _moveEnabled = _moveEnabled && Math.Abs(_moveDeltaY) * 1.5 < Math.Abs(_moveDeltaX);
                }               

                MoveHandler(args);
            }
            break;

            case TouchActionType.Released:
            case TouchActionType.Cancelled:
            {
                TouchEnded();
                // A tap needs under 15 units of travel on each axis and fewer than 15 move events;
                // TouchEnded has already settled any page motion first.
                var isTap = Math.Abs(_moveDeltaX) < _tapDistance 
                          && Math.Abs(_moveDeltaY) < _tapDistance 
                          && _moveCounter          < _maxTapTouchEventsCount;
                TouchUpHandler(args, isTap);
                if (isTap)
                {
                    TapHandler(args);
                }
            }
            break;
        }
    }

    protected virtual bool TouchBegin(TouchActionEventArgs args) => true;

    protected virtual async void TryTouchDown(TouchActionEventArgs args)
    {
        await Task.Delay(TryTouchDownTickCount);

        if (_isSwipe)
        {
            return;
        }

        TouchDownHandler(args);
    }

    protected async void TrySwipe()
    {
        if (LastPageIndex == 0 || _isArranging)
            return;

        await Task.Delay(CheckSwipeTickCount);

        // A swipe is a quick flick, judged on straight-line distance from the start point plus a
        // mostly horizontal offset.
        var deltaX = _touch!.StartPoint.Distance(_touch.Location);

        _isSwipe = deltaX > _minMoveToScrollPageDeltaX && Math.Abs(_touch.Offset.X) > Math.Abs(_touch.Offset.Y);

        if (_isSwipe)
        {
            SwipeHandler(_touch);
        }
    }

    protected virtual void SwipeHandler(TouchActionEventArgs args)
    {
        // The accumulated delta is negated to match the sign of the layout offset that MoveHandler
        // builds by subtracting each Delta.X.
        MovePages(-_moveDeltaX);
    }

    protected bool IsLatched(TouchActionEventArgs args)
    {
        return false;
    }

    protected virtual void MoveHandler(TouchActionEventArgs args)
    {
        // Dragging needs more than one page, 20 units of travel, four moves, a horizontal lock and
        // 100 ms of gesture age, so taps and vertical scrolls leave the pages still.
        if (_isArranging || Math.Abs(_moveDeltaX) < _minMoveDeltaX || _moveCounter < 4 || !_moveEnabled 
            || _gestureTickCount < TryTouchDownTickCount || LastPageIndex == 0)
        {
            return;
        }

        _mainLayout.TranslationX -= args.Delta.X;
    }

    protected virtual void TouchEnded()
    {
        if (LastPageIndex == 0)
            return;

        // The inner grid's drag offset decides where the pages settle.
        MovePages(_mainLayout.TranslationX);
    }

    private void MovePages(double deltaX)
    {
        // Zero means nothing was dragged and nothing happens; a small nonzero offset snaps back;
        // beyond the threshold, negative moves to the next page and positive to the previous.
        if (Math.Abs(deltaX) < _minMoveToScrollPageDeltaX && deltaX != 0)
        {
            ScrollToPage(_currentPage, ScrollTo.Current);
            return;
        }

        if (deltaX < 0)
        {
            ScrollToPage(_nextPage, ScrollTo.Next);
        }

        if (deltaX > 0)
        {
            ScrollToPage(_prevPage, ScrollTo.Prev);
        }
    }

    protected virtual void ScrollToPage(BaseCarouselPage<TPageData> page, ScrollTo scrollToPage, Action? finished = null, bool fromPageCreation = false)
    {
        // Slides the inner grid to the opposite of the target's offset, e.g. the next page at
        // +Width sends it to -Width, over 400 ms with 16 ms steps.
        var animation = new Animation(f => _mainLayout.TranslationX = f , _mainLayout.TranslationX, -page.TranslationX);
        animation.Commit(this, CarouselGridAnimation, 16, 400, Easing.CubicOut, (d, b) =>
        {
            // Snapping back needs no rotation, since the current page already sits at offset 0.
            if (scrollToPage == ScrollTo.Current)
            {
                return;
            }

            var prevGridPage = _prevPage;
            var curGridPage = _currentPage;
            var nextGridPage = _nextPage;

            switch (scrollToPage)
            {
                case ScrollTo.Next:
                {
                    // The old previous view, now offscreen, is recycled as the new next view and
                    // gets new data.
                    _prevPage           = curGridPage;
                    _currentPage        = nextGridPage;
                    _nextPage           = prevGridPage;

                    CurrentPageIndex++;

                    // Wraps past the end, e.g. LastPageIndex 4 and CurrentPageIndex 4 become 0,
                    // and the new next page is 1.
                    if (CurrentPageIndex > LastPageIndex)
                    {
                        CurrentPageIndex = 0;
                    }
                    var data            = GetPageData(NextPageIndex);
                    _nextPage.RenderData(data, NextPageIndex);
                }
                break;

                case ScrollTo.Prev:
                {
                    _prevPage           = nextGridPage;
                    _currentPage        = prevGridPage;
                    _nextPage           = curGridPage;

                    CurrentPageIndex--;

                    if (CurrentPageIndex < 0)
                    {
                        CurrentPageIndex = LastPageIndex;
                    }

                    var data            = GetPageData(PrevPageIndex);                        
                    _prevPage.RenderData(data, PrevPageIndex);
                }
                break;
            }

            // Resets offsets so the new current page sits at 0 with the inner grid at 0; on screen
            // it stays where the animation left it.
            UpdateTranslations();

            _scrollToPageProcess = false;

            finished?.Invoke();

        });
    }

    /// <summary>
    /// Wraps to 0 after LastPageIndex; with LastPageIndex 0 both neighbour indices are 0.
    /// </summary>
    protected int NextPageIndex
    {
        get
        {
            var index = CurrentPageIndex + 1;
            if (index > LastPageIndex)
                index = 0;
            return index;
        }
    }

    protected int PrevPageIndex
    {
        get
        {
            var index = CurrentPageIndex - 1;
            if (index < 0)
                index = LastPageIndex;
            return index;
        }
    }

    /// <summary>
    /// The side pages are hidden while they jump to the other side, then shown again at their new
    /// offsets.
    /// </summary>
    private async void UpdateTranslations()
    {
        _prevPage.IsVisible     = false;
        _nextPage.IsVisible     = false;

        _prevPage.TranslationX  = -Width;
        _currentPage.TranslationX =  0;
        _nextPage.TranslationX  = Width;
        _mainLayout.TranslationX =  0;

        _prevPage.IsVisible     = true;
        _nextPage.IsVisible     = true;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        _sizer.OnSizeAllocated();
    }

    protected virtual void RefreshPages(bool isArrangeProcess = false)
    {
        var data                = GetPageData(CurrentPageIndex);
        var nextPageData        = GetPageData(NextPageIndex);
        var prevPageData        = GetPageData(PrevPageIndex);

        // Only the current page learns about the arrange process; neighbours render normally.
        _currentPage.RenderData(data,  CurrentPageIndex, isArrangeProcess);
        _nextPage.RenderData(nextPageData, NextPageIndex);
        _prevPage.RenderData(prevPageData, PrevPageIndex);
    }

    void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
    {
        // Runs the first layout only once; UpdatePagePositions sets the flag, so later size
        // changes are ignored here.
        if (_initialized)
            return;

        UpdatePagePositions();
    }

    protected virtual void UpdatePagePositions()
    {
        UpdateTranslations();
        RefreshPages(false);

        if (!_initialized)
            Opacity = 1;

        _initialized = true;
    }

    double ISizeAllocatedMixinClient.Height => Height;

    protected enum ScrollTo
    {
        Current, Next, Prev
    }

    protected virtual void TapHandler(TouchActionEventArgs args)
    { }

    protected virtual void TouchUpHandler(TouchActionEventArgs args, bool isTap)
    { }

    protected virtual void TouchDownHandler(TouchActionEventArgs args)
    { }

}
