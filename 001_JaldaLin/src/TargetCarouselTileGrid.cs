/*
 * Lays out targets as tiles on pages in a carousel and handles tile clicks for adding, restoring
 * and selecting. Page count and current page are stored in preferences, and when small tiles are
 * used the stored count is halved for display. Deleted targets are placed on extra pages after the
 * live ones, and those pages are added to the last page index. Removing, restoring and
 * arrange-mode changes all finish by reloading data, which also clears the pending restore.
 */
namespace JaldaLin
{
    public class TargetCarouselTileGrid : CarouselTileGrid<ITarget, TargetTileView, TileGridPage<ITarget, TargetTileView>>,
            ITargetsView, ITargetsGridView, ITargetsAdminView
    {
        private readonly TargetsTab _tab;
        private ITarget? _restoreTarget;

        public TargetCarouselTileGrid(TargetsTab tab)
        {
            _tab = tab;
        }

        protected override void OnWaitNewItemsPositionChanged()
        {
            _tab.UpdateToolbarButtons();
            CoreBanner.Update();
        }

        /// <summary>
        /// Pages that hold only deleted tiles are counted on top of the base index, so the user can
        /// scroll to them.
        /// </summary>
        public override int LastPageIndex => base.LastPageIndex + VirtualPageCount;

        protected override GridConfiguration GridConfiguration => GridConfiguration.Targets;
        protected override int CurrentPage { get => SelmerelPref.targets_current_page; set => SelmerelPref.targets_current_page = value; }
        protected override int PageCount
        {
            // With small tiles the stored count is halved and rounded up, so a stored 5 shows as 3
            // pages.
            get => GridConfiguration.SmallTiles ? (int)Math.Ceiling(SelmerelPref.targets_page_count / 2d) : SelmerelPref.targets_page_count;
            set
            {
                // The change is doubled for small tiles before it is stored: going from 3 to 4
                // shown pages adds 2 to the stored count.
                var pagesToAdd = value - PageCount;
                if (GridConfiguration.SmallTiles) pagesToAdd *= 2;
                base.PageCount = SelmerelPref.targets_page_count += pagesToAdd;
            }
        }
        protected override int MaxNewItemsCount => int.MaxValue;

        /// <summary>
        /// This is the highest page among live targets that have a positive position, or 0 when
        /// there are none.
        /// </summary>
        protected override int _lastPageIndexFromItems =>
            Items.Where(x => x is { IsDeleted: false, Position: > 0 }).Any()
            ? Items.Where(x => !x.IsDeleted && x.Position > 0).Max(x => x.Page)
            : 0;

        /// <summary>
        /// The number of distinct non-zero pages that hold deleted targets.
        /// </summary>
        private int VirtualPageCount => Items.Where(x => x.IsDeleted && x.Page != 0).Select(x => x.Page).Distinct().Count();

        protected override List<ITarget> GetItems() => DataService.Instance.GetTargets().ToList();

        public override void ReloadData()
        {
            base.ReloadData();
            _restoreTarget = null;
        }

        protected override void UpdateNewItemPosition(ITarget newItem)
        {
            // A target that is no longer deleted after a restore is positioned, and the view jumps
            // to its page.
            if (_restoreTarget != null && !_restoreTarget.IsDeleted)
            {
                base.UpdateNewItemPosition(newItem);
                CurrentPageIndex = newItem.Page;
            }
            else if (_addMode)
            {
                // In add mode, the position is reset to 0 before the base class places the new
                // item.
                newItem.TilePosition = 0;
                base.UpdateNewItemPosition(newItem);
            }
        }

        protected override void RefreshPages(bool isArrangeProcess = false)
        {
            var deletedItems = Items?.Where(t => t.IsDeleted);
            if (deletedItems.Any())
            {
                // Deleted tiles start on the page after the last live page, or on page 0 when no
                // live targets remain.
                var pageBeforeEndOfPages = Items.Where(t => !t.IsDeleted).Any() ? PageCount - 1 : -1;
                var currentPageIndex = pageBeforeEndOfPages + 1;
                var cellInPageCounter = 0;
                foreach (var item in deletedItems)
                {
                    // Deleted tiles fill the cells in order, moving to a new page after CellsCount
                    // items; with 3 pages and 12 cells, 14 deleted targets take page 3 and 2 cells
                    // of page 4.
                    item.TilePosition = TilePositionCalc.GetTilePosition(currentPageIndex, cellInPageCounter, GridConfiguration.CellsCount);
                    cellInPageCounter++;
                    if (cellInPageCounter == GridConfiguration.CellsCount)
                    {
                        cellInPageCounter = 0;
                        currentPageIndex++;
                    }
                }
            }
            base.RefreshPages(isArrangeProcess);
        }

        public void RemoveSelectedTargets()
        {
            foreach (var page in Items.Select(x => x.Page).Distinct())
            {
                // A page where every target is selected will be empty, so the page count drops and
                // the tiles on later pages move up by one page of cells.
                if (!Items.Where(x => !x.IsSelected).Any(x => x.Page == page))
                {
                    PageCount--;
                    foreach (var pp in Items.Where(x => x.Page > page))
                    {
                        pp.TilePosition -= GridConfiguration.CellsCount;
                    }
                }
            }
            var targetsToDelete = DataService.Instance.GetSelectedTargets().ToList();
            DataService.Instance.DeleteTargets(targetsToDelete);
            // The selected items are dropped locally as well before the reload.
            Items = Items.Where(x => !x.IsSelected).ToList();
            ReloadData();
        }

        public void StartArrangeMode()
        {
            ArrangeMode = true;
            ReloadData();
        }

        public override void EndArrangeMode()
        {
            base.EndArrangeMode();
            ReloadData();
        }

        protected override void HandleTileClicked(TargetTileView tile)
        {
            // An add tile adds items, a deleted tile restores its target, and any other tile
            // changes the selection and redraws.
            if (tile.AddMode)
            {
                AddNewItems(tile);
            }
            else if (tile.IsDeleted)
            {
                RestoreTarget(tile.Target);
            }
            else
            {
                var selected = DataService.Instance.SelectTarget(tile.Target).ToList();
                ReloadAndRender();
            }
        }

        private void RestoreTarget(ITarget target)
        {
            // The target is remembered so that UpdateNewItemPosition can move the view to its page
            // once it is no longer deleted.
            _restoreTarget = target;
            SetRestorer.RestoreDeletedTarget(target);
        }

        public void OnDisappearing()
        {
        }

        protected override void SaveData(IEnumerable<ITarget> items) => DataService.Instance.UpdateTargets(items);

        protected override void RemoveItems(IEnumerable<ITarget> items) => DataService.Instance.DeleteTargets(items);
    }
}
