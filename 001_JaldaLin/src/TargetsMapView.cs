/*
 * Hosts the map part of the targets tab, showing either the list of saved maps when none is
 * selected, or a MapView for the selected map. It listens to MapService for selection changes and
 * to DataService for target updates from construction until Dispose, which TargetsTab calls when
 * it tears down this view. Refresh swaps the child between these two states and then asks the tab
 * to update its toolbar, since the add button depends on whether a map is selected. Editing and
 * adding go to the map view when one exists, and otherwise work on the set of maps as a whole.
 */
using JaldaLin;
using CommunityToolkit.Maui.Views;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace JaldaLin
{
    public class TargetsMapView : Grid, ITargetsView, IDisposable
    {
        const string TAG = nameof(TargetsMapView);
        readonly TargetsTab _tab;
        TargetMapCollectionView _collection;
        MapView _map;

        public TargetsMapView(TargetsTab tab)
        {
            Logger.Info(TAG);
            _tab = tab;

            MapService.Instance.SelectedMapChangedHandler += MapServiceSelectedMapChangedHandler;
            DataService.Instance.TargetsUpdated += DataServiceTargetUpdatedHandler;
        }
        /// <summary>
        /// Removing both handlers here keeps the singleton services from holding on to a view that
        /// has been discarded.
        /// </summary>
        void IDisposable.Dispose()
        {
            MapService.Instance.SelectedMapChangedHandler -= MapServiceSelectedMapChangedHandler;
            DataService.Instance.TargetsUpdated -= DataServiceTargetUpdatedHandler;
        }
        private void MapServiceSelectedMapChangedHandler()
        {
            Refresh();
        }
        /// <summary>
        /// Target changes only matter while a map is shown; the collection view gets no refresh
        /// from here.
        /// </summary>
        private void DataServiceTargetUpdatedHandler(System.Collections.Generic.List<ITarget> targets, DataService.TargetUpdateType type)
        {
            _map?.Refresh();
        }
        public void OnAppeared()
        {
            Logger.Info(TAG);

            // The saved maps are validated before the first Refresh so the view is built from
            // checked data.
            MapService.Instance.ValidateMaps();
            Refresh();
        }
        public void OnDisappearing()
        {
            Logger.Info(TAG);

            // Leaving the tab writes any pending map changes, such as positions changed by
            // dragging.
            MapService.Instance.Save();
        }
        public void ReloadData()
        {
            Logger.Info(TAG);
            Refresh();
        }
        /// <summary>
        /// With a map open the edit action belongs to that map; only the map collection offers
        /// deleting every map.
        /// </summary>
        public async void TabEditHandler()
        {
            Logger.Info(TAG);
            if (_map != null)
            {
                _map.TabEditHandler();
                return;
            }
            var alert = SelmerelNavigation.Current.CreateActionSheet().SetTitle("Edit options").AddCancel();
            alert.AddItem("Delete all maps", DeleteAllMapsHandler);
            await alert.Display();
        }

        /// <summary>
        /// Nothing is deleted unless the user confirms.
        /// </summary>
        private async void DeleteAllMapsHandler()
        {
            if (!await SelmerelNavigation.Current.DisplayConfirmationAlert())
            {
                return;
            }
            MapService.Instance.DeleteAllMaps();
            Refresh();
        }
        /// <summary>
        /// Creates a map and selects it. An empty generated name stops the process, and the photo
        /// is optional: with no path the map gets no background. Since this is async void, errors
        /// are logged here and not passed on.
        /// </summary>
        public async void AddMap()
        {
            try
            {
                var name = MapTools.GenerateMapName();
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                var result = await MapMediaHelper.TakeOrPickPhotoAsync();
                TargetMapBackground background = null;
                if (!string.IsNullOrEmpty(result.Item1))
                {
                    // The photo is stored as Base64 text in the map data, which TargetsCanvasView
                    // decodes again to draw it.
                    var data = Convert.ToBase64String(File.ReadAllBytes(result.Item1));
                    background = new TargetMapBackground
                    {
                        Data = data,
                        Size = result.Item2
                    };
                }

                var map = MapService.Instance.AddMap(name, background);
                MapService.Instance.SelectMap(map);
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, ex);
                return;
            }
        }
        /// <summary>
        /// With no selected map the collection view is always rebuilt from scratch. With a selected
        /// map an existing MapView is kept, and a new one is created only when none exists.
        /// </summary>
        void Refresh()
        {
            Logger.Info(TAG);

            if (MapService.Instance.SelectedMap == null)
            {
                if (_map != null)
                {
                    Children.Remove(_map);
                    _map = null;
                }
                if (_collection != null)
                {
                    Children.Remove(_collection);
                    _collection = null;
                }
                if (_collection == null)
                {
                    _collection = new TargetMapCollectionView();
                    Children.Add(_collection);
                }
            }
            else
            {
                if (_collection != null)
                {
                    Children.Remove(_collection);
                    _collection = null;
                }
                if (_map == null)
                {
                    _map = new MapView(MapService.Instance.SelectedMap);
                    Children.Add(_map);
                }
            }
            _map?.Invalidate();
            _tab.UpdateToolbarButtons();
        }
        /// <summary>
        /// Global touches go to the map only while a map is open, so the collection view never
        /// claims them.
        /// </summary>
        public bool CanTouch(double x, double y)
        {
            return _map != null && _map.CanTouch(x, y);
        }
        public void GlobalTouchHandler(TouchActionType type, double x, double y)
        {
            _map?.GlobalTouchHandler(type, x, y);
        }
    }
}
