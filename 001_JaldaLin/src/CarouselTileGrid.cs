/*
 * Shows a paged carousel of grid tiles and lets the user add, drag, throw and remove tiles and
 * pages. Each item's place is one integer TilePosition, cut into pages of
 * GridConfiguration.CellsCount cells. GetPageData slices Items by that range, and TilePositionCalc
 * does the position arithmetic. ReloadData pulls items from the derived class, places a newly
 * added item, grows PageCount and refreshes the three loaded pages. A drag in arrange mode goes
 * through LongPressHandler, MoveHandler (throttled ArrangeProcess, or MovePages near an edge),
 * EndArrangeProcess and EndArrangeAnimate, which share the floating _arrangedTileView and the
 * _itemsToArrange snapshot.
 */
using SkiaSharp;
using System.Diagnostics;
using TouchEventArgs = JaldaLin.TouchActionEventArgs;

namespace JaldaLin;

public abstract class CarouselTileGrid<TItem, TView, TPage> : BaseCarouselGrid<IEnumerable<TItem>, TPage>
    where TItem : ITileItem
    where TView : TileView, new()
    where TPage : TileGridPage<TItem, TView>, new()
{
    #region Properties

    /// <summary>
    /// The setter calls OnWaitNewItemsPositionChanged on every assignment, even when the value does
    /// not change. While true, ReloadData keeps new items out of Items and SetAddMode shows empty
    /// cells.
    /// </summary>
    public bool WaitNewItemsPosition
    {
        get => _waitNewItemsPosition;
        set
        {
            _waitNewItemsPosition = value;
            OnWaitNewItemsPositionChanged();
        }
    }
    /// <summary>
    /// Converts between the derived CurrentPage and the logical page index. With SmallTiles on, two
    /// CurrentPage steps make one index: CurrentPage 5 reads as index 2, and setting index 3 stores
    /// CurrentPage 6.
    /// </summary>
    protected override int CurrentPageIndex
    {
        get
        {
            int currentPage = CurrentPage;
            if (GridConfiguration.SmallTiles)
                currentPage = currentPage / 2;
            return currentPage;
        }
        set
        {
            if (GridConfiguration.SmallTiles)
                value = value * 2;
            CurrentPage = value;
        }
    }
    protected abstract int CurrentPage { get; set; }
    public IEnumerable<TItem> SelectedItems => Items.Where(x => x.IsSelected);
    protected List<TItem> Items { get; set; }
    protected abstract GridConfiguration GridConfiguration { get; }
    TView _arrangedTileView { get; set; }
    /// <summary>
    /// Centre of the floating drag tile in this control's coordinates. Its layout options are
    /// Start, so the translation is its top-left corner. Translation (100, 40) with size 200x160
    /// gives (200, 120).
    /// </summary>
    Point ArrangedLocation => new(
        _arrangedTileView.TranslationX + _arrangedTileView.Width / 2.0,
        _arrangedTileView.TranslationY + _arrangedTileView.Height / 2.0);

    /// <summary>
    /// Uses the explicit PageCount when it is set. Otherwise it falls back to the highest page that
    /// holds a placed item.
    /// </summary>
    public override int LastPageIndex
    {
        get
        {
            if (PageCount > 0)
                return PageCount - 1;
            else
                return _lastPageIndexFromItems;
        }
    }
    /// <summary>
    /// Returns 0 for a null or empty list. Items with TilePosition below 0, such as the tile being
    /// dragged (set to -1), are left out of the maximum.
    /// </summary>
    protected virtual int _lastPageIndexFromItems
    {
        get
        {
            if (!(Items?.Any() ?? false))
                return 0;
            return Items.Where(x => x.TilePosition >= 0).Max(x => x.Page);
        }
    }
    protected virtual int PageCount
    {
        get => _pageCount;
        set
        {
            _pageCount = value;
            // Every page-count change updates the scroll indicator, which counts LastPageIndex + 1
            // boxes.
            _activityIndicator.UpdatePageCount(LastPageIndex + 1);
        }
    }
    /// <summary>
    /// Includes only the views of the three loaded pages (current, next and previous), not every
    /// page.
    /// </summary>
    protected IEnumerable<TView> TileViews => _currentPage.TileViews.Concat(_nextPage.TileViews).Concat(_prevPage.TileViews);

    /// <summary>
    /// Maps each item to the TilePosition it had when a drag or new-item placement began.
    /// ArrangeItems restores these values before each recalculation.
    /// </summary>
    Dictionary<TItem, int> _itemsToArrange { get; set; }
    /// <summary>
    /// True only while the touch that last hit a tile in TouchDownHandler is still the current
    /// touch counter.
    /// </summary>
    protected bool IsTileTouchDown => _touchDownId == _touchCounter;

    #endregion

    #region Externals

    public void SetAddMode(bool value)
    {
        _addMode = value;
        foreach (var item in TileViews)
        {
            item.AddMode = value;
            // An empty cell stays visible in add mode, so it can be tapped as the target for a new
            // item.
            item.IsVisible = value || item.TileItem != null;
            item.RenderItem();
        }
        _addPosition = null;
    }

    protected void AddNewItems(View tile)
    {
        int row = Grid.GetRow(tile) - 1;
        int column = Grid.GetColumn(tile);
        // Converts the tapped grid cell to a cell index on the current page. With 4 columns, a
        // tile at grid row 2, column 1 gives row 1 and index 1*4 + 1 - 1 = 4.
        // UpdateNewItemPosition then uses this _addPosition during the reload below.
        _addPosition = TilePositionCalc.GetTilePosition(CurrentPageIndex, (row * GridConfiguration.Columns + column) - 1, GridConfiguration.CellsCount);
        WaitNewItemsPosition = false;
        ReloadData();
    }

    protected virtual int MaxNewItemsCount => 1;

    public virtual void ReloadData() => ReloadData(false);

    public override void InitPage(TPage page)
    {
        page.InitLayout(GridConfiguration);
    }

    void ReloadData(bool resetNewItems)
    {
        var data = GetItems();
        // Every item that is not in the current list counts as new, wherever it sits in the data.
        var newItems = Items is null ? data : data.Where(x => !Items.Contains(x));
        // A new item is placed and saved only on a reload after the first one, when between 1 and
        // MaxNewItemsCount items are new. For example, 5 known items plus 1 new item qualifies. A
        // first load (Items null) or two new items with the default limit of 1 does not.
        var needSaveNewItems =
            data.Count() >= 1 &&
            newItems.Count() >= 1 &&
            newItems.Count() <= MaxNewItemsCount &&
            Items != null &&
            !WaitNewItemsPosition &&
            !resetNewItems;

        // newItems is a deferred query that reads the Items property each time it runs. Up to the
        // assignment below it compares against the previous list; after it, against the new one.
        var firstNewItem = newItems.FirstOrDefault();

        // Runs while Items still holds the previous list, so the arrange snapshot covers only the
        // items that were already there.
        if (needSaveNewItems)
            UpdateNewItemsPosition(newItems);

        // Parsed as (waiting && non-null) || reset. In either case the new items are held out of
        // Items: while waiting they stay out until a cell is chosen, and on reset they go to
        // RemoveItems.
        if (WaitNewItemsPosition && newItems != null || resetNewItems)
            data = data.Where(x => !newItems.Contains(x)).ToList();

        if (resetNewItems)
            RemoveItems(newItems);
        Items = data;

        if (needSaveNewItems)
            SaveData(Items);

        // PageCount only grows here, so it always covers the highest page that holds an item.
        // Shrinking happens only in RemoveCurrentPage.
        if (PageCount < _lastPageIndexFromItems + 1)
            PageCount = _lastPageIndexFromItems + 1;

        RefreshPages();

        // After items are removed, the current page can lie past the last page. In that case the
        // view moves back one page.
        if (CurrentPageIndex > LastPageIndex)
            ScrollToPage(_prevPage, ScrollTo.Prev, null);

        if (WaitNewItemsPosition && !newItems.Any())
            WaitNewItemsPosition = false;

        SetAddMode(WaitNewItemsPosition);
        _addPosition = null;

        if (needSaveNewItems)
        {
            // GetItemView searches only the three loaded pages, so the view can be null if none of
            // them shows the new item.
            var tile = GetItemView(firstNewItem);
            OnTileAdded(tile);
        }
    }

    protected override void RefreshPages(bool isArrangeProcess = false)
    {
        base.RefreshPages(isArrangeProcess);
        // Resyncs the indicator after every refresh, because LastPageIndex can change with the
        // items.
        _activityIndicator.UpdatePageCount(LastPageIndex + 1);
    }

    public virtual void ResetNewItems()
    {
        WaitNewItemsPosition = false;
        ReloadData(true);
    }

    public virtual void EndArrangeMode()
    {
        if (_isArranging)
            EndArrangeProcess();
        ArrangeMode = false;

        // True if any two items share the same Page and PagePosition. SkipWhile passes over items
        // whose cell is unique, and Any then sees the first duplicate.
        var wrongPageCount = Items.SkipWhile(x => Items.Count(i => i.PagePosition == x.PagePosition && i.Page == x.Page) == 1).Any();
        // -1 marks the item that LongPressHandler lifted. If it is still present, the drag never
        // finished.
        var itemInProcess = Items.Any(x => x.TilePosition == -1);
        // On either inconsistency the method breaks into the debugger and returns without calling
        // SaveData.
        if (wrongPageCount | itemInProcess)
        {
            Debugger.Break();
            return;
        }

        SaveData(Items);
    }

    protected virtual void UpdateNewItemsPosition(IEnumerable<TItem> newItems)
    {
        foreach (var item in newItems)
        {
            UpdateNewItemPosition(item);
        }
    }

    protected virtual void UpdateNewItemPosition(TItem newItem)
    {
        // Only items whose PagePosition is 0 get a computed position. Items with any other
        // PagePosition keep the one they have.
        if (newItem.PagePosition != 0)
            return;

        var position = GetNewItemPosition();

        newItem.TilePosition = position;
        if (_addPosition.HasValue)
            newItem.TilePosition = _addPosition.Value;

        // The next free add position is the cell after this item, wrapping to cell 0 of the
        // following page. With CellsCount 12, an item at PagePosition 11 on page 2 sets the next
        // position to page 3, cell 0.
        var addPagePosition = newItem.PagePosition + 1;
        var addPageIndex = newItem.Page;
        if (addPagePosition == GridConfiguration.CellsCount)
        {
            addPagePosition = 0;
            addPageIndex = newItem.Page + 1;
        }
        _addPosition = TilePositionCalc.GetTilePosition(addPageIndex, addPagePosition, GridConfiguration.CellsCount);

        // Snapshots every existing item so that ArrangeItems can rearrange them from the new
        // item's cell onward.
        _itemsToArrange = Items.ToDictionary(x => x, x => x.TilePosition);
        ArrangeItems(newItem.PagePosition, newItem.Page);
    }

    int GetNewItemPosition()
    {
        int position = 0;
        int pagePosition = -1;
        int pageIndex = CurrentPageIndex;
        // With exactly one selected item on the current page, the new item goes right after it.
        // Otherwise it takes the first empty cell of the current page.
        if (SelectedItems.Count() == 1 && SelectedItems.First().Page == CurrentPageIndex)
        {
            pageIndex = SelectedItems.First().Page;
            pagePosition = SelectedItems.First().PagePosition + 1;
        }
        else
        {
            var currentPageItems = Items
                .Where(x => x.Page == CurrentPageIndex)
                .OrderBy(x => x.PagePosition);
            // The loop runs up to CellsCount inclusive, so on a full page it ends with
            // pagePosition == CellsCount. With 12 cells all filled, pagePosition becomes 12.
            for (int i = 0; i <= GridConfiguration.CellsCount; i++)
            {
                pagePosition = i;
                if (!currentPageItems.Any(x => x.PagePosition == i))
                    break;
            }
        }
        // A position one past the last cell, from a full page or from a selected last cell, is
        // resolved as a tile thrown toward the next page.
        if (pagePosition == GridConfiguration.CellsCount)
            position = TilePositionCalc.GetThrownTilePosition(Items.Cast<ITileItem>(), true, NextPageIndex, PrevPageIndex, LastPageIndex, GridConfiguration.CellsCount, null);
        else
            position = TilePositionCalc.GetTilePosition(pageIndex, pagePosition, GridConfiguration.CellsCount);
        return position;
    }

    public virtual void OnAppeared()
    {
        ReloadAndRender();
    }

    protected void ReloadAndRender()
    {
        ReloadData();
        // Re-renders selected items after the reload, so their views show the selection state
        // again.
        foreach (var item in SelectedItems)
        {
            RenderItem(item);
        }
    }
    #endregion

    #region Internals

    /// <summary>
    /// Width of the edge zone where a dragged tile triggers a page move. It is also the width of
    /// the highlight boxes.
    /// </summary>
    double BorderWidth = 80;
    /// <summary>
    /// Gesture tick count that must pass before a move on a flash tile counts as a pan.
    /// </summary>
    int LatchDelayTickCount = 150;
    readonly BoxView _leftBorder;
    readonly BoxView _rightBorder;
    TView _touchedTile;
    readonly CarouselScrollActivityIndicator _activityIndicator;

    /// <summary>
    /// Environment.TickCount values in milliseconds. They are used in MovePages for its 1500 ms
    /// cooldown and its 500 ms wait after a long press.
    /// </summary>
    int _lastPageMoveTickCount;
    int _longPressTickCount;
    bool _tileWasThrown;
    protected bool _addMode;
    long _touchDownId;
    bool _waitNewItemsPosition;
    protected int? _addPosition;
    /// <summary>
    /// Set when a drop begins and cleared when EndArrangeAnimate completes. It blocks re-entry into
    /// EndArrangeProcess and any page moves in between.
    /// </summary>
    bool _endArrangeProcess;
    /// <summary>
    /// Passed by reference to Throttling.Run by both drag throttles, so the edge and arrange paths
    /// share one token source.
    /// </summary>
    CancellationTokenSource _arrangeCts;
    /// <summary>
    /// Page cell that the dragged tile currently targets. ArrangeProcess recalculates only when
    /// this changes.
    /// </summary>
    int _arrangedPosition;
    int _pageCount;

    protected CarouselTileGrid()
    {
        // Half-transparent edge highlights. They are input-transparent so touches pass through,
        // and hidden until BorderBlink fades one in.
        _leftBorder = new BoxView
        {
            InputTransparent = true,
            IsVisible = false,
            Color = SelmerelColors.White.MultiplyAlpha(0.5f),
            WidthRequest = BorderWidth,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Fill,
        };

        _rightBorder = new BoxView
        {
            InputTransparent = true,
            IsVisible = false,
            Color = SelmerelColors.White.MultiplyAlpha(0.5f),
            WidthRequest = BorderWidth,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Fill,
        };

        Children.Add(_leftBorder);
        Children.Add(_rightBorder);

        _arrangeCts = new CancellationTokenSource();

        // Floating copy of the dragged tile. It is positioned only through TranslationX/Y from the
        // top-left corner.
        _arrangedTileView = new TView
        {
            Margin = 0.0,
            BackgroundColor = SelmerelColors.Black,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start,
            IsVisible = false
        };
        Children.Add(_arrangedTileView);

        _activityIndicator = new CarouselScrollActivityIndicator();
        Children.Add(_activityIndicator);
    }

    /// <summary>
    /// A page covers the half-open range [page * CellsCount, (page + 1) * CellsCount). With 12
    /// cells, page 2 holds positions 24..35, and an item at -1 appears on no page.
    /// </summary>
    protected override IEnumerable<TItem> GetPageData(int pageIndex) => Items.Where(x =>
        x.TilePosition >= pageIndex * GridConfiguration.CellsCount &&
        x.TilePosition < (pageIndex + 1) * GridConfiguration.CellsCount);

    protected override void TouchDownHandler(TouchEventArgs args)
    {
        var tile = _currentPage.GetTileByLocation(args.Location);
        // Ignores empty cells. In arrange mode it also ignores non-flash tiles, because && binds
        // tighter than ||.
        if (tile?.TileItem is null || !tile.TileItem.IsFlash && ArrangeMode)
            return;
        _touchDownId = _touchCounter;
        OnTileTouchDown(tile);
    }

    /// <summary>
    /// Uses the start point, so the tile under the initial press is the one reported. The 100 ms
    /// delay lets a swipe or a newer touch cancel the tap through _isSwipe or IsTileTouchDown.
    /// </summary>
    protected override async void TouchUpHandler(TouchEventArgs args, bool isTap)
    {
        var tile = _currentPage.GetTileByLocation(args.StartPoint);
        if (tile?.TileItem is null)
            return;

        await Task.Delay(100);
        if (IsTileTouchDown && !_isSwipe)
            OnTileTouchUp(tile, isTap);
    }

    protected override async void LongPressHandler(Point point)
    {
        var tile = _currentPage.GetTileByLocation(point);
        if (tile is null || !tile.IsVisible)
            return;

        OnTileLongPress(tile);
        // The hook fires for every visible tile. A drag starts only in arrange mode while the main
        // layout is not shifted by a scroll.
        if (!ArrangeMode || _mainLayout.TranslationX != 0)
            return;

        // The pressed item is left out of the snapshot, so each arrange pass lays out the other
        // items around it.
        _itemsToArrange = Items
            .Where(x => x.TilePosition != tile.TileItem.TilePosition)
            .ToDictionary(x => x, x => x.TilePosition);

        _tileWasThrown = false;
        _longPressTickCount = Environment.TickCount;

        _arrangedTileView.WidthRequest = tile.Width;
        _arrangedTileView.HeightRequest = tile.Height;
        _arrangedTileView.TranslationX = tile.X;
        _arrangedTileView.TranslationY = tile.Y;
        _arrangedTileView.TileItem = tile.TileItem;
        _arrangedPosition = tile.TileItem.PagePosition;

        await Task.Delay(20);
        _arrangedTileView.IsVisible = true;

        // Lifts the floating tile over 250 ms: scale goes from 1 to 1.1 and opacity from 1 to 0.8.
        var animation = new Animation(f =>
        {
            _arrangedTileView.Scale = 1 + 0.10f * f;
            _arrangedTileView.Opacity = 1 - 0.20f * f;
        }, 0, 1);
        var touchID = _touch.Id;
        animation.Commit(this, StartArrangeAnimation, 16, 250, Easing.CubicOut, async (d, b) =>
        {
            // If the finger was lifted, or a different touch began during the lift animation, the
            // drag is ended here. TouchEnded may have found no drag yet to end.
            await Task.Delay(400);
            bool touchActive = _touch.Type == TouchActionType.Pressed || _touch.Type == TouchActionType.Moved;
            if (_isArranging && (!touchActive || touchID != _touch.Id))
                EndArrangeProcess();
        });

        await Task.Delay(20);
        tile.IsVisible = false;

        // -1 takes the dragged item out of every page range and the last-page calculation until
        // the drop assigns its position.
        tile.TileItem.TilePosition = -1;
        base.LongPressHandler(point);
    }

    protected override bool TouchBegin(TouchEventArgs args)
    {
        if (ArrangeMode)
            return true;
        var tile = _currentPage.GetTileByLocation(args.Location);
        if (tile?.TileItem is null)
            return true;
        _touchedTile = tile;
        // Returns false only for a flash tile outside arrange mode. Every other start returns
        // true.
        return !tile.TileItem.IsFlash;
    }

    protected override void MoveHandler(TouchEventArgs args)
    {
        base.MoveHandler(args);
        // Fades in the page indicator once a horizontal move passes the scroll threshold, when
        // there is more than one page and no tile drag is active.
        if (_moveEnabled && _moveDeltaX > _minMoveToScrollPageDeltaX && _activityIndicator.Opacity == 0 && LastPageIndex != 0 && !_isArranging)
            _activityIndicator.FadeTo(1, 150, Easing.CubicOut);

        if (!ArrangeMode && _touchedTile?.TileItem != null && _touchedTile.TileItem.IsFlash &&
            _gestureTickCount > LatchDelayTickCount && !_isSwipe && IsTileTouchDown)
        {
            // Reports the straight-line distance from the touch start, not the last delta.
            var dist = args.StartPoint.Distance(args.Location);
            OnFlashTilePan(_touchedTile, dist);
        }

        if (!ArrangeMode || !_isArranging)
            return;

        _arrangedTileView.TranslationX -= args.Delta.X;
        _arrangedTileView.TranslationY -= args.Delta.Y;

        // The tile's centre within 80 units of either side schedules a page move every 20 ms.
        // Anywhere else, it schedules a reorder throttled to 200 ms.
        if (ArrangedLocation.X < BorderWidth ||
            ArrangedLocation.X > _mainLayout.Width - BorderWidth)
            Throttling.Run(20, ref _arrangeCts, MovePages);
        else
            Throttling.Run(200, ref _arrangeCts, ArrangeProcessThrottled);
    }

    void ArrangeProcessThrottled()
    {
        ArrangeProcess(false);
    }

    async void MovePages()
    {
        // Allows at most one page move per 1500 ms after the first, and none within 500 ms of the
        // long press. The timestamp is set before the remaining checks.
        int passed = Environment.TickCount - _lastPageMoveTickCount;
        int longPressDelay = Environment.TickCount - _longPressTickCount;
        if (_lastPageMoveTickCount > 0 && passed < 1500)
            return;
        if (longPressDelay < 500)
            return;

        _lastPageMoveTickCount = Environment.TickCount;
        bool touchActive = _touch.Type == TouchActionType.Pressed || _touch.Type == TouchActionType.Moved;
        if (!_arrangedTileView.IsVisible || LastPageIndex == 0 || !touchActive || _endArrangeProcess)
            return;

        // Once set, EndArrangeProcess treats the later drop as a throw.
        _scrollToPageProcess = true;
        bool isMoveToPrevPage = ArrangedLocation.X < BorderWidth;

        // Runs after the border highlight. It scrolls only if the tile is still in the same edge
        // zone it was in when the move started, and has not been thrown meanwhile.
        void processPageMove()
        {
            bool moveToEdge =
               !_tileWasThrown &&
               (ArrangedLocation.X < BorderWidth || ArrangedLocation.X > _mainLayout.Width - BorderWidth) &&
               (ArrangedLocation.X < BorderWidth) == isMoveToPrevPage;
            if (!moveToEdge)
                return;

            if (isMoveToPrevPage)
                ScrollToPage(_prevPage, ScrollTo.Prev, null);
            else
                ScrollToPage(_nextPage, ScrollTo.Next, null);
        }

        BorderBlink(processPageMove, 1000);
    }

    async void BorderBlink(Action action = null, uint borderAppearLength = 20)
    {
        bool isMoveToPrevPage = ArrangedLocation.X < BorderWidth;
        var borderView = isMoveToPrevPage ? _leftBorder : _rightBorder;
        borderView.Opacity = 0;
        borderView.IsVisible = true;
        // Any length over 20 gives a 250 ms fade-in and a 500 ms hold before the action. The
        // default 20 gives 20 ms for each.
        borderAppearLength = borderAppearLength > 20 ? 250 : (uint)20;
        await borderView.FadeTo(1, borderAppearLength);
        await Task.Delay(borderAppearLength > 20 ? 500 : 20);

        action?.Invoke();

        await borderView.FadeTo(0, 250);
        borderView.IsVisible = false;
    }

    void ArrangeProcess(bool end)
    {
        if (_arrangedTileView.TileItem is null)
            return;

        // Asks the current page for the cell under the tile's centre. Nothing is rearranged if
        // that cell and the page are both unchanged.
        int position = _currentPage.GetArrangePosition(ArrangedLocation, end);
        bool tilesPositionChanged = position != _arrangedPosition;
        bool pageChanged = _arrangedTileView.TileItem.Page != CurrentPageIndex;
        if (!tilesPositionChanged && !pageChanged)
            return;

        _arrangedPosition = position;
        ArrangeItems(_arrangedPosition, CurrentPageIndex, end);
    }

    void ArrangeItems(int fromPosition, int fromPage, bool end = false)
    {
        if (_itemsToArrange is null)
            return;
        // Restores the drag-start positions first, so each pass starts from the same layout and
        // does not build on the previous pass.
        foreach (var item in _itemsToArrange)
        {
            var tileItem = item.Key;
            tileItem.TilePosition = item.Value;
        }
        var itemsToArrange = _itemsToArrange.Keys.Cast<ITileItem>().ToList();
        foreach (var item in itemsToArrange)
        {
            item.PageOld = item.Page;
        }
        TilePositionCalc.ArrangeItems(itemsToArrange, fromPosition, fromPage, LastPageIndex, GridConfiguration.CellsCount);
        // On the final pass, if any item was pushed onto another page, a page is inserted through
        // DataService and PageCount grows by one. This happens at most once per drop.
        if (end)
        {
            foreach (var item in itemsToArrange)
            {
                if (item.PageOld != item.Page)
                {
                    DataService.Instance.InsertProgramPageAfterArrange(item.Page);
                    PageCount++;
                    break;
                }
            }
        }
        
        foreach (var item in itemsToArrange)
        {
            item.PageOld = -1;
        }
        RefreshPages(true);
    }

    protected override void TouchEnded()
    {
        // A drag in progress is finished here instead of being passed to the base touch handling.
        if (ArrangeMode && _isArranging && _arrangedTileView.TileItem != null)
        {
            EndArrangeProcess();
            return;
        }
        base.TouchEnded();
    }

    async void EndArrangeProcess()
    {
        if (!ArrangeMode || _endArrangeProcess)
            return;
        _endArrangeProcess = true;
        // A drop counts as a throw when the tile's centre lies within a quarter of the tile width
        // of either side, or when a page scroll happened during the drag. With a tile width of
        // 200, that means X < 50 or X > Width - 50.
        bool thrownTileFromEdge =
            ArrangedLocation.X < 0.25 * _arrangedTileView.Width ||
            ArrangedLocation.X > Width - 0.25 * _arrangedTileView.Width ||
            _scrollToPageProcess;
        if (thrownTileFromEdge)
        {
            _tileWasThrown = true;
            BorderBlink(EndArrangeWithThrownTile);
        }
        else
        {
            ArrangeProcess(true);
            // The dropped item takes the targeted cell on the page now shown.
            _arrangedTileView.TileItem.TilePosition = TilePositionCalc.GetTilePosition(CurrentPageIndex, _arrangedPosition, GridConfiguration.CellsCount);
            EndArrangeAnimate(_arrangedPosition);
        }
    }

    async void EndArrangeWithThrownTile()
    {
        bool fromRightBorder = ArrangedLocation.X > Bounds.Center.X;
        var page = fromRightBorder ? _nextPage : _prevPage;
        var scrollToPage = fromRightBorder ? ScrollTo.Next : ScrollTo.Prev;
        // The page maximum is read before and after GetThrownTilePosition. If the maximum grew on
        // a leftward throw, the current index is advanced by one.
        int lastPage = Items.Max(x => x.Page);
        int position = TilePositionCalc.GetThrownTilePosition(Items.Cast<ITileItem>(), fromRightBorder, NextPageIndex, PrevPageIndex, LastPageIndex, GridConfiguration.CellsCount, () =>
        {
            page.FadeTo(0, 100);
        });
        if (!this.AnimationIsRunning(CarouselGridAnimation))
            ScrollToPage(page, scrollToPage, null);
        bool createNewPageFromLeft = Items.Max(x => x.Page) > lastPage && !fromRightBorder;
        if (createNewPageFromLeft)
        {
            CurrentPageIndex++;
        }
        _arrangedTileView.TileItem.TilePosition = position;
        await Task.Delay(500);
        EndArrangeAnimate(_arrangedTileView.TileItem.PagePosition);
    }

    void EndArrangeAnimate(int pagePosition)
    {
        // The view at the target cell is captured before the animation and made visible again when
        // the animation completes.
        var tile = _currentPage.GetTileByPagePosition(pagePosition);
        var position = _currentPage.GetTileLocation(pagePosition);
        var animation = new Animation();
        animation.Add(
            0, 1,
            new Animation(x => _arrangedTileView.TranslationX = x, _arrangedTileView.TranslationX, position.X)
            );
        animation.Add(
            0, 1,
            new Animation(x => _arrangedTileView.TranslationY = x, _arrangedTileView.TranslationY, position.Y)
            );
        animation.Add(
            0, 1,
            new Animation(x => _arrangedTileView.Opacity = x, _arrangedTileView.Opacity, 1)
            );
        animation.Add(
            0, 1,
            new Animation(x => _arrangedTileView.Scale = x, _arrangedTileView.Scale, 1)
            );
        animation.Commit(this, EndArrangeAnimation, 16, 300, Easing.CubicOut, async (d, b) =>
        {
            // The completion handler moves to the item's page, reloads data, restores page opacity
            // after a throw fade, and clears the drag flags. This lets a new drag or drop start.
            CurrentPageIndex = _arrangedTileView.TileItem.Page;
            tile.IsVisible = true;
            ReloadData();
            _activityIndicator.SelectPageBox(CurrentPageIndex);
            _currentPage.Opacity = 1;
            await Task.Delay(20);
            _arrangedTileView.IsVisible = false;
            _arrangedTileView.TileItem = default;
            _isArranging = _endArrangeProcess = false;
        });
    }

    protected override void TapHandler(TouchEventArgs args)
    {
        base.TapHandler(args);
        var tile = _currentPage.GetTileByLocation(args.Location);
        if (tile is null || !tile.IsVisible)
            return;
        HandleTileClicked(tile);
    }

    protected void DeselectAllTiles()
    {
        _currentPage.DeselectAllTiles();
        _prevPage.DeselectAllTiles();
        _nextPage.DeselectAllTiles();
        // Clears the flag on every item, not just those on the three loaded pages.
        foreach (var item in Items)
        {
            item.IsSelected = false;
        }
    }

    public void RenderItem(TItem item) => GetItemView(item)?.RenderItem();

    protected TView GetItemView(TItem item)
    {
        // Searches the current page, then the previous page, then the next page. Returns null if
        // none shows the item.
        TView tile = _currentPage.GetTileView(item);
        if (tile is null)
        {
            tile = _prevPage.GetTileView(item);
            if (tile is null)
                tile = _nextPage.GetTileView(item);
        }
        return tile;
    }

    protected virtual void OnAddEmptyPage(bool next)
    {
        bool isLastEmptyPage = next && CurrentPageIndex == LastPageIndex;
        // Adding after shifts the items on later pages by one page of cells. Adding before shifts
        // the current page as well. With 12 cells, current page 1 and adding after, position 30
        // becomes 42.
        foreach (var item in next ? Items.Where(x => x.Page > CurrentPageIndex).ToList() : Items.Where(x => x.Page >= CurrentPageIndex).ToList())
        {
            item.TilePosition += GridConfiguration.CellsCount;
        }

        // Appending after the last page moves no item, so nothing is saved.
        if (!isLastEmptyPage)
            SaveData(Items);
    }

    public void AddEmptyPage(bool next)
    {
        if (this.AnimationIsRunning(CarouselGridAnimation))
            return;
        PageCount++;
        OnAddEmptyPage(next);

        var pageView = next ? _nextPage : _prevPage;
        pageView.Opacity = 0;
        // Passes fromPageCreation as true. When adding before, the finished callback sets the
        // current index to NextPageIndex before refreshing.
        ScrollToPage(pageView, next ? ScrollTo.Next : ScrollTo.Prev, async () =>
        {
            if (!next)
                CurrentPageIndex = NextPageIndex;
            RefreshPages();
            await Task.Delay(50);
            await pageView.FadeTo(1, 150);
        }, true);
    }

    protected override void ScrollToPage(BaseCarouselPage<IEnumerable<TItem>> page, ScrollTo scrollToPage, Action finished = null, bool fromPageCreation = false)
    {
        this.AbortAnimation("CarouselScrollIndicatorAnimation");
        // Works out the target index only for the indicator. A previous-page target past the last
        // page wraps to 0.
        int pageIndex = CurrentPageIndex;
        if (scrollToPage == ScrollTo.Next)
            pageIndex = NextPageIndex;
        if (scrollToPage == ScrollTo.Prev)
        {
            pageIndex = fromPageCreation ? PrevPageIndex + 1 : PrevPageIndex;
            if (pageIndex > LastPageIndex)
                pageIndex = 0;
        }

        if (LastPageIndex != 0)
        {
            var animation = new Animation();
            // Over 1500 ms, the indicator fades in during the first 150 ms, marks the target box
            // when that fade ends, and fades out from 1050 ms.
            animation.Add(0, 0.1, new Animation(x => _activityIndicator.Opacity = x, _activityIndicator.Opacity, 1, Easing.CubicOut, () =>
            {
                _activityIndicator.SelectPageBox(pageIndex);
            }));
            animation.Add(0.7, 1, new Animation(x => _activityIndicator.Opacity = x, 1, 0, Easing.Linear));
            animation.Commit(this, "CarouselScrollIndicatorAnimation", 16, 1500);
        }

        // fromPageCreation is always passed to the base as false. It only affects the index worked
        // out above.
        base.ScrollToPage(page, scrollToPage, finished, false);
    }

    protected override void UpdatePagePositions()
    {
        base.UpdatePagePositions();
        // Keeps the floating tile and the indicator above the page views after they are
        // repositioned.
        this.RaiseChild(_arrangedTileView);
        this.RaiseChild(_activityIndicator);
    }

    protected virtual void OnRemoveCurrentPage()
    {
        // RemoveItems receives this query while Items still holds the page's items. Later items
        // are shifted back one page, so with 12 cells position 30 becomes 18.
        var itemsToRemove = Items.Where(x => x.Page == CurrentPageIndex);
        RemoveItems(itemsToRemove);
        var nextItems = Items.Where(x => x.Page > CurrentPageIndex).ToList();
        Items = Items.Where(x => x.Page != CurrentPageIndex).ToList();
        foreach (var item in nextItems)
        {
            item.TilePosition -= GridConfiguration.CellsCount;
        }
    }

    public async void RemoveCurrentPage()
    {
        // Asks for confirmation only when the current page holds items. An empty page is removed
        // without asking.
        if (Items.Any(x => x.Page == CurrentPageIndex))
        {
            bool confirm = await SelmerelNavigation.Current.CreateAlert()
                .SetTitle(Localization.Current.grid_remove_page)
                .SetMessage(Localization.Current.grid_remove_not_empty_page_confirmation)
                .DisplayConfirmation();
            if (!confirm)
                return;
        }

        await _currentPage.FadeTo(0, 250);
        OnRemoveCurrentPage();
        if (PageCount > 0)
            PageCount--;
        // When removing the last page leaves the index past the end, the view jumps back to the
        // first page.
        if (CurrentPageIndex > LastPageIndex)
            CurrentPageIndex = 0;
        RefreshPages();
        SaveData(Items);
        await _currentPage.FadeTo(1, 250);
    }

    protected virtual void OnTileTouchDown(TView tile) { }

    protected virtual void OnTileTouchUp(TView tile, bool isTap) { }

    protected virtual void OnTileLongPress(TView tile) { }

    protected virtual void OnFlashTilePan(TView tile, double distance) { }

    protected virtual void HandleTileClicked(TView tile) { }

    protected virtual void OnTileAdded(TView tile) { }

    /// <summary>
    /// Source list for ReloadData. Items is replaced by this list, or by a filtered copy of it.
    /// </summary>
    protected abstract List<TItem> GetItems();

    /// <summary>
    /// Called after a new item is placed, after a valid arrange, after page inserts that move
    /// items, and after a page is removed.
    /// </summary>
    protected abstract void SaveData(IEnumerable<TItem> items);

    /// <summary>
    /// Receives new items discarded by ResetNewItems and the items of a removed page.
    /// </summary>
    protected abstract void RemoveItems(IEnumerable<TItem> items);

    protected abstract void OnWaitNewItemsPositionChanged();

    #endregion
}
