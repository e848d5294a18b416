/*
 * Drives the paged carousel of program tiles. Programs, their pages and the pending new program
 * come from DataService, while the current page and page count are stored in SelmerelPref. A click
 * either places a pending new tile, or releases any latched flash tile, selects ordinary tiles and
 * runs the tile's function. Flash tiles are handled on touch down, pan and touch up instead, and
 * three fields carry latch and touch state between those calls. Inserting or removing a page
 * shifts the stored positions of later pages.
 */
namespace JaldaLin
{
    public class ProgramCarouselTileGrid : CarouselTileGrid<IProgram, ProgramTileView, ProgramTileGridPage>
    {
        private readonly ProgramsTab    _tab;
        /// <summary>
        /// Program taken from DataService while the grid waits for a placement position. GetItems
        /// appends it to the items, OnTileAdded saves it once its tile is added, and ResetNewItems
        /// drops it.
        /// </summary>
        private NewProgram              _newProgram;
        /// <summary>
        /// View of the flash tile latched most recently, cleared whenever it is unlatched; when it
        /// is null, UnLatch falls back to the view of any latched program.
        /// </summary>
        private ProgramTileView         _lastLatchedFlashTile;
        /// <summary>
        /// Flash tile from the latest touch down; touching the same tile again before the delayed
        /// release is done sends a quick release instead of the program.
        /// </summary>
        private ProgramTileView         _lastTouchedFlashTile;

        // determines whether a flash tile was latched before a touch event happened
        private bool                    _tileWasLatched;


        public ProgramCarouselTileGrid(ProgramsTab tab)
        {
            _tab                        = tab;
            // The handler is moved onto the main thread because it updates tile views.
            TapSyncHelper.Changed       += TapSyncHelperChangedHandler;
        }


        protected override void OnWaitNewItemsPositionChanged()
        {
            _tab.UpdateToolbarButtons();
            CoreBanner.Update();
        }


        private void TapSyncHelperChangedHandler()
        {
            MainThread.BeginInvokeOnMainThread(OnTapSyncHelperChanged);
        }


        public override void ReloadData()
        {
            GenerateProgramPages();
            base.ReloadData();
        }


        private void GenerateProgramPages()
        {
            var smallTiles              = GridConfiguration.SmallTiles;
            var currentPage             = CurrentPage;
            var pageCount               = PageCount;

            // DataService gets the current page and page count by reference and may change both.
            // Writing them back goes through the properties below, so SelmerelPref stays in step.
            DataService.Instance.GenerateProgramPages(smallTiles, ref currentPage, ref pageCount);

            CurrentPage                 = currentPage;
            PageCount                   = pageCount;
        }


        protected override GridConfiguration GridConfiguration => GridConfiguration.Programs;


        protected override int CurrentPage
        {
            get                         => SelmerelPref.programs_current_page;
            set                         => SelmerelPref.programs_current_page = value;
        }


        protected override int PageCount
        {
            // With small tiles, the stored count is halved and rounded up; for example, a stored 5
            // reads as 3. The setter applies the difference doubled, so setting 4 when the count
            // reads 3 stores 5 + 2 = 7, which again reads as 4.
            get => GridConfiguration.SmallTiles ? (int)Math.Ceiling(SelmerelPref.programs_page_count / 2.0)
                                                : SelmerelPref.programs_page_count;

            set
            {
                var delta               = value - PageCount;

                if (GridConfiguration.SmallTiles)
                {
                    delta               *= 2;
                }

                var tilesCount          = SelmerelPref.programs_page_count + delta;

                SelmerelPref.programs_page_count  = tilesCount;
                base.PageCount                  = value;
            }
        }


        protected override List<IProgram> GetItems()
        {
            var programs                = DataService.Instance.GetPrograms().ToList();

            // A new program is taken only once per wait; later calls reuse _newProgram, so the
            // pending program is not taken twice.
            if (WaitNewItemsPosition && _newProgram == null)
            {
                _newProgram             = DataService.Instance.TakeNewProgram();
            }

            if (_newProgram != null)
            {
                programs.Add(_newProgram.Program);
            }

            return programs;
        }


        public override void ResetNewItems()
        {
            // Calls TakeNewProgram and discards the result, then forgets the held program, before
            // the base reset.
            DataService.Instance.TakeNewProgram();
            _newProgram                 = null;
            base.ResetNewItems();
        }


