/*
 * Shows the server's API client log in a paged WPF data grid and keeps it current. On load the
 * control builds the columns, binds the grid to ApiLogItems and starts a five-second timer. While
 * auto refresh is on and no other load holds _Refreshing, that timer re-queries the server through
 * ApplyFilterAsync. Scrolling to the bottom of a descending list starts a 300 ms debounce timer
 * that appends rows after the last loaded LogId. Queries run on XML-serialized clones of
 * ApiClientLogFilter; BuildDefaultFilter resets that filter and copies it back into the toolbar's
 * search box and combos.
 */
using Selmerel.BaseControls;
using Selmerel.Services;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using QuaneniaSoftware.Windows.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CPException = Selmerel.Core.CPException;
using MessageBox = System.Windows.MessageBox;
using Selmerel.UserInterface.Interfaces.CommandLinks;


namespace Selmerel.ServerManager
{
    public partial class ApiClientLogListControlWPF : BaseUserControlWPF,INotifyPropertyChanged
    {
        private ClusterInfo _clusterInfo;
        private ScrollViewer _dataGridScrollViewer;
        /// <summary>
        /// Restarted on every bottom-of-list scroll event, so an incremental load runs only once
        /// scrolling has paused for 300 ms.
        /// </summary>
        private DispatcherTimer debounceTimer;
        /// <summary>
        /// Set while DebounceTimer_Tick is fetching more rows; both the scroll handler and the tick
        /// check it so two appends never overlap.
        /// </summary>
        private bool isLoadingData = false;
        /// <summary>
        /// Hides any PropertyChanged event of the base control; OnPropertyChanged raises this one,
        /// for example when ApiLogItems is replaced.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public delegate void RowSelectionChanged(ApiClientLogItem logItem);
        /// <summary>
        /// Raised with the row under the grid's current item on selection changes and timer ticks,
        /// and with the first loaded item, or null, after ApplyFilterAsync.
        /// </summary>
        public event RowSelectionChanged OnRowSelectionChange;

        public ApiClientLogListControlWPF()
        {
            InitializeComponent();
            // In the designer no Loaded or Unloaded handlers are attached, so no timers start and
            // no server calls are made.
            if (DesignMode)
            {

                return;
            }
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnLoaded;

        }
        /// <summary>
        /// Stops and unhooks both timers so a detached control stops polling the server; OnLoaded
        /// creates fresh timers when the control is shown again.
        /// </summary>
        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            debounceTimer.Stop();
            Timer.Stop();
            debounceTimer.Tick -= DebounceTimer_Tick;
            Timer.Tick -= Instance_TimerTick;

        }
        /// <summary>
        /// Runs on each Loaded event and needs the grid's visual tree, because the scroll viewer is
        /// looked up inside the DataGrid.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            BuildGrid();
            // When no ScrollViewer is found, ScrollChanged is never hooked, and loading more rows
            // on scroll stays off.
            _dataGridScrollViewer = GetScrollViewer(SelmerelDatagridView);

            InitializeDebounceTimer();
            if (_dataGridScrollViewer != null)
            {
                _dataGridScrollViewer.ScrollChanged += SelmerelDatagridView_ScrollChanged;
            }

