/*
 * Shows targets as a recycled list of TargetCell rows backed by TargetCellViewModel items.
 * ReloadData rebuilds the whole item source from the data service and adds deleted targets outside
 * arrange mode. The TargetsUpdated subscription made in the constructor patches single rows in
 * place until Dispose removes it. Arrange mode switches sortability and reloads, and each reorder
 * reported by the collection recomputes tile page and position values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;

namespace JaldaLin
{
    public class TargetsListView : ListView, ITargetsView, ITargetsAdminView, IDisposable
    {
        /// <summary>
        /// Holds the current rows for Targets and IdentifyAll; each reload replaces it.
        /// </summary>
        private ObservableListCollection<TargetCellViewModel> _listSource;

        public bool ArrangeMode => Sorting.GetIsSortable(this);
        private IEnumerable<ITarget> Targets => _listSource.Select(vm => vm.Target);

        public TargetsListView() : base(ListViewCachingStrategy.RecycleElementAndDataTemplate)
        {
            Margin = new Thickness(0, 1, 0, 0);
            BackgroundColor = Colors.Transparent;
            HasUnevenRows = true;
            IsGroupingEnabled = false;
            SeparatorColor = Colors.Black;
            SelectionMode = ListViewSelectionMode.None;
            ItemTemplate = new DataTemplate(() => new ViewCell {View = new TargetCell()});

            DataService.Instance.TargetsUpdated += DataServiceTargetUpdatedHandler;
        }

        void IDisposable.Dispose()
        {
            DataService.Instance.TargetsUpdated -= DataServiceTargetUpdatedHandler;
        }

        /// <summary>
        /// Null entries and targets with no row (matched by UniqueId) are skipped, and each update
        /// type refreshes just one row property. An unknown type breaks into an attached debugger
        /// and is otherwise ignored.
        /// </summary>
        private void DataServiceTargetUpdatedHandler(List<ITarget> targets, DataService.TargetUpdateType type)
        {
            if (ItemsSource is not ObservableListCollection<TargetCellViewModel> listSource)
            {
                return;
            }

            foreach (var target in targets)
            {
                if (target == null)
                {
                    continue;
                }

                var vm = listSource.FirstOrDefault(t => t.Target.UniqueId == target.UniqueId);

                if (vm == null)
                {
                    continue;
                }

                switch (type)
                {
                    case DataService.TargetUpdateType.LastProgram:
                        vm.UpdateLastProgram();
                        break;
                    case DataService.TargetUpdateType.Brightness:
                        vm.UpdateDetail();
                        break;
                    case DataService.TargetUpdateType.Selection:
                        vm.IsSelected = target.IsSelected;
                        break;
                    case DataService.TargetUpdateType.Identify:
                        vm.IsIdentifyActive = target.IsIdentifyActive;
                        break;
                    case DataService.TargetUpdateType.Deleted:
                        vm.IsDeleted = target.IsDeleted;
                        break;
                    default:
                        System.Diagnostics.Debugger.Break();
                        break;
                }
            }
        }

        public void RemoveSelectedTargets()
        {
            // ToList fixes the selected targets before DeleteTargets runs; the whole list is then
            // rebuilt.
            var targets = DataService.Instance.GetSelectedTargets().ToList();
            DataService.Instance.DeleteTargets(targets);
            ReloadData();
        }

        public void OnAppeared()
        {
            // Reloads only while no item source exists, that is, on first appearance.
            if (ItemsSource == null)
            {
                ReloadData();
            }
        }

        public void OnDisappearing()
        {
            // Turns identify off for every set row when the view goes away.
            IdentifyAll(false);
        }

        public void StartArrangeMode()
        {
            Sorting.SetIsSortable(this, true);
            ReloadData();
        }

        public void EndArrangeMode()
        {
            Sorting.SetIsSortable(this, false);
            ReloadData();
        }

        public void ReloadData()
        {
            // Cleared first so the list drops the old rows before the new collection is built.
            ItemsSource = null;
            var setsSequence = GetTargets();

            if (!ArrangeMode) // add deleted sets for read only mode
            {
                // Deleted targets are appended after all current ones, so they show at the end in
                // read-only mode and never appear in arrange mode.
                var deleted = DataService.Instance.GetDeletedTargets();
                setsSequence = setsSequence.Concat(deleted);
            }

            // The arrange mode is passed into each row, which is how each cell chooses its
            // tap-area span.
            var targets = setsSequence.Select(target => new TargetCellViewModel(this, target, ArrangeMode)).ToList();
            _listSource = new ObservableListCollection<TargetCellViewModel>(targets);
            _listSource.OrderChanged += UpdateDataPositions;
            ItemsSource = _listSource;
        }

        private IEnumerable<ITarget> GetTargets()
        {
            IEnumerable<ITarget> result = DataService.Instance.GetFilteredAndSortedTargets(null);

            return result;
        }

        /// <summary>
        /// Puts the moved item right after its new predecessor, one slot past it and wrapping at 12
        /// to slot 0 of the next page. A predecessor at page 1, position 11 gives page 2, position
        /// 0; with no predecessor, at index 0, page 0 and position 0 are used. All tile items are
        /// then rearranged from that slot within the configured page count, and the moved target
        /// gets the matching tile position. Any exception breaks into an attached debugger and is
        /// swallowed.
        /// </summary>
        private void UpdateDataPositions(int index)
        {
            try
            {
                int count = Targets.Count();
                var movedTarget = Targets.ElementAt(index);
                var previous = Targets.ElementAtOrDefault(index - 1);
                int page = 0;
                int position = 0;

                if (previous != null)
                {
                    page = previous.Page;
                    position = previous.PagePosition + 1;

                    if (position == 12)
                    {
                        position = 0;
                        page++;
                    }
                }

                int lastPageIndex = SelmerelPref.targets_page_count - 1;

                TilePositionCalc.ArrangeItems(Targets.OfType<ITileItem>(), position, page, lastPageIndex, GridConfiguration.Targets.CellsCount);

                movedTarget.TilePosition = TilePositionCalc.GetTilePosition(page, position, GridConfiguration.Targets.CellsCount);
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void IdentifyAll(bool enabled)
        {
            if (_listSource == null)
            {
                return;
            }

            LightIdentifyHelper.SetIdentifyForTargets(_listSource.Where(vm => vm.Target.Type == TargetTypes.Set).Select(vm => vm.Target), enabled);
        }
    }
}