        protected override void HandleTileClicked(ProgramTileView tile)
        {
            if (tile.AddMode == true)
            {
                AddNewItems(tile);
            }
            else
            {
                // Any click on a tile other than blackout or tap sync first releases the latched
                // flash tile.
                UnLatch(tile);

                // Flash tiles other than strobe flash are driven by touch down and up, so a click
                // does nothing more for them.
                if (tile.IsFlash && tile.Program.FunctionType != ProgramFunction.StrobeFlash)
                {
                    return;
                }

                if (tile.Program.EffectId >= 101 && tile.Program.EffectId <= 143)
                {
                    SelmerelNavigation.Current.ShowHint(Hint.TapSync);
                }

                // Tap sync, blackout and strobe flash tiles run their function without becoming
                // the selected tile.
                var isSpecialTile       = tile.Program.FunctionType == ProgramFunction.TapSync ||
                                          tile.Program.FunctionType == ProgramFunction.Blackout    ||
                                          tile.Program.FunctionType == ProgramFunction.StrobeFlash;

                if (!isSpecialTile && tile.IsFlash)
                {
                    return;
                }

                if (!isSpecialTile)
                {
                    SelectTile(tile);
                }

                TransmitProgramHelper.RunTileFunction(tile.Program);
                ShowProgramTileHints(tile.Program);
            }
        }


        private static void ShowProgramTileHints(IProgram program)
        {
            if (program.Position == 0)
            {           // highlight editor button only at the 1. program
                SelmerelNavigation.Current.ShowHint(Hint.UseEditor, HintAnchors.EditorButton);
                return;
            }

            if (program.FunctionType == ProgramFunction.TapSync)
            {
                SelmerelNavigation.Current.ShowHint(Hint.TapSync);

                return;
            }

            // Program tiles with effect id 999 can get two hints: one when talkbackplus is off,
            // and one when not all lights support layers.
            if (program.FunctionType == ProgramFunction.Program && program.EffectId == 999)
            {
                if (!SelmerelPref.talkbackplus)
                {
                    SelmerelNavigation.Current.ShowHint(Hint.LayersTalkback);
                }

                if (!DataService.Instance.AreAllLightsSupportLayers())
                {
                    SelmerelNavigation.Current.ShowHint(Hint.LayersFirmware);
                }
            }
        }


        protected override void OnTileAdded(ProgramTileView tile)
        {
            // The pending program is saved only now, once its tile has been placed, and the field
            // is cleared so it is not saved twice.
            if (_newProgram != null)
            {
                DataService.Instance.SaveNewProgram(_newProgram);
                PassOnControl.OnImportantChanges();
                _newProgram             = null;
            }

            // only the normal-tile is added directly to the page
            if (tile.Program.FunctionType != ProgramFunction.Program)
            {
                return;
            }

            // A placed normal tile is treated as clicked, so it is selected and run at once.
            HandleTileClicked(tile);
        }


        private void OnTapSyncHelperChanged()
        {
            // Persists the new interval, then refreshes the texts of tap sync tiles on the current
            // items.
            SelmerelPref.sp_tap_sync_interval = TapSyncHelper.TapSyncInterval;

            foreach (var program in Items.Where(x => x.FunctionType == ProgramFunction.TapSync))
            {
                GetItemView(program)?.UpdateTexts();
            }
        }


        public void RemoveSelectedTiles()
        {
            DataService.Instance.DeletePrograms(SelectedItems.Select(x => x.Id));
            // The local list drops the same selected programs, so it matches the store without
            // reloading.
            Items                       = Items.Where(x => !x.IsSelected).ToList();
            RefreshPages();
        }


        protected override void SaveData(IEnumerable<IProgram> items)
        {
            DataService.Instance.SavePrograms(items);
        }


        private void SelectTile(ProgramTileView tile)
        {
            // Selection is exclusive: all tiles are deselected first, and only Program tiles
            // become DataService's selected program.
            DeselectAllTiles();

            tile.Program.IsSelected     = true;

            if (tile.Program.FunctionType == ProgramFunction.Program)
            {
                DataService.Instance.SelectProgram(tile.Program);
            }

            tile.RenderItem();
        }


