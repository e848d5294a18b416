/*
 * Hosts the targets tab, which shows one of three views (list, grid tiles or map) picked by a
 * stored preference and the map feature flag. Changing mode, filtering or returning from pages
 * that destroy the view all go through DestroyLayout and BuildLayout, which swap the view in row 1
 * of a two-row grid and, in filtered list mode, a filter bar in row 0. The toolbar is rebuilt from
 * which interfaces the current view has (ITargetsAdminView, ITargetsGridView or the map view), so
 * UpdateToolbarButtons must run after each swap or state change. Edit and add actions are sent to
 * the current view or open other pages through SelmerelNavigation.
 */
using System.Collections;

namespace JaldaLin
{
    public class TargetsTab : CoreTab, INavigationDataElement
    {
        ITargetsView _targetsView;

        readonly ToolbarButton _modeButton;
        readonly ToolbarButton _addButton;
        readonly ToolbarButton _editButton;
        readonly ToolbarButton _acceptButton;
        readonly ToolbarButton _filterButton;

        private Grid _layout;
        private TargetFilterBar _filterBar;

        /// <summary>
        /// Reads the stored mode and turns it into one that can be shown right now: an Unknown
        /// value falls back to the older boolean preference (true means List, false means Grid),
        /// Map becomes List while the map feature is off, and any exception while reading gives
        /// Grid.
        /// </summary>
        TargetsViewMode Mode
        {
            get
            {
                try
                {
                    var mode = SelmerelPref.targets_view;
                    // convert from old
                    if (mode == TargetsViewMode.Unknown)
                    {
                        mode = SelmerelPref.targets_tem ? TargetsViewMode.List : TargetsViewMode.Grid;
                    }
                    if (!AppFeatures.Dev.Map && mode == TargetsViewMode.Map)
                    {
                        mode = TargetsViewMode.List;
                    }
                    return mode;
                }
                catch
                {
                    return TargetsViewMode.Grid;
                }
            }
            set
            {
                // The older boolean is written too, so it stays true exactly when List is chosen.
                SelmerelPref.targets_tem = value == TargetsViewMode.List;
                SelmerelPref.targets_view = value;
            }
        }
        /// <summary>
        /// False unless the current view is a grid view that is waiting for a place for new items.
        /// </summary>
        public bool WaitNewItemsPosition
        {
            get
            {
                bool res = false;
                if (_targetsView is ITargetsGridView view)
                {
                    res = view.WaitNewItemsPosition;
                }
                return res;
            }
        }

        /// <summary>
        /// The buttons and the empty two-row layout are made here, but the targets view is built
        /// only on the first OnAppearing.
        /// </summary>
        public TargetsTab()
        {
            _filterButton = new ToolbarButton("toolbar_ic_action_filter.png", false);
            _filterButton.Clicked += FilterHandler;

            _addButton = new ToolbarButton("toolbar_ic_action_new.png", false) { AutomationId = "navbar_add" };
            _addButton.Clicked += AddHandler;

            _editButton = new ToolbarButton("toolbar_ic_action_edit.png", false) { AutomationId = "navbar_edit" };
            _editButton.Clicked += EditHandler;

            _acceptButton = new ToolbarButton("toolbar_ic_action_accept.png", false);
            _acceptButton.Clicked += AcceptHandler;

            _modeButton = new ToolbarButton("icons_list.png", false) { AutomationId = "navbar_mode" };
            _modeButton.Clicked += ModeHandler;

            _layout = new Grid() { RowSpacing = 0 };
            _layout.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            _layout.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            Content = _layout;
        }
        /// <summary>
        /// Filtering is offered only in list mode; after OK the layout is rebuilt so the filter bar
        /// reflects the new filter.
        /// </summary>
        private async void FilterHandler()
        {
            if (Mode != TargetsViewMode.List)
            {
                return;
            }
            var popup = new TargetsFilterPopup();
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }
            RebuildLayout();
        }
        /// <summary>
        /// Clearing the filter also makes sure every target is selected again before the list and
        /// its filter bar are rebuilt.
        /// </summary>
        private void ResetFilter()
        {
            DataService.Instance.TargetFilter.ResetFilter();
            DataService.Instance.EnsureAllTargetsSelected();
            RebuildLayout();
        }