            SelmerelDatagridView.ItemsSource = ApiLogItems;
            SelmerelDatagridView.SelectionChanged += ApiLogsDataGridView_SelectionChanged;
            // Five-second polling timer that drives Instance_TimerTick; it starts right away, so
            // the first refresh comes five seconds after load.
            Timer = new DispatcherTimer();
            Timer.Tick += Instance_TimerTick;
            Timer.Interval = TimeSpan.FromSeconds(5);
            Timer.Start();
        }
        private void InitializeDebounceTimer()
        {
            debounceTimer = new DispatcherTimer();
            debounceTimer.Interval = TimeSpan.FromMilliseconds(300); // 300 ms debounce interval
            debounceTimer.Tick += DebounceTimer_Tick;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns dep itself if it is a ScrollViewer,
        /// otherwise the first ScrollViewer found among its descendants, or null.
        /// </summary>
        private static ScrollViewer GetScrollViewer(DependencyObject dep)
        {
            if (dep is ScrollViewer)
            {
                return (ScrollViewer)dep;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dep); i++)
            {
                var child = VisualTreeHelper.GetChild(dep, i);
                var scrollViewer = GetScrollViewer(child);
                if (scrollViewer != null)
                {
                    return scrollViewer;
                }
            }

            return null;
        }



        /// <summary>
        /// Cleared by PauseAutoRefresh, ScrollToBottom and a multi-row selection; set again only by
        /// ResumeAutoRefresh.
        /// </summary>
        private bool AutoRefresh { get; set; } = true;

        public bool IsAutoRefreshOn
        {
            get { return AutoRefresh; }
        }
        public ClusterInfo ClusterInfo
        {
            get
            {
                return _clusterInfo;
            }
            // Every new cluster rebuilds the toolbar, and ResetFilterCommands later finds its
            // search box and combos there by name.
            set
            {
                _clusterInfo = value;
                BuildToolbar();
            }
        }

       
        public ApiClientLogFilter ApiClientLogFilter { get; set; }

        /// <summary>
        /// False while no filter exists yet; otherwise it reports whether the filter differs from
        /// the defaults BuildDefaultFilter sets.
        /// </summary>
        internal bool IsFilterOrSearchApplied
        {
            get
            {
                var IsFilterOrSearchApplied = false;
                if (ApiClientLogFilter != null)
                {
                    IsFilterOrSearchApplied = FilterFieldsChanged();
                }
                return IsFilterOrSearchApplied;
            }

        }
        /// <summary>
        /// Returns true if the first sort field is not LogId, if the date range or log type is not
        /// All, or if the search text is non-empty; IsSearchApplied is true when the text is empty,
        /// so it is negated in the result.
        /// </summary>
        private bool FilterFieldsChanged()
        {
            var IsSortingApplied = ApiClientLogFilter.OrderByList.Count > 0 && ApiClientLogFilter.OrderByList[0].FieldName != IdColumnName;
            var ResetFilters = ApiClientLogFilter.DataRange == DateRangeType.All && ApiClientLogFilter.LogType == ApiLogType.All;
            var IsSearchApplied = string.IsNullOrEmpty(ApiClientLogFilter.SearchText);
            return IsSortingApplied || !ResetFilters || !IsSearchApplied;
        }

        private ObservableCollection<ApiClientLogItem> _apiLogItems =
            new ObservableCollection<ApiClientLogItem>();
        public ObservableCollection<ApiClientLogItem> ApiLogItems
        {
            get
            {
                return _apiLogItems;
            }
            set
            {
                if (_apiLogItems != value)
                {
                    // Stores a copy of the incoming items, so later changes to the caller's
                    // collection do not reach the grid.
                    _apiLogItems = new ObservableCollection<ApiClientLogItem>(value.ToList());
                    OnPropertyChanged(nameof(ApiLogItems));
                }
            }
        }

        /// <summary>
        /// Direction the grid currently reports through GridSortOrderDetector; it decides whether
        /// FromId or FromIdDescending is used for LogId paging.
        /// </summary>
        private SortOrder GridSortOrder => GridSortOrderDetector.GetGridSortOrder(SelmerelDatagridView);

        public string IdColumnName => "LogId";
        /// <summary>
        /// With a LogId primary sort, this is the LogId of the last grid row (0 when the grid is
        /// empty); otherwise it is a row offset, e.g. 50 loaded rows sorted by Host gives 51.
        /// </summary>
        public int CurrentItemStartAt
        {
            get
            {
                //if primary filter (Id OrderBy) get items starting from last loaded Id
                if (ApiClientLogFilter.OrderByList.Count > 0 && ApiClientLogFilter.OrderByList[0].FieldName == IdColumnName)
                {
                    return GetDataGridRowCount();
                }
                return SelmerelDatagridView.Items.Count + 1;
            }
        }

        private int GetDataGridRowCount()
        {
            if (SelmerelDatagridView.Items.Count == 0)
            {
                return 0;
            }
            return GetIntCellValue();
        }

        /// <summary>
        /// Throws InvalidCastException when the last grid item is not an ApiClientLogItem; LogId is
        /// cast to int.
        /// </summary>
        private int GetIntCellValue()
        {
            if (!(SelmerelDatagridView.Items[SelmerelDatagridView.Items.Count - 1] is ApiClientLogItem apiClientLogItem))
            {
                throw new InvalidCastException("Unable to cast item to ApiClientLogItem");
            }

            return (int)apiClientLogItem.LogId;
        }

        /// <summary>
        /// Fetches one page from startAt: with a LogId primary sort, startAt is a LogId boundary
        /// set by grid direction; otherwise it is a StartAt offset.
        /// </summary>
        public async Task<object[]> GetItemsStartingAt(int startAt)
        {
            // Works on a clone so paging never changes the control's own filter.
            var filter = ApiClientLogFilter.CloneWithXmlSerialization();

            if (filter.OrderByList.Count > 0 && ApiClientLogFilter.OrderByList[0].FieldName == IdColumnName)
            {
                filter = GetFilterForStartingId(filter, startAt);
            }
            else
            {
                filter.StartAt = startAt;
            }

            var items = await GetApiLogItems(filter, showError: true);
            return items;
        }

        /// <summary>
        /// Returns null on a ServerException; other exceptions reach the caller.
        /// </summary>
        private async Task<ApiClientLogItem[]> GetApiLogItems(ApiClientLogFilter apiClientLogFilter,
            bool showError = false)
        {
           
            try
            {
                return (await ServerAsync.GetApiLogsAsync(apiClientLogFilter)).ToArray();
            }
            catch (ServerException x)
            {
                if (showError)
                {
                    InfoBoxWPF.ShowError(x);
                }
                else
                {
                    // Silent failures mark the server inactive, and from then on
                    // GetItemsIncremental returns null without calling the server.
                    ServerActive = false;
                }
                return null;
            }
        }
        private bool ServerActive { get; set; } = true;

        /// <summary>
        /// Ascending grid order sets FromId and descending sets FromIdDescending; when the grid
        /// reports neither, the clone is returned with no id boundary.
        /// </summary>
        private ApiClientLogFilter GetFilterForStartingId(ApiClientLogFilter filter, int startAt)
        {
            if (GridSortOrder == SortOrder.Ascending)
            {
                filter.FromId = startAt;
            }

            if (GridSortOrder == SortOrder.Descending)
            {
                filter.FromIdDescending = startAt;
            }

            return filter;
        }
        /// <summary>
        /// Uses the opposite mapping to GetFilterForStartingId: a descending grid sets FromId and
        /// an ascending one sets FromIdDescending.
        /// </summary>
        private ApiClientLogFilter GetFilterForIncrementalItems(ApiClientLogFilter filter, int index)
        {
            if (GridSortOrder == SortOrder.Descending)
            {
                filter.FromId = index;
            }

            if (GridSortOrder == SortOrder.Ascending)
            {
                filter.FromIdDescending = index;
            }

            return filter;
        }

        /// <summary>
        /// Returns null when there is no server, after a silent failure, or when the filter's first
        /// sort column is not LogId, so scroll loading works only for LogId ordering.
        /// </summary>
        public async Task<ApiClientLogItem[]> GetItemsIncremental(int FromId)
        {
            if (Server == null || !ServerActive)
            {
                return null;
            }
            var filter = ApiClientLogFilter.CloneWithXmlSerialization();

            filter = GetFilterForIncrementalItems(filter, FromId);

            var sortByColumn = filter.OrderByList.FirstOrDefault()?.FieldName;

            // Add condition to check sort column is default not sorted Id
            if (sortByColumn != "LogId")
            {
                return null;
            }

            var items = await GetApiLogItems(filter);
            return items;

        
        }
      

        /// <summary>
        /// Created in OnLoaded and stopped in OnUnLoaded.
        /// </summary>
        System.Windows.Threading.DispatcherTimer Timer;

        /// <summary>
        /// True while ApplyFilterAsync, ScrollToTop or ScrollToBottom is loading; the timer tick
        /// skips its refresh then, so a load is never overwritten midway.
        /// </summary>
        private bool _Refreshing;

        /// <summary>
        /// Every five seconds this updates toolbar enabled states and, when visible,
        /// auto-refreshing and idle, reloads the list and rebinds the grid; any exception is
        /// ignored so the timer keeps running.
        /// </summary>
        private async void Instance_TimerTick(object sender, EventArgs e)
        {

            // Selecting several rows turns auto refresh off so a reload does not discard the
            // selection; only ResumeAutoRefresh turns it back on.
            if (SelmerelDatagridView.SelectedRows.Count() > 1)
                AutoRefresh = false;

            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
            if (Visible && AutoRefresh && !_Refreshing)
            {
                try
                {
                    await ApplyFilterAsync();
                    // Clearing ItemsSource before setting it again forces the grid to rebind to
                    // the new collection.
                    SelmerelDatagridView.ItemsSource = null;
                    SelmerelDatagridView.ItemsSource = ApiLogItems;
                    ApiLogsDataGridView_SelectionChanged(sender, e);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fires on every scroll; the load is queued only at the bottom, on a purely vertical
        /// change, with a descending first sort and no load in progress.
        /// </summary>
        private void SelmerelDatagridView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight)
            {
                // Stop then Start resets the debounce interval, so a burst of scroll events leads
                // to one load 300 ms after the last one.
                if (e.HorizontalChange == 0 && ApiClientLogFilter?.OrderByList[0]?.SortOrder == SortOrder.Descending && !isLoadingData)
                {
                    debounceTimer.Stop();
                    debounceTimer.Start();
                }
            }
        }
        /// <summary>
        /// Stops the timer first so each debounce leads to a single load, then appends rows after
        /// the last loaded LogId to ApiLogItems.
        /// </summary>
        private async void DebounceTimer_Tick(object sender, EventArgs e)
        {
            debounceTimer.Stop();
            if (!isLoadingData)
            {
                isLoadingData = true;
                
                int FromId = GetStartingFromId();
                var events = await GetItemsIncremental(FromId);
                if (events != null)
                {
                    foreach (var item in events) ApiLogItems.Add(item);
                }
                isLoadingData = false;
            }
        }

        /// <summary>
        /// Returns the LogId of the grid's last item, or 0 when the grid is empty or its last item
        /// is not an ApiClientLogItem.
        /// </summary>
        private int GetStartingFromId()
        {
            var lastFromId = 0;
            if (SelmerelDatagridView.Items.Count > 0)
            {
                var lastloadedItem = SelmerelDatagridView.Items[SelmerelDatagridView.Items.Count - 1] as ApiClientLogItem;
                if (lastloadedItem != null)
                    lastFromId = Convert.ToInt32(lastloadedItem.LogId);
            }

            return lastFromId;
        }
        public void PauseAutoRefresh()
        {
            AutoRefresh = false;
        }

        /// <summary>
        /// Resuming discards the user's filter and sort for the defaults, and resets the toolbar
        /// controls to match, before polling restarts.
        /// </summary>
        public void ResumeAutoRefresh()
        {
            BuildDefaultFilter();
            AutoRefresh = true;
        }

        /// <summary>
        /// BuildDefaultFilter writes into toolbar commands found by name, so the toolbar must
        /// already be built, which happens when ClusterInfo is set.
        /// </summary>
        public void Init()
        {
            BuildDefaultFilter();
            RefreshToolBar();
        }

        internal void ResetFilterCommands()
        {
            // New command instances are created only to get their FullName, which is used to find
            // the live commands on the toolbar.
            var selectedRow = new ToolbarSearchTextBoxForApiClientLog(this);
            var textBoxControl = (WPFBarTextBoxCommand)GetCommandFromToolbar(selectedRow.FullName).CommandCore;
            textBoxControl.ControlValue = ApiClientLogFilter.SearchText;

            var dateRangeCombo = new ToolBarButtonDateRangeComboForApiClientLog(this);
            var eventTypeCombo = new ToolBarButtonLogTypeComboForApiClientLog(this);
            ResetCombos(dateRangeCombo, eventTypeCombo);
        }

        private void ResetCombos(ToolBarButtonDateRangeComboForApiClientLog dateRangeCombo, ToolBarButtonLogTypeComboForApiClientLog displayApiLogsCombo)
        {
            var dateRangeComboControl = (WPFBarComboBoxCommand)GetCommandFromToolbar(dateRangeCombo.FullName).CommandCore;
            var eventTypeComboControl = (WPFBarComboBoxCommand)GetCommandFromToolbar(displayApiLogsCombo.FullName).CommandCore;
            dateRangeCombo.Reset(dateRangeComboControl, ApiClientLogFilter.DataRange);
            displayApiLogsCombo.Reset(eventTypeComboControl, ApiClientLogFilter.LogType);
        }

        /// <summary>
        /// Looks up a toolbar command link by its full name.
        /// </summary>
        private ISelmerelBarCommandLink GetCommandFromToolbar(string FullName)
        {
            var index = selmerelToolbar.CommandLinks.IndexOf(FullName, false, null);
            var links = selmerelToolbar.CommandLinks;
            return links[index];
        }

        /// <summary>
        /// Default view: sorted by LogId (descending unless asked otherwise), all date ranges and
        /// log types, from offset 0, 50 rows.
        /// </summary>
        private void BuildDefaultFilter(bool sortDescending = true)
        {
            ApiClientLogFilter = new ApiClientLogFilter();
            AddOrderByList(ApiClientLogFilter, sortDescending);
            ApiClientLogFilter.DataRange = DateRangeType.All;
            ApiClientLogFilter.LogType = ApiLogType.All;
            ApiClientLogFilter.StartAt = 0;
            ApiClientLogFilter.MaxItems = _LoadItemsOnScroll;
            ResetFilterCommands();
        }
        /// <summary>
        /// Page size for scroll loads and the minimum row count fetched on refresh.
        /// </summary>
        private int _LoadItemsOnScroll = 50;

        private void AddOrderByList(ApiClientLogFilter apiClientLogFilter, bool sortDescending)
        {
            var sortOrder = sortDescending ? SortOrder.Descending : SortOrder.Ascending;
            ApiClientLogFilter.OrderByList.Add(new OrderBy(IdColumnName, sortOrder));
        }


        /// <summary>
        /// Reloads the first 50 rows in default descending LogId order; _Refreshing keeps the timer
        /// from reloading at the same time.
        /// </summary>
        public async Task ScrollToTop()
        {
            try
            {
                _Refreshing = true;
                BuildDefaultFilter();
                var items = await ServerAsync.GetApiLogsAsync(ApiClientLogFilter);
                ApiLogItems = new ObservableCollection<ApiClientLogItem>(items);
             
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
            finally
            {
                _Refreshing = false;
            }
        }

        public async Task ScrollToBottom()
        {
            try
            {
                // Auto refresh is turned off first, so the five-second timer does not replace the
                // ascending view with the default descending one.
                AutoRefresh = false;
                _Refreshing = true;
                BuildDefaultFilter(sortDescending: false);
                var items = await ServerAsync.GetApiLogsAsync(ApiClientLogFilter);
                ApiLogItems = new ObservableCollection<ApiClientLogItem>(items);
      
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
            finally
            {
                _Refreshing = false;
            }
        }

        /// <summary>
        /// Reloads the list with the current filter; refresh=true refetches as many rows as are
        /// shown, clears the grid and rebinds it. The finally block clears _Refreshing and reports
        /// the first item even on early return or error.
        /// </summary>
        public async Task ApplyFilterAsync(bool refresh = true)
        {
            try
            {
                _Refreshing = true;
                // A null filter (Init not yet called) returns at once; the finally block still
                // runs.
                var filter = ApiClientLogFilter?.CloneWithXmlSerialization();
                if (filter == null)
                {
                    return;
                }
                // A first sort on any column other than LogId is removed from the clone sent to
                // the server.
                filter = ClearOrderByList(filter);
                // For example, 120 loaded rows refresh 120 rows and 10 loaded rows refresh 50, so
                // a refresh never shrinks the list below what was shown.
                filter.MaxItems = GetRowCount(refresh);

                var apiLogItems = await ServerAsync.GetApiLogsAsync(filter);

                // The grid is cleared only after the server call succeeds, so a failed fetch
                // leaves the old rows in place.
                ClearDataGridRows(refresh);

                apiLogItems = ApplySort(filter, apiLogItems);

                ApiLogItems = new ObservableCollection<ApiClientLogItem>
                        (apiLogItems);
            
                SelmerelDatagridView.ItemsSource = ApiLogItems;
                
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
            finally
            {
                _Refreshing = false;
                // Reports the first item of the new list, or null when it is empty, so listeners
                // follow the reload.
                if (OnRowSelectionChange is not null)
                {
                var selectedRow = _apiLogItems?.FirstOrDefault();

              
                OnRowSelectionChange(selectedRow);
                }
            }
        }

        private void ClearDataGridRows(bool refresh)
        {
            if (refresh)
            {
                SelmerelDatagridView.ItemsSource = null;
            }
        }

        /// <summary>
        /// Without refresh this is always 50; with refresh it is the larger of 50 and the grid's
        /// current row count.
        /// </summary>
        private int GetRowCount(bool refresh)
        {
            var totalRowsToLoad = _LoadItemsOnScroll;
            if (refresh)
            {
                totalRowsToLoad = SelmerelDatagridView.Items.Count < _LoadItemsOnScroll
               ? _LoadItemsOnScroll
               : SelmerelDatagridView.Items.Count;
            }
            return totalRowsToLoad;
        }

        /// <summary>
        /// Reads the sort from the control's filter but clears the list on the given clone, leaving
        /// the control's own sort in place.
        /// </summary>
        private ApiClientLogFilter ClearOrderByList(ApiClientLogFilter filter)
        {
            var sortByColumn = ApiClientLogFilter.OrderByList.Count > 0 ? ApiClientLogFilter.OrderByList[0].FieldName : null;

            if (sortByColumn != null && sortByColumn != IdColumnName)
            {
                filter.OrderByList.Clear();
            }

            return filter;
        }

        /// <summary>
        /// Returns the items unchanged when the filter has no sort or sorts by LogId; otherwise
        /// orders them in memory by the first sort field.
        /// </summary>
        private IEnumerable<ApiClientLogItem> ApplySort(ApiClientLogFilter filter, IEnumerable<ApiClientLogItem> events)
        {
            var sortByColumn = filter.OrderByList.Count > 0 ?
                filter.OrderByList[0].FieldName : null;

            if (sortByColumn == null || sortByColumn == IdColumnName)
            {
                return events;
            }

            var orderByColumn1 = filter.OrderByList[0].FieldName;
            events = GetEvents(events, orderByColumn1);
            return events;

        }

        /// <summary>
        /// Sort direction comes from the control's own filter, not from the filter passed to
        /// ApplySort.
        /// </summary>
        private ApiClientLogItem[] GetEvents(IEnumerable<ApiClientLogItem> events, string orderByColumn1)
        {
            var sortOrder = IsDescendingSortOrder();

            return sortOrder ? GetDescendingEvents(events, orderByColumn1) :
                GetEventsOrderBy(events, orderByColumn1);
        }

        private bool IsDescendingSortOrder()
        {
            return ApiClientLogFilter.OrderByList[0].SortOrder == SortOrder.Descending;
        }
        /// <summary>
        /// Sorts by the named property through reflection; when no property has that name every key
        /// is null and, since OrderBy is stable, the order stays as it was.
        /// </summary>
        private ApiClientLogItem[] GetEventsOrderBy(IEnumerable<ApiClientLogItem> events, string orderByColumn)
        {
            return events.OrderBy(x =>
                typeof(ApiClientLogItem).GetProperty(orderByColumn)?.GetValue(x))
                    .ToArray();
        }

        private ApiClientLogItem[] GetDescendingEvents(IEnumerable<ApiClientLogItem> apiLogItems, string orderByColumn)
        {
            return apiLogItems.OrderByDescending(x =>
                typeof(ApiClientLogItem).GetProperty(orderByColumn)?.GetValue(x))
                    .ToArray();
        }

        /// <summary>
        /// Rebuilds the toolbar's commands for this control each time ClusterInfo is assigned, with
        /// overflow resizing turned off.
        /// </summary>
        private void BuildToolbar()
        {
            var toolbarBuilder = new ApiClientLogToolbarBuilder(this);
            selmerelToolbar.ResizeOverflowEnabled = false;
            toolbarBuilder.BuildApiLogListToolbar(selmerelToolbar);
            selmerelToolbar.Refresh();

            selmerelToolbar.Visible = false;
            selmerelToolbar.Visible = true;
        }

        protected void BuildGrid()
        {
            var columnNames = GetColumnNames();
            foreach (var name in columnNames)
            {
                AddNewColumn(name);
            }
        }

        /// <summary>
        /// Reports the grid's current item rather than its selection; nothing is raised when there
        /// is no current item.
        /// </summary>
        protected void ApiLogsDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (SelmerelDatagridView.CurrentItem == null || _apiLogItems == null)
            {
                return;
            }

            var selectedRow = (ApiClientLogItem)SelmerelDatagridView?.CurrentItem;

            OnRowSelectionChange?.Invoke(selectedRow);
        }
        
        public void RefreshToolBar()
        {
            IdeManager.Instance.RefreshEnabledDisabled(this.selmerelToolbar.CommandLinks);
        }
        
        /// <summary>
        /// Each name is used as both the header and the bound property path in AddNewColumn.
        /// </summary>
        private IEnumerable<string> GetColumnNames()
        {
            return new List<string>
            {
                "LogId",
                "Host",
                "Method",
                "Resource",
                "Url",
                "CreateDtTm",
                "Protocol",
                "ClientIp",
                "RemoteIp",
                "RequestHeaderSize",
                "BodySize",
                "RequestContentType",
                "RequestTime",
                "Status",
                "ResponseContentType",
                "ServerName",
                "ResponseHeaderSize",
                "ContentSize",
                "ProtocolVersion",
                "ErrorInfo",
                "CallBackUrl",
                "DurationMilliSeconds",
                "ResponseReceivedAt"
            };
        }

        private void AddNewColumn(string columnName)
        {
            this.SelmerelDatagridView.AddTextColumn(columnName, columnName);
        }

        /// <summary>
        /// Writes every record that matches the current filter to an Excel file; a CPException is
        /// rethrown as a TransferException with the same message, and other exceptions pass through
        /// unchanged.
        /// </summary>
        public async Task ExportApiLogs(string filepath)
        {
            try
            {
                var logs = await GetAllRecords();
                ExcelConverter excelConverter = new ExcelConverter();
                await excelConverter.ClassObjectToExcelFileAsync(logs, filepath);
            }
            catch (Selmerel.Core.CPException ex)
            {
                throw new Transfer.TransferException(ex.Message, ex);
            }
        }

        private async Task<List<ApiClientLogItem>> GetAllRecords()
        {
            var filter = GetFilterForAllRecords();
            var data = await GetApiLogItems(filter);
            return data.ToList();
        }

        /// <summary>
        /// Keeps the current date range, log type and search text, lifts the row limit to
        /// int.MaxValue and replaces any sort with LogId descending.
        /// </summary>
        private ApiClientLogFilter GetFilterForAllRecords()
        {
            var filter = ApiClientLogFilter;
            filter.MaxItems = int.MaxValue;
            filter.OrderByList.Clear();
            filter.OrderByList.Add(new OrderBy
            {
                FieldName = "LogId",
                SortOrder = SortOrder.Descending
            });
            return filter;
        }
    }
}