        protected override void TryTouchDown(TouchActionEventArgs args)
        {
            var tile                    = _currentPage.GetTileByLocation(args.Location);
            // Read before the base touch handling runs, because the flash touch-down path may
            // unlatch the tile and hide its earlier state. OnTileTouchUp uses this flag to release
            // a tile that was latched when the touch began.
            _tileWasLatched             = tile?.Program != null && tile.IsLatched;

            base.TryTouchDown(args);
        }


        protected override void OnTileTouchDown(ProgramTileView tile)
        {
            if (!tile.IsFlash)
            {
                return;
            }

            // Keeps the latch state from before this touch, because UnLatch on the next line may
            // clear it; OnTileTouchUp checks it.
            tile.WasLatched                     = tile.IsLatched;

            UnLatch(tile);
            tile.OnTouchDown();

            if (_lastTouchedFlashTile != tile    // last touched tile is never released
                ||
                CoreService.Current.IsDelayedReleaseDone())
            {
                // Program flash tiles send their program only when not latched, and strobe flash
                // tiles send their strobe value.
                if (tile.Program.FunctionType == ProgramFunction.Program && !tile.IsLatched)
                {
                    TransmitProgramHelper.TransmitProgram(tile.Program);
                }
                else if (tile.Program.FunctionType == ProgramFunction.StrobeFlash)
                {
                    TransmitProgramHelper.TransmitStrobe(tile.Program.Strobe);
                }
            }
            else
            {
                TransmitProgramHelper.TransmitReleaseFlash(null, -1);      // quick release
            }
            _lastTouchedFlashTile               = tile;
        }


        private void UnLatch(ProgramTileView tile, bool force = false)
        {
            if (tile.Program == null)
            {
                return;
            }

            // Blackout and tap sync tiles never latch, so touching them leaves any latched
            // tile alone.
            if (tile.Program.FunctionType == ProgramFunction.Blackout ||
                tile.Program.FunctionType == ProgramFunction.TapSync)
            {
                return;
            }

            CancelFadeOut();

            var latchedProgram                  = Items.FirstOrDefault(x => x.IsLatched);

            if (latchedProgram != null)
            {
                latchedProgram.IsLatched        = false;
            }

            if (_lastLatchedFlashTile == null)
            {
                _lastLatchedFlashTile           = GetItemView(latchedProgram);
            }

            if (_lastLatchedFlashTile != null)
            {
                _lastLatchedFlashTile.UnLatch();
                _lastLatchedFlashTile           = null;
                // The release is sent with the touched tile's program and a value of 0, even when
                // the unlatched view belongs to another tile.
                TransmitProgramHelper.TransmitReleaseFlash(tile.Program, 0);
            }
        }


        protected override void OnTileTouchUp(ProgramTileView tile, bool isTap)
        {
            if (tile.Program == null || !tile.IsFlash)
            {
                return;
            }

            // Read as (isTap && IsLatched) || _tileWasLatched. A tap on a latched tile, or any
            // touch that began on a latched tile, unlatches the tile and releases with 0.
            if (isTap && tile.IsLatched || _tileWasLatched) // normal tap
            {
                tile.UnLatch();
                _lastLatchedFlashTile                   = null;
                TransmitProgramHelper.TransmitReleaseFlash(tile.Program, 0);
            }
            else if (!tile.IsLatched || tile.IsLatched && tile.WasLatched) // fast programs
            {
                // A tile that was not latched, or was already latched before this touch, plays its
                // touch-up and releases with its Flash value. A tile latched by panning during
                // this touch matches neither branch and stays latched.
                tile.OnTouchUp();
                TransmitProgramHelper.TransmitReleaseFlash(tile.Program, tile.Program.Flash);
            }
        }


        protected override void OnFlashTilePan(ProgramTileView tile, double deltaY)
        {
            var dy                          = Math.Abs(deltaY);

            if (tile.Program.FunctionType == ProgramFunction.StrobeFlash)
            {
                // The pan distance is truncated, and a strobe is sent only when it lands on a
                // multiple of 10, which adds one log step per 10 units. For example, a pan of 30.4
                // becomes 30 and adds 3 steps; a Strobe below 7 is sent unchanged.
                var flash                   = (int)dy;
                if (flash % 10 == 0)
                {
                    var strobe              = tile.Program.Strobe;
                    if (strobe >= 7)
                    {
                        strobe              = LogStrobeHelper.LinToLog(strobe - 7) + flash / 10;
                        // The log value is clamped to 1..100 before converting back, and the 7
                        // subtracted above is added again.
                        strobe              = LogStrobeHelper.LogToLin(CheckRange(strobe, 100)) + 7;
                    }
                    TransmitProgramHelper.TransmitStrobe(strobe);
                }
            }
            else
            {
                // Other flash tiles latch once the vertical pan reaches half the tile height.
                if (dy >= tile.Height * 0.5 && !tile.IsLatched)
                {           // latch tap only the first time during move
                    LatchTile(tile);
                }
            }
        }