        /// <summary>
        /// With the map feature on, the user picks any of the three modes; otherwise the button
        /// toggles, with List going to Grid and any other mode going to List.
        /// </summary>
        private async void ModeHandler()
        {
            if (AppFeatures.Dev.Map)
            {
                await SelmerelNavigation.Current.CreateActionSheet()
                    .SetTitle("View mode")
                    .AddCancel()
                    .AddItem("Grid", () => { SetMode(TargetsViewMode.Grid); })
                    .AddItem("List", () => { SetMode(TargetsViewMode.List); })
                    .AddItem("Map", () => { SetMode(TargetsViewMode.Map); })
                    .Display();
            }
            else
            {
                var newMode = TargetsViewMode.List;
                if (Mode == TargetsViewMode.List)
                {
                    newMode = TargetsViewMode.Grid;
                }
                SetMode(newMode);
            }
        }
        /// <summary>
        /// The mode is saved first because BuildLayout reads Mode to decide what to build.
        /// </summary>
        private void SetMode(TargetsViewMode mode)
        {
            Mode = mode;
            RebuildLayout();
            UpdateToolbarButtons();
        }

        private void RebuildLayout()
        {
            DestroyLayout();
            BuildLayout();
        }
        /// <summary>
        /// Used before pushing another page: in list mode the view is torn down, and OnAppearing
        /// then builds a fresh one when the user returns because _targetsView is null.
        /// </summary>
        private void DestroyLayoutForListMode()
        {
            if (Mode == TargetsViewMode.List)
            {
                DestroyLayout();
            }
        }
        /// <summary>
        /// The view is told it is disappearing (the map view saves here) and disposed (the map view
        /// drops its service handlers) before it is taken out of the layout. The filter bar's reset
        /// handler is also unhooked so an old bar cannot trigger a rebuild.
        /// </summary>
        private void DestroyLayout()
        {
            _targetsView?.OnDisappearing();
            if (_targetsView is IDisposable d)
            {
                d.Dispose();
            }
            if (_targetsView is View v)
            {
                _layout.Children.Remove(v);
            }
            _targetsView = null;

            if (_filterBar != null)
            {
                _filterBar.Layout.ResetClicked -= ResetFilter;
                _layout.Children.Remove(_filterBar.Layout);
                _filterBar = null;
            }
        }
        /// <summary>
        /// The filter bar goes in row 0 only for a filtered list; the targets view always fills row
        /// 1, and the mode button's icon is set for each mode.
        /// </summary>
        private void BuildLayout()
        {
            if (DataService.Instance.TargetFilter.IsFiltered && Mode == TargetsViewMode.List)
            {
                _filterBar = new TargetFilterBar(DataService.Instance.TargetFilter);
                _filterBar.Layout.ResetClicked += ResetFilter;

                _layout.Children_Add(_filterBar.Layout, 0, 0);
            }

            if (Mode == TargetsViewMode.List)
            {
                _targetsView = new TargetsListView();
                _modeButton.Source = ResourceHelper.GetImageSource("program_list_grid.png");
            }
            else if (Mode == TargetsViewMode.Grid)
            {
                _targetsView = new TargetCarouselTileGrid(this);
                _modeButton.Source = ResourceHelper.GetImageSource("program_list.png");
            }
            else
            {
                _targetsView = new TargetsMapView(this);
                _modeButton.Source = ResourceHelper.GetImageSource("program_list_double_grid.png");
            }

            // Each targets view must also be a View for this cast to work.
            View v = (View)_targetsView;

            _layout.Children_Add(v, 0, 1);
            _targetsView.OnAppeared();
        }