        private void LatchTile(ProgramTileView tile)
        {
            if (Items.FirstOrDefault(x => x.IsLatched) != null)
            {
                UnLatch(tile);
            }

            // Clearing _tileWasLatched stops the next touch up from releasing the tile that has
            // just been latched.
            _tileWasLatched             = false;
            _lastLatchedFlashTile       = tile;
            tile.Latch();
            SelectTile(tile);
        }


        private void CancelFadeOut()
        {
            // Stops a running fade-out on the last touched flash tile; UnLatch calls this before
            // releasing any latched tile.
            if (_lastTouchedFlashTile != null &&  _lastTouchedFlashTile.IsAnimationRunning)
            {
                _lastTouchedFlashTile?.CancelFadeOutAnimation();
            }
        }


        protected override void OnTileLongPress(ProgramTileView tile)
        {
            // Long presses are ignored in arrange mode and on tiles that are not flash tiles.
            if (ArrangeMode)
            {
                return;
            }

            if (tile.IsFlash)
            {
                tile.LongPressHandler();
            }
        }


        public void OnDisappearing()
        {
        }


        protected override void RemoveItems(IEnumerable<IProgram> items)
        {
            DataService.Instance.DeletePrograms(items.Select(x => x.Id));
        }


        public override void OnAppeared()
        {
            base.OnAppeared();
            UpdateScenes();
        }


        private void UpdateScenes()
        {
            if (Items == null || Items.Any() == false)
            {
                return;
            }

            // Scene tiles are re-rendered each time the grid appears; a null or empty item list is
            // skipped.
            foreach (var program in Items.Where(x => x.FunctionType == ProgramFunction.Scene))
            {
                RenderItem(program);
            }
        }


        protected override void OnAddEmptyPage(bool next)
        {
            base.OnAddEmptyPage(next);

            var pages                   = DataService.Instance.GetProgramPages().ToList();

            // With small tiles, the view covers pages CurrentPage and CurrentPage + 1, so
            // inserting after it starts past the second. For example, with CurrentPage 3, next
            // moves pages above 4, and the other direction moves pages from 3 on.
            var position                = GridConfiguration.SmallTiles ? CurrentPage + 1 : CurrentPage;

            var movingPages             = next ? pages.Where(x => x.Position > position).ToList()
                                               : pages.Where(x => x.Position >= CurrentPage).ToList();

            foreach (var page in movingPages)
            {
                // Each moved page shifts by CellsCount / 12 positions, using integer division.
                page.Position           += GridConfiguration.CellsCount / 12;
            }

            DataService.Instance.InsertOrUpdateProgramPages(movingPages);

            GenerateProgramPages();
        }


        protected override void OnRemoveCurrentPage()
        {
            var allPages = DataService.Instance.GetProgramPages();
            // With small tiles, both shown pages, CurrentPage and CurrentPage + 1, are deleted.
            // Later pages then shift back by the same CellsCount / 12 step used when inserting.
            var currentPages = GridConfiguration.SmallTiles
                ? allPages.Where(x => x.Position == CurrentPage || x.Position == CurrentPage + 1)
                : allPages.Where(x => x.Position == CurrentPage);

            DataService.Instance.DeleteProgramPages(currentPages.Select(x => x.Id));
            var movingPages             = allPages.Where(x => x.Position > CurrentPage).ToList();

            foreach (var page in movingPages)
            {
                page.Position           -= GridConfiguration.CellsCount / 12;
            }

            DataService.Instance.InsertOrUpdateProgramPages (movingPages);

            base.OnRemoveCurrentPage();
        }


        private int CheckRange(int value, int limit = 254)
        {
            // Clamps to 1..limit; for example, 120 with limit 100 gives 100, and 0 gives 1.
            return Math.Min(limit, Math.Max(1, value));
        }
    }
}