        /// <summary>
        /// The first appearance, or one after DestroyLayoutForListMode, builds the view; otherwise
        /// the existing view is only notified.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_targetsView == null)
            {
                RebuildLayout();
            }
            else
            {
                _targetsView.OnAppeared();
            }
            UpdateToolbarButtons();

            SelmerelNavigation.Current.ShowHint(Hint.Targets, _addButton);
            Tiamat.Track(Tiamat.Events.TargetsTab_Appeared);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _targetsView?.OnDisappearing();
        }

        public override IEnumerable<SelmerelImageButton> GetToolbarButtons()
        {
            return
            [
                _filterButton,
                _modeButton,
                _addButton,
                _editButton,
                _acceptButton,
            ];
        }
        /// <summary>
        /// Add is available for admin views or while no map is selected; so a map view with an open
        /// map hides it. Arrange mode shows only accept, and waiting for a new item position hides
        /// every button except filter, which shows only in list mode.
        /// </summary>
        public void UpdateToolbarButtons()
        {
            bool addButtonEnable = false;
            bool arrangeMode = false;
            bool waitNewItemsPosition = false;

            if (_targetsView is ITargetsAdminView)
            {
                addButtonEnable = true;
            }
            if (MapService.Instance.SelectedMap == null)
            {
                addButtonEnable = true;
            }
            if (_targetsView is ITargetsAdminView view)
            {
                arrangeMode = view.ArrangeMode;
            }
            if (_targetsView is ITargetsGridView view2)
            {
                waitNewItemsPosition = view2.WaitNewItemsPosition;
            }

            _modeButton.IsVisible = !arrangeMode && !waitNewItemsPosition;
            _addButton.IsVisible = !arrangeMode && !waitNewItemsPosition && addButtonEnable;
            _editButton.IsVisible = !arrangeMode && !waitNewItemsPosition;
            _acceptButton.IsVisible = arrangeMode && !waitNewItemsPosition;
            _filterButton.IsVisible = Mode == TargetsViewMode.List;
        }

        /// <summary>
        /// Ends arrange mode, then passes the full target list back to DataService so the new order
        /// is stored, and updates the toolbar to leave accept mode.
        /// </summary>
        void AcceptHandler()
        {
            PassOnControl.OnImportantChanges();
            if (_targetsView is ITargetsAdminView view)
            {
                view.EndArrangeMode();
            }
            var targets = DataService.Instance.GetTargets();
            DataService.Instance.UpdateTargets(targets);
            UpdateToolbarButtons();
        }
        /// <summary>
        /// The map view runs its own edit menu. Otherwise the title is the selected target's
        /// localized name when exactly one is selected, and the generic edit title otherwise. Each
        /// entry is added only if the view has the interface it needs, so with no selection an
        /// admin view offers no tile entries.
        /// </summary>
        async void EditHandler()
        {
            if (_targetsView is TargetsMapView map)
            {
                map.TabEditHandler();
                return;
            }

            var list = DataService.Instance.GetSelectedTargets().ToList();
            var count = list.Count;
            var first = list.FirstOrDefault();

            string title = (count == 1) ? Localization.Localize((first as ITileItem)?.Name ?? "") : Localization.Current.grid_edit;

            var alert = SelmerelNavigation.Current.CreateActionSheet().SetTitle(title).AddCancel();

            if (_targetsView is ITargetsAdminView targetsAdminView)
            {
                if (count == 1)
                {
                    alert.AddItem(Localization.Current.grid_edit_tile, () => { EditTarget(first); });
                    alert.AddItem(Localization.Current.grid_remove_tile, () => { targetsAdminView.RemoveSelectedTargets(); });
                }
                else if (count > 1)
                {
                    alert.AddItem(Localization.Current.grid_remove_selected_tiles, () => { targetsAdminView.RemoveSelectedTargets(); });
                }
            }
            if (_targetsView is ITargetsGridView targetsGridView)
            {
                alert.AddItem(Localization.Current.grid_remove_page, () => { targetsGridView.RemoveCurrentPage(); });
                alert.AddItem(Localization.Current.grid_insert_page_left, () => { targetsGridView.AddEmptyPage(false); });
                alert.AddItem(Localization.Current.grid_insert_page_right, () => { targetsGridView.AddEmptyPage(true); });
            }
            if (_targetsView is ITargetsAdminView targetsAdminView2)
            {
                alert.AddItem(Localization.Current.grid_arrange_tiles, () => { targetsAdminView2.StartArrangeMode(); UpdateToolbarButtons(); });
            }
            await alert.Display();
        }
        /// <summary>
        /// A new map is created only when the map view is showing and no map is selected; in other
        /// cases, including a map view with an open map, this goes on to open AddTargetPage.
        /// </summary>
        void AddHandler()
        {
            // map handler
            if (_targetsView is TargetsMapView map && MapService.Instance.SelectedMap == null)
            {
                map.AddMap();
                return;
            }

            if (_targetsView is ITargetsGridView view)
            {
                // The grid view is marked as waiting for a place for the new target until
                // SetAutoPositionForNewTarget clears the flag.
                view.WaitNewItemsPosition = true;
            }

            DestroyLayoutForListMode();
            var page = new AddTargetPage(null);
            SelmerelNavigation.Current.PushAsync(page);
        }
        /// <summary>
        /// Needs a built view: it clears the grid's waiting flag and reloads whichever view is
        /// current.
        /// </summary>
        public void SetAutoPositionForNewTarget()
        {
            if (_targetsView is ITargetsGridView view)
            {
                view.WaitNewItemsPosition = false;
            }
            _targetsView.ReloadData();
        }
        /// <summary>
        /// Targets other than sets go to the rename popup only. For sets, the talkbackplus
        /// preference picks SetEditTalkbackPage at any size; otherwise sets with more than one
        /// member open FlowSetEditPage and single-member sets open SyncSetPage.
        /// </summary>
        void EditTarget(ITarget target)
        {
            ISelmerelPage page;
            // Targets other than sets can only be renamed.
            if (target.Type != TargetTypes.Set)
            {
                EditTargetName(target);
                return;
            }
            else if (target.SetSize > 1)
            {
                if (SelmerelPref.talkbackplus)
                {
                    page = new SetEditTalkbackPage(target);
                }
                else
                {
                    page = new FlowSetEditPage(target);
                }
            }
            else
            {
                if (SelmerelPref.talkbackplus)
                {
                    page = new SetEditTalkbackPage(target);
                }
                else
                {
                    page = new SyncSetPage(target);
                }
            }
            DestroyLayoutForListMode();
            SelmerelNavigation.Current.PushAsync(page);
        }
        /// <summary>
        /// Cancelling leaves the name as it was; on OK the new text is stored, the target is
        /// updated and the view reloads to show it.
        /// </summary>
        async void EditTargetName(ITarget target)
        {
            var popup = new TextEntryPopup(false, false);
            popup.Title = Localization.Current.grid_rename_tile;
            popup.Text = Localization.Localize(target.Name);
            var result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return;
            }
            target.Name = popup.Text;
            DataService.Instance.UpdateTarget(target);
            PassOnControl.OnImportantChanges();
            _targetsView.ReloadData();
        }
        void INavigationDataElement.OnMessage()
        {
            _targetsView.ReloadData();
        }

        /// <summary>
        /// Only the map view takes part in global touch handling; the list and grid views always
        /// return false here.
        /// </summary>
        public bool CanTouch(double x, double y)
        {
            return _targetsView is TargetsMapView map && map.CanTouch(x, y);
        }
        public void GlobalTouchHandler(TouchActionType type, double x, double y)
        {
            if (_targetsView is TargetsMapView map)
            {
                map.GlobalTouchHandler(type, x, y);
            }
        }
    }
}
