/*
 * Shows server jobs in a WPF data grid, fetching them through GetAsyncJobs with a JobListFilter
 * that sorting, the default-filter builders and saved defaults all rewrite. A two-second
 * DispatcherTimer calls ApplyFilterAsync to rebuild the first page while auto-refresh is on.
 * Scrolling down pauses auto-refresh and appends the next page, keyed on the last row's Id.
 * Clicking a column header also pauses it and refetches in server order. Fetched jobs go through
 * AddRow, which derives display fields and converts times before the row enters the bound
 * collection. The shared _Refreshing flag makes the timer and scroll paging skip work while
 * another load is in flight.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.ServerManager;

/// <summary>
/// WPF-based Job Info List control with paginated loading on scroll,
/// periodic auto-refresh, and server-side column sorting.
/// </summary>
public partial class JobInfoListControlWPF : BaseUserControlWPF, ICleanable, ISynchronizeInvoke, ISelmerelGridViewContainer
{
    // ===== Constants =====

    private const string _JobInfoTag = "JobInfoTag";

    // ===== Enums and Nested Classes =====

    public enum JobInfoListMode
    {
        MyJobs,
        AllJobs,
        RunningJobs,
        QueuedJobs
    }

    // ===== Private Fields =====

    private ISelmerelBarLabelCommand _advancedSearchAppliedLabel;
    /// <summary>
    /// Backing field for ClusterInfo; its setter rebuilds the toolbar whenever the value is
    /// assigned.
    /// </summary>
    private ClusterInfo _clusterInfo;
    /// <summary>
    /// Last page assigned through the JobInfos setter, which ignores null so a failed fetch keeps
    /// the old page.
    /// </summary>
    private JobInfo[] _JobInfos;
    /// <summary>
    /// Set while any fetch runs. The timer tick and ShouldLoadMoreItems check it, so a second load
    /// is skipped rather than interleaved with the first.
    /// </summary>
    private bool _Refreshing;
    private bool _SortingByRefresh;
    private ScrollViewer _ScrollViewer;

    /// <summary>
    /// Remembers the last direction per column, so a click on the same header flips Ascending and
    /// Descending. Other columns keep their own entries and are not reset.
    /// </summary>
    private readonly Dictionary<DataGridColumn, ListSortDirection>
        _columnSortDirections = new();

    // ===== Properties =====

    private bool AutoRefresh { get; set; } = true;

    /// <summary>
    /// The collection bound to the grid. It is replaced wholesale by sort and scroll-to-top loads
    /// and cleared in place by refreshes, so handlers must read it through this property rather
    /// than cache it.
    /// </summary>
    private ObservableCollection<JobInfo> JobInfoLists { get; set; }

    private int RowLastSelected => dataGridView1.SelectedRow.GetIndex();

    /// <summary>
    /// Returns the cached ScrollViewer.
    /// </summary>
    public ScrollViewer GetScrollViewerCached()
    {
        // A null result is not cached, so the search retries on the next call; that covers calls
        // made before the grid's template has produced its ScrollViewer.
        _ScrollViewer ??= GetScrollViewer(dataGridView1);
        return _ScrollViewer;
    }

    /// <summary>Gets or sets the current display mode of the job list control.</summary>
    public JobInfoListMode Mode = JobInfoListMode.AllJobs;

    /// <summary>
    /// Cleared when a fetch fails with a disconnection. While false, GetItemsIncremental returns
    /// null without calling the server.
    /// </summary>
    private bool ServerActive = true;

    /// <summary>Gets or sets the job list filter applied to data fetches.</summary>
    public JobListFilter JobListFilter { get; set; } = new();

    // ===== Constructor =====

    public JobInfoListControlWPF()
    {
        InitializeComponent();

        // In the designer, stop after InitializeComponent so no collection, timer or event wiring
        // runs against a missing server.
        if (DesignMode) return;

        JobInfoLists = new ObservableCollection<JobInfo>();
        // Binding the ObservableCollection lets AddRow's Add and Insert calls appear in the grid
        // without re-setting ItemsSource.
        dataGridView1.ItemsSource = JobInfoLists;
        dataGridView1.MRUTag = "JobListGrid";
        dataGridView1.HeadersVisibility = DataGridHeadersVisibility.Column;

        // The timer is only configured here; it starts in the Loaded handler, so no tick fires
        // before the grid and toolbar exist.
        Timer = new DispatcherTimer();
        Timer.Interval = TimeSpan.FromSeconds(2);

        Loaded += JobInfoListControlWPF_Loaded;
        RequestBringIntoView += OnRequestBringIntoView;
        Unloaded += JobInfoListControlWPF_Unloaded;
    }

    /// <summary>
    /// Handles bring-into-view requests. Only resumes auto-refresh if the user
    /// hasn't explicitly paused it.
    /// </summary>
    private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
        // A pause from PauseAutoRefresh sets IsManuallyPaused, which blocks this resume. Only
        // pauses from sorting, multi-selection or errors are undone by bringing the control into
        // view.
        if (!AutoRefresh && !IsManuallyPaused)
            AutoRefresh = true;
    }

    // ===== Lifecycle =====

    private void JobInfoListControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        // Handlers are attached on Loaded and detached on Unloaded, so a control that is loaded
        // again after unloading does not end up with duplicate subscriptions.
        dataGridView1.MouseDoubleClick += dataGridView1_CellDoubleClick;
        Load_ScrollEvent();
        dataGridView1.KeyDown += DataGridView1_KeyDown;
        Timer.Tick += Instance_TimerTick;
        // Start is called on every Loaded event. Unloaded only removes the Tick handler, and Clean
        // is what stops the timer.
        Timer.Start();

        // Replacing the grid's own sorting with SortJobs keeps the order decided by the server
        // rather than by the grid's in-memory sort.
        dataGridView1.Sorting += SortJobs;

        // Force an immediate refresh so the grid shows data when the tab activates.
        Instance_TimerTick(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handles column header clicks. Pauses auto-refresh and performs
    /// server-side sorting via paginated fetch.
    /// </summary>
    private async void SortJobs(object sender, DataGridSortingEventArgs e)
    {
        // Auto-refresh is turned off so the next tick does not rebuild the grid from
        // ApplyFilterAsync and discard the order just requested.
        AutoRefresh = false;
        // Marking the event handled stops the DataGrid from also sorting the loaded rows itself.
        e.Handled = true;

        var sortDirection = ToggleSortDirection(e.Column);
        ApplySortToColumn(e.Column, sortDirection);
        UpdateJobListFilterSort(e.Column, sortDirection);

        // The scroll resets only after the fetch, so the user lands on the top of the newly
        // ordered rows.
        await RefreshSortedData();
        _ScrollViewer?.ScrollToTop();
    }

    private ListSortDirection ToggleSortDirection(DataGridColumn column)
    {
        // The first click on a column yields Ascending. Later clicks alternate: Ascending becomes
        // Descending and Descending becomes Ascending.
        return _columnSortDirections.TryGetValue(column, out var currentDirection)
            ? currentDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending
            : ListSortDirection.Ascending;
    }

    private void ApplySortToColumn(DataGridColumn column, ListSortDirection sortDirection)
    {
        _columnSortDirections[column] = sortDirection;
        // Setting SortDirection on the column draws the header arrow, because the grid's own sort
        // is suppressed in SortJobs.
        column.SortDirection = sortDirection;
    }

    private void UpdateJobListFilterSort(DataGridColumn column, ListSortDirection sortDirection)
    {
        // The grid's SortMemberPath is translated by SortMemberPathMapper into the property name
        // that the server filter expects.
        JobListFilter.OrderByColumn = SortMemberPathMapper.GetMappedProperty(column.SortMemberPath);
        JobListFilter.SortOrder = sortDirection == ListSortDirection.Ascending
            ? SortOrder.Ascending
            : SortOrder.Descending;
    }

    /// <summary>
    /// Fetches the sorted items and replaces the grid content.
    /// </summary>
    private async Task RefreshSortedData()
    {
        _Refreshing = true;

        try
        {
            // Assigning JobInfos runs RefreshView, which fills the current collection through
            // AddRow. The new collection built below then takes those same converted objects and
            // is bound in its place.
            JobInfos = await GetAsyncJobs(JobListFilter);

            // A null result means GetAsyncJobs already handled the failure, so the grid keeps its
            // previous rows.
            if (JobInfos == null)
                return;

            JobInfoLists = new ObservableCollection<JobInfo>(JobInfos);
            dataGridView1.ItemsSource = JobInfoLists;
        }
        finally
        {
            _Refreshing = false;
        }
    }

    private void JobInfoListControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        dataGridView1.MouseDoubleClick -= dataGridView1_CellDoubleClick;
        dataGridView1.KeyDown -= DataGridView1_KeyDown;
        Unload_ScrollEvent();
        Timer.Tick -= Instance_TimerTick;
        dataGridView1.Sorting -= SortJobs;
    }

    // ===== Scroll Handling =====

    private void Load_ScrollEvent()
    {
        // The same cached viewer is used for subscribe and unsubscribe, so the handler removed is
        // the one that was added.
        var scrollViewer = GetScrollViewerCached();
        if (scrollViewer != null)
            scrollViewer.ScrollChanged += DataGrid_ScrollChanged;
    }

    private void Unload_ScrollEvent()
    {
        var scrollViewer = GetScrollViewerCached();
        if (scrollViewer != null)
            scrollViewer.ScrollChanged -= DataGrid_ScrollChanged;
    }

    private static ScrollViewer GetScrollViewer(DependencyObject depObj)
    {
        // Depth-first walk of the visual tree that returns the first ScrollViewer in child order,
        // or null when none exists below depObj.
        if (depObj is ScrollViewer viewer) return viewer;

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            var result = GetScrollViewer(VisualTreeHelper.GetChild(depObj, i));
            if (result != null) return result;
        }

        return null;
    }

    private bool ShouldLoadMoreItems(ScrollViewer scrollViewer)
    {
        // Paging starts within 10% of the grid's height from the bottom. For example, with
        // ActualHeight 500 and ScrollableHeight 2000, the threshold is 50 and more rows load once
        // VerticalOffset reaches 1950.
        var threshold = dataGridView1.ActualHeight * 0.1;
        return scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - threshold
               && !_Refreshing;
    }

    private async Task LoadMoreItemsAsync()
    {
        _Refreshing = true;

        try
        {
            // With an empty grid lastId is 0. The Id is cast to int for GetItemsStartingAt, so the
            // paging key must fit that range.
            var lastId = JobInfoLists.LastOrDefault()?.Id ?? 0;
            var newItems = await GetItemsStartingAt((int)lastId);
            // GetItemsStartingAt returns null unless sorting is by Id, and AddItemsToGrid ignores
            // null, so paging does nothing under other sort columns.
            AddItemsToGrid(newItems, true);
        }
        finally
        {
            _Refreshing = false;
        }
    }

    private async void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Only downward scrolling pauses refresh and pages; upward moves and layout-only changes
        // with no vertical change return early.
        if (e.VerticalChange <= 0) return;
        if (sender is not ScrollViewer scrollViewer) return;

        // This counts as a manual pause, so bringing the control into view will not restart
        // auto-refresh and wipe the appended pages.
        PauseAutoRefresh();

        if (ShouldLoadMoreItems(scrollViewer))
            await LoadMoreItemsAsync();
    }

    // ====================================================
    // Public API — mode, grid, toolbar
    // ====================================================

    public bool IsAutoRefreshOn => AutoRefresh;

    public DocumentWindowJobListWPF DocumentWindowJobList { get; set; }

    /// <summary>The current page of job entries. Setting triggers a grid refresh.</summary>
    public JobInfo[] JobInfos
    {
        get => _JobInfos;
        set
        {
            if (value == null)
                return;

            _JobInfos = value;

            // RefreshView touches the bound collection, which must happen on the UI thread. A
            // setter called from a worker thread blocks on Dispatcher.Invoke until the rebuild
            // finishes.
            if (!Dispatcher.CheckAccess())
                Dispatcher.Invoke(RefreshView);
            else
                RefreshView();
        }
    }

    /// <summary>When true, fetches real-time (currently running) jobs only.</summary>
    public bool DisplayRealtime { get; set; }

    /// <summary>Cluster info for multi-cluster filtering via the toolbar.</summary>
    public ClusterInfo ClusterInfo
    {
        get => _clusterInfo;
        set
        {
            _clusterInfo = value;
            BuildToolbar();
        }
    }

    /// <summary>The WPF DispatcherTimer driving auto-refresh.</summary>
    public DispatcherTimer Timer { get; set; }


    public string IdColumnName => "Id";

    public SelmerelDataGridWpf SelmerelDatagridView => dataGridView1;

    /// <summary>
    /// This checks the grid's dispatcher, not the control's; in WPF both normally belong to the
    /// same UI thread.
    /// </summary>
    public override bool InvokeRequired => !dataGridView1.Dispatcher.CheckAccess();

    // ====================================================
    // Data fetching
    // ====================================================

    /// <summary>
    /// Fetches JobInfo objects starting at a specific Id.
    /// Used when loading more items on scroll.
    /// </summary>
    public async Task<object[]> GetItemsStartingAt(int startAt)
    {
        // Id is the only sort column used as a paging key; under any other order there is no start
        // point, so null is returned.
        if (JobListFilter.OrderByColumn != IdColumnName)
            return null;

        // The filter is deep-copied through XML so the page range and Count changes below don't
        // leak into the shared JobListFilter.
        var filter = XmlConverter.CloneWithXmlSerialization(JobListFilter, false);

        if (filter.SortOrder == SortOrder.Ascending)
            filter.StartJobId = startAt;
        // Descending pages continue below the last Id. With a last Id of 501 the range ends at
        // 500. With a last Id of 1 or 0 the bound becomes -1.
        if (filter.SortOrder == SortOrder.Descending)
            filter.EndJobId = startAt - 1 > 0 ? startAt - 1 : -1;

        if (!string.IsNullOrEmpty(DocumentWindowJobList.SearchText))
            filter.SearchText = DocumentWindowJobList.SearchText;

        // Pages are fixed at 100 rows, the same count BuildDefaultFilter and ApplyFilterAsync use.
        filter.Count = 100;

        try
        {
            var jobInfos = await GetAsyncJobs(filter);
            return jobInfos;
        }
        catch (ServerException serverException)
        {
            InfoBoxWPF.ShowError(serverException);
            return null;
        }
    }

    /// <summary>
    /// Fetches new JobInfo objects above a specific Id (for real-time refresh).
    /// </summary>
    public async Task<object[]> GetItemsIncremental(int FromId)
    {
        if (Server == null || !ServerActive)
            return null;

        // As with paging, the clone keeps StartJobId off the shared filter. Any exception, not
        // only a disconnection, marks the server inactive.
        var filter = XmlConverter.CloneWithXmlSerialization(JobListFilter, false);
        filter.StartJobId = FromId;

        try
        {
            var jobInfos = await GetAsyncJobs(filter);
            return jobInfos;
        }
        catch (Exception)
        {
            ServerActive = false;
            return null;
        }
    }

    /// <summary>Adds fetched job info items to the grid.</summary>
    public void AddItemsToGrid(object[] items, bool append = false)
    {
        if (items == null)
            return;

        // Each item must be a JobInfo, or the foreach cast throws. Rows whose Id is already
        // present are skipped, so overlapping pages do not duplicate jobs.
        foreach (JobInfo jobInfo in items)
        {
            if (JobInfoLists.All(existing => existing.Id != jobInfo.Id))
                AddRow(jobInfo);
        }

        if (JobListFilter.OrderByColumn != IdColumnName)
        {
            _SortingByRefresh = true;
            dataGridView1.CanUserSortColumns = true;
            _SortingByRefresh = false;
        }
    }

    /// <summary>Inserts fetched job info items at the top of the grid.</summary>
    public void InsertItemsAtTopofTheGrid(object[] items)
    {
        if (items == null || items.Length == 0)
            return;

        // Inserting at index 0 from the last item backwards leaves the items at the top in their
        // original array order.
        for (var i = items.Length - 1; i >= 0; i--)
        {
            var jobInfo = (JobInfo)items[i];
            AddRow(jobInfo, true);
        }
    }

    // ====================================================
    // ISynchronizeInvoke (grid cross-thread helpers)
    // ====================================================

    #region Interface members implementation of ISynchronizeInvoke

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        throw new NotSupportedException();
    }

    public object EndInvoke(IAsyncResult result)
    {
        throw new NotSupportedException();
    }

    public object Invoke(Delegate method, object[] args)
    {
        throw new NotSupportedException();
    }

    #endregion

    // ====================================================
    // Public control API (auto-refresh, filter, defaults)
    // ====================================================

    public void Clean()
    {
        // Removes the tick handler and stops the timer; use this when the control is disposed
        // rather than merely unloaded.
        Timer.Tick -= Instance_TimerTick;
        Timer.Stop();
    }

    // ----- Auto-refresh control -----

    /// <summary>
    /// Pauses auto-refresh. Called when the user scrolls the grid.
    /// </summary>
    public void PauseAutoRefresh()
    {
        // The manual flag is what separates this pause from the automatic ones;
        // OnRequestBringIntoView resumes only when it is false.
        IsManuallyPaused = true;
        AutoRefresh      = false;
    }

    private bool IsManuallyPaused { get; set; }

    /// <summary>
    /// Resumes auto-refresh.
    /// Scrolls to top and resets the filter to defaults.
    /// </summary>
    public void ResumeAutoRefresh()
    {
        var scrollViewer = GetScrollViewerCached();
        scrollViewer?.ScrollToTop();

        // The filter is rebuilt before auto-refresh is turned back on, so the next tick fetches
        // the default newest-first page.
        BuildDefaultFilter();

        AutoRefresh    = true;
        IsManuallyPaused = false;
    }

    public void Init()
    {
        // Applies the saved filter when one exists, otherwise the built defaults.
        AssignDefaultFilter();
    }

    /// <summary>
    /// Initializes the control, optionally only applying the filter defaults.
    /// </summary>
    /// <param name="useSavedFilter">True to reload the saved filter; false to apply defaults.</param>
    public void Init(bool useSavedFilter = false)
    {
        // A false argument, including the default, applies fresh defaults and ignores any saved
        // filter. A true argument falls through to the saved-filter path.
        if (!useSavedFilter)
        {
            BuildDefaultFilter();
            return;
        }

        Init();
    }

    public void SaveDefaults()
    {
        // The whole filter is serialized to XML under a fixed key, so GetDefaults restores sort,
        // range and search settings together.
        DefaultManager.SetDefault(_JobInfoTag,
            XmlConverter.ClassObjectToXml(JobListFilter));
    }

    /// <summary>
    /// Retrieves the saved job list filter.
    /// </summary>
    /// <returns>The saved JobListFilter or null if none exists.</returns>
    public JobListFilter GetDefaults()
    {
        JobListFilter savedFilter = null;
        var defaultJobList = DefaultManager.GetDefault(_JobInfoTag);
        // An empty or missing stored string yields null, which callers treat as no saved filter.
        if (!string.IsNullOrEmpty(defaultJobList))
            savedFilter = (JobListFilter)XmlConverter.XmlToClassObject(
                defaultJobList, typeof(JobListFilter));
        return savedFilter;
    }

    /// <summary>
    /// Applies the saved filter, or falls back to a fresh default filter
    /// if no saved filter exists. Also resets all filter UI commands.
    /// </summary>
    private void AssignDefaultFilter()
    {
        var savedFilter = GetDefaults();
        if (savedFilter != null)
        {
            JobListFilter = savedFilter;
            // DocumentWindowJobList must be set before this runs; it resets the toolbar filter
            // commands to match the loaded filter.
            DocumentWindowJobList.ResetFilterCommands();
        }
        else
        {
            BuildDefaultFilter();
        }
    }

    private void BuildDefaultFilter()
    {
        // A new filter object replaces the old one rather than editing it, so clones taken earlier
        // stay unchanged.
        JobListFilter  = new JobListFilter();
        JobListFilter.GetRTJobs       = DisplayRealtime;
        JobListFilter.JobStartDateRange = DateRangeType.All;
        JobListFilter.StartAt          = 0;
        JobListFilter.Count            = 100;
        JobListFilter.OrderByColumn    = "Id";
        JobListFilter.SortOrder        = SortOrder.Descending;  // Newest first on initial load
        JobListFilter.IsParentChecked  = false;
        // Mode is forced back to AllJobs along with the filter, and the heading loses any
        // custom-filter message.
        Mode = JobInfoListMode.AllJobs;
        DocumentWindowJobList.ResetFilterCommands();
        ClearCustomFilterMessage();
    }

    internal void ClearCustomFilterMessage()
    {
        Heading.Text         = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;
        linkLabelButton.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Fetches job counts from the server and shows the running and queued
    /// counts in the grid heading. Safe to call repeatedly.
    /// </summary>
    private async Task UpdateHeadingWithServerJobCountsAsync()
    {
        try
        {
            // With no async server connection the heading keeps its current text. Failures are
            // only logged, so callers can await this without a try block.
            if (ServerAsync == null)
                return;

            var jobCount = await ServerAsync.GetJobCount();
            if (jobCount != null)
            {
                Heading.Text = string.Format(
                    Localizable.Controls.JobInfoListControl_navigationBarPanel1WithJobStatus_Text,
                    jobCount.RunningJobs,
                    jobCount.QueuedJobs);
            }
        }
        catch (Exception exception)
        {
            WriteExceptionToOutputWindow(exception);
        }
    }

    /// <summary>
    /// Scrolls grid to the very top and resets the filter to defaults.
    /// </summary>
    public async Task ScrollToTop()
    {
        try
        {
            // The viewer is scrolled before the load, and _Refreshing blocks timer ticks and
            // scroll paging until the finally block.
            var scrollViewer = GetScrollViewerCached();
            scrollViewer?.ScrollToTop();

            _Refreshing = true;
            BuildDefaultFilter();

            var jobInfos = await GetAsyncJobs(JobListFilter);
            if (jobInfos == null) return;

            Heading.Text = string.Format(
                Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text,
                string.Empty);

            // Rows are re-sorted descending on the first column's bound property via reflection.
            // If that property is not found, every key is null and the server order stays.
            JobInfos = jobInfos
                .OrderByDescending(x =>
                    typeof(JobInfo)
                        .GetProperty(dataGridView1.Columns[0].SortMemberPath)
                        ?.GetValue(x))
                .ToArray();

            await UpdateHeadingWithServerJobCountsAsync();

            // The new collection holds the objects that the JobInfos setter already ran through
            // AddRow, so their times are already local.
            JobInfoLists = new ObservableCollection<JobInfo>(JobInfos);
            dataGridView1.ItemsSource = JobInfoLists;
        }
        catch (Exception ex)
        {
            ShowExceptionToUser(ex);
        }
        finally
        {
            _Refreshing = false;
        }
    }

    /// <summary>
    /// Pauses auto-refresh and loads the jobs in ascending order (oldest first).
    /// </summary>
    public async Task ScrollToBottom()
    {
        try
        {
            var scrollViewer = GetScrollViewerCached();
            scrollViewer?.ScrollToTop();

            // Unlike ScrollToTop, this turns auto-refresh off; otherwise the next tick would
            // restore the default descending page.
            AutoRefresh = false;
            _Refreshing = true;
            BuildDefaultFilter();
            // Only the direction differs from the defaults: Id ascending, so the oldest jobs come
            // first.
            JobListFilter.SortOrder = SortOrder.Ascending;

            var jobInfos = await GetAsyncJobs(JobListFilter);
            if (jobInfos == null) return;

            Heading.Text = string.Format(
                Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text,
                string.Empty);

            JobInfos = jobInfos
                .OrderBy(x =>
                    typeof(JobInfo)
                        .GetProperty(dataGridView1.Columns[0].SortMemberPath)
                        ?.GetValue(x))
                .ToArray();

            await UpdateHeadingWithServerJobCountsAsync();

            JobInfoLists = new ObservableCollection<JobInfo>(JobInfos);
            dataGridView1.ItemsSource = JobInfoLists;
        }
        catch (Exception ex)
        {
            ShowExceptionToUser(ex);
        }
        finally
        {
            _Refreshing = false;
        }
    }

    /// <summary>
    /// Applies the current filter, fetching fresh items and refilling the grid.
    /// </summary>
    public async Task<bool> ApplyFilterAsync(bool refresh = true)
    {
        bool result = false;

        try
        {
            JobInfo[] jobInfos;
            _Refreshing = true;

            var filter = XmlConverter.CloneWithXmlSerialization(JobListFilter, false);
            // The clone fixes the page at 100 rows and asks the server to skip locked rows,
            // leaving the shared filter as it was.
            filter.Count           = 100;
            filter.SkipLockedRows  = true;
            // For a sort column other than Id, the server order is cleared and ApplySort reorders
            // the page locally using the shared filter's column.
            if (JobListFilter.OrderByColumn != IdColumnName)
                filter.OrderByColumn = null;

            try
            {
                jobInfos = await GetAsyncJobs(filter);
                if (jobInfos == null) return false;

                jobInfos = ApplySort(filter, jobInfos);

                await UpdateHeadingWithServerJobCountsAsync();

                // The rebuild runs on the grid's dispatcher. The selected job is remembered by Id
                // and re-selected afterwards, because the row objects are new instances.
                dataGridView1.Dispatcher.Invoke(() =>
                {
                    long? selectedJobId = (dataGridView1.SelectedItem as JobInfo)?.Id;

                    JobInfoLists.Clear();
                    // Clearing first and then skipping Ids already added removes duplicates that
                    // the server may return within one page.
                    foreach (var jobInfo in jobInfos.Where(x =>
                        JobInfoLists.All(y => y.Id != x.Id)))
                        AddRow(jobInfo);

                    SelectGridItem(selectedJobId);
                });

                result = true;
                _ScrollViewer.ScrollToTop();
            }
            catch (Exception ex)
            {
                // Disconnections end the refresh with false and mark the server inactive. Other
                // exceptions are rethrown, and the timer tick's handler turns auto-refresh off.
                if (IsServerDisconnectionException(ex))
                    ServerActive = false;
                else
                    throw;

                return false;
            }
        }
        finally
        {
            _Refreshing = false;
        }

        return result;
    }

    /// <summary>
    /// Sorts an array of JobInfo items client-side based on the filter's OrderByColumn and SortOrder.
    /// </summary>
    public JobInfo[] ApplySort(JobListFilter filter, JobInfo[] jobInfos)
    {
        if (jobInfos == null)
            return null;

        // The column name comes from the control's JobListFilter, not the argument, because
        // ApplyFilterAsync clears OrderByColumn on its clone. Only the direction is read from
        // filter.
        if (JobListFilter.OrderByColumn != IdColumnName)
        {
            var prop = JobListFilter.OrderByColumn;
            // Property values are read by reflection for each comparison. An unknown property name
            // gives null keys, and LINQ's stable sort then leaves the order unchanged.
            jobInfos = filter.SortOrder == SortOrder.Descending
                ? jobInfos
                    .OrderByDescending(x =>
                        typeof(JobInfo).GetProperty(prop)?.GetValue(x))
                    .ToArray()
                : jobInfos
                    .OrderBy(x =>
                        typeof(JobInfo).GetProperty(prop)?.GetValue(x))
                    .ToArray();
        }

        return jobInfos;
    }

    /// <summary>
    /// Re-selects the grid item with the given job Id, if it is still present.
    /// </summary>
    private void SelectGridItem(long? selectedJobId)
    {
        if (!selectedJobId.HasValue)
            return;

        // Selection is matched by Id because the collection now holds different objects. A job
        // that dropped off the page leaves nothing selected.
        var jobInfo = JobInfoLists.FirstOrDefault(j => j.Id == selectedJobId);
        if (jobInfo != null)
            dataGridView1.SelectedItem = jobInfo;
    }

    // ====================================================
    // Event handlers
    // ====================================================

    private async void dataGridView1_CellDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (this.dataGridView1.SelectedRow == null)
            return;
        // The selected row's index is taken as an index into JobInfoLists, which is the bound
        // ItemsSource.
        await MonitorItem(dataGridView1.SelectedRow.GetIndex());
    }

    private async void Instance_TimerTick(object sender, EventArgs e)
    {
        // Only ever fire the auto-refresh when this control is actually visible.
        if (Visibility != Visibility.Visible) return;

        HandleVisibilityOfAdvancedSearchLabel();

        // Selecting several rows turns auto-refresh off, since a refresh would clear the
        // collection and lose the multi-selection.
        if (dataGridView1.SelectedRows.Count() > 1)
            AutoRefresh = false;

        // Always refresh command states — even when paused — so Resume/Pause
        // buttons always reflect the current AutoRefresh value.
        IdeManager.Instance.RefreshEnabledDisabled(ToolBarJobList.CommandLinks);

        // The tick still refreshes the label and commands above when paused or busy, but skips
        // fetching.
        if (!AutoRefresh || _Refreshing) return;

        try
        {
            // The flag is set before the connection check. ApplyFilterAsync sets and clears it
            // again, and this finally block clears it once more.
            _Refreshing = true;
            if (JaldaLinContext.Client.Servers.Current.IsConnected && JaldaLinContext.Client.IsActive)
                await ApplyFilterAsync();
        }
        catch (Exception)
        {
            // Any exception that reaches here, such as one rethrown by ApplyFilterAsync, stops
            // auto-refresh until it is resumed.
            AutoRefresh = false;
        }
        finally
        {
            _Refreshing = false;
        }
    }

    private static bool IsServerDisconnectionException(Exception ex)
    {
        bool MessageIndicatesDisconnection(string message)
        {
            // Disconnection is detected partly by matching these message fragments, so a change to
            // the server's wording changes the result.
            return message.Contains("Server is disconnected") ||
                   message.Contains("Server is not connected") ||
                   message.Contains("Unable to read data from the transport connection") ||
                   message.Contains("Operation canceled");
        }

        // Check the main exception
        if ((ex is ServiceException || ex is CPException) && MessageIndicatesDisconnection(ex.Message))
            return true;

        // Check inner exceptions, then fall back to the main exception's message
        return CheckInnerExceptions(ex.InnerException, MessageIndicatesDisconnection)
               || MessageIndicatesDisconnection(ex.Message);

        bool CheckInnerExceptions(Exception innerEx, Func<string, bool> checkMessage)
        {
            while (innerEx != null)
            {
                // Walks the whole inner-exception chain; a socket, HTTP or cancellation exception
                // at any depth counts as a disconnection.
                if (innerEx is SocketException or HttpRequestException or TaskCanceledException or OperationCanceledException)
                    return true;

                // Check the message of the inner exception
                if (checkMessage(innerEx.Message))
                    return true;

                innerEx = innerEx.InnerException;
            }

            return false;
        }
    }

    private void HandleVisibilityOfAdvancedSearchLabel()
    {
        if (_advancedSearchAppliedLabel == null)
        {
            // The label command is looked up by its link key and cached once found. Until it
            // exists, the lookup repeats on every tick.
            var index = ToolBarJobList.CommandLinks.IndexOf("Advance Search Applied.Advance Search Applied");
            _advancedSearchAppliedLabel = index > -1 ? ToolBarJobList.CommandLinks[index].CommandCore as ISelmerelBarLabelCommand : null;
        }

        if (_advancedSearchAppliedLabel != null)
            _advancedSearchAppliedLabel.Visible = (JobListFilter?.IsAdvanceSearchApplied ?? false)
                ? Visibility.Visible
                : Visibility.Collapsed;
    }

    private async void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        var grid = sender as SelmerelDataGridWpf;
        if (e.Key == Key.Enter)
        {
            if (grid?.CurrentItem != null)
                await MonitorItem(grid.SelectedRow.GetIndex());

            e.Handled = true;
        }
        else if (e.Key == Key.Space)
        {
            if (this.dataGridView1.SelectedRow == null) return;

            // Space selects the row below the current one. ContainerFromIndex returns null for
            // rows that are not realized, such as rows off-screen under virtualization, and then
            // nothing happens.
            if (this.dataGridView1.ItemContainerGenerator.ContainerFromIndex(
                    dataGridView1.SelectedRow.GetIndex() + 1) is not DataGridRow row) return;

            // Clearing and re-setting IsSelected makes the change register even when the row's
            // state is already true.
            row.IsSelected = false;
            row.IsSelected = true;
        }
    }

    // ====================================================
    // Toolbar setup
    // ====================================================

    protected virtual void BuildToolbar()
    {
        ServerToolbarBuilder builder = new ServerToolbarBuilder();
        // The grid gets a back-reference before the builder runs, so toolbar commands can reach
        // this control through it.
        dataGridView1.JobInfoListControl = this;
        builder.BuildJoblistToolBar(ToolBarJobList, dataGridView1, DocumentWindowJobList);

        HandleVisibilityOfAdvancedSearchLabel();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Heading.Text = Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text;
        ToolBarJobList.Text = Localizable.Controls.JobInfoListControl_toolBarJobList_Text;
    }

    // ====================================================
    // Job selection and monitoring
    // ====================================================

    /// <summary>Opens the job monitor for the selected row.</summary>
    private async Task MonitorItem(int dataGridRowIndex)
    {
        // Out-of-range indices, including -1 from a missing row, are ignored.
        if (dataGridRowIndex < 0 || dataGridRowIndex >= JobInfoLists.Count)
            return;

        var jobInfo = JobInfoLists[dataGridRowIndex];

        // Jobs whose ProcessType marks an async endpoint request are never opened in the monitor.
        if (jobInfo == null || IsAsyncEndpointRequest(jobInfo))
            return;

        try
        {
            await TransferStarter.MonitorItemAsync(jobInfo);
        }
        catch (ServerException serverException)
        {
            InfoBoxWPF.ShowError(this, serverException);
        }
    }

    public static JobStatus GetJobStatusEnumFromDescription(string description)
    {
        // Matches the enum value whose description equals the text. With no match, FirstOrDefault
        // returns the zero value of JobStatus.
        return ((JobStatus[])Enum.GetValues(typeof(JobStatus))).FirstOrDefault(v => v.GetDescription() == description);}

    private static bool IsAsyncEndpointRequest(JobInfo jobInfo)
    {
        return jobInfo?.ProcessType == "EndpointRequestAsync";
    }

    public JobInfo GetSelectedJobInfo()
    {
        // Only the first selected item is returned; items that are not JobInfo give null.
        if (dataGridView1.SelectedItems.Count == 0)
            return null;
        return dataGridView1.SelectedItems[0] as JobInfo;
    }

    public IReadOnlyCollection<JobInfo> GetSelectedJobInfos()
    {
        // Returns null rather than an empty list when nothing is selected, so callers must check
        // for null.
        if (dataGridView1.SelectedItems.Count == 0)
            return null;
        return dataGridView1.SelectedItems.OfType<JobInfo>().ToList();
    }

    public void SetSelectedJobInfo(int rowIndex)
    {
        // Out-of-range indices, such as -1 from GetPreviousJobInfoIndex at the first row, are
        // ignored.
        if (rowIndex < 0 || rowIndex >= dataGridView1.ItemsSource.GetCount())
            return;

        if (dataGridView1.ItemContainerGenerator.ContainerFromIndex(rowIndex) is not DataGridRow row)
            return;

        row.IsSelected = false;
        row.IsSelected = true;
    }

    public int GetNextJobInfoIndex()
    {
        if (this.dataGridView1.SelectedRow == null) return -1;
        // The result is not bounded: on the last row it equals the row count, which
        // SetSelectedJobInfo rejects.
        return this.dataGridView1.SelectedRow.GetIndex() + 1;
    }

    public int GetPreviousJobInfoIndex()
    {
        if (this.dataGridView1.SelectedRow == null) return -1;
        return this.dataGridView1.SelectedRow.GetIndex() - 1;
    }

    // ====================================================
    // Grid internal methods
    // ====================================================

    private void RefreshView()
    {
        // Rebuilds from the stored page. The setter already ignores null, so this guard only
        // covers calls before any page arrives.
        if (JobInfos == null) return;

        JobInfoLists.Clear();
        foreach (var jobInfo in JobInfos)
            AddRow(jobInfo);
    }

    /// <summary>
    /// Adds a single job info row to the grid with computed duration and
    /// localized timestamps.
    /// </summary>
    /// <param name="jobInfo">The job info to add.</param>
    /// <param name="insert">True to insert at index 0 (top of grid); false to append.</param>
    protected virtual void AddRow(JobInfo jobInfo, bool insert = false)
    {
        // The status text from the server is mapped back to the enum, which the duration needs to
        // tell running jobs apart.
        var status = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), jobInfo.Status);

        // The duration is computed before StartTime is converted to local time. Moving it below
        // would mix a local start with an unconverted end.
        jobInfo.durationStr = CalculateDuration(jobInfo.StartTime, jobInfo.EndTime, status);

        jobInfo.parent = jobInfo.ParentId == 0 ? string.Empty : jobInfo.ParentId.ToString();

        if (!string.IsNullOrWhiteSpace(jobInfo.Description))
            jobInfo.scheduledJob = jobInfo.Description;
        else
            jobInfo.scheduledJob = jobInfo.ScheduleItemId == 0 ? string.Empty : jobInfo.ScheduleItemId.ToString();

        // Each object is changed in place. Only QueuedTime and StartTime are converted, and
        // EndTime keeps its original value.
        jobInfo.QueuedTime = jobInfo.QueuedTime.ToLocalTimeWithMinMaxCheck();
        jobInfo.StartTime = jobInfo.StartTime.ToLocalTimeWithMinMaxCheck();

        if (insert)
            JobInfoLists.Insert(0, jobInfo);
        else
            JobInfoLists.Add(jobInfo);
    }

    /// <summary>
    /// Computes a human-readable duration string between start and end times.
    /// Returns empty string if start is null or if end is null and the job is not running.
    /// </summary>
    protected string CalculateDuration(DateTime? start, DateTime? end, JobStatus status)
    {
        // A job with no start, or with no end that is not running, shows a blank duration.
        if (!start.HasValue || (!end.HasValue && status != JobStatus.Running))
            return string.Empty;

        // A running job with no end is measured up to now in UTC. For example, a start of 10:00
        // UTC read at 10:05 UTC gives five minutes.
        if (!end.HasValue && status == JobStatus.Running)
            end = DateTime.Now.ToUniversalTimeWithMinMaxCheck();

        var duration = end.Value - start.Value;

        return duration.GetDisplayString();
    }

    private async void Hyperlink_ClickAsync(object sender, RoutedEventArgs e)
    {
        ErrorInfo errorInfo = null;

        try
        {
            var jobInfo = (JobInfo)dataGridView1.SelectedItem;
            if (jobInfo == null)
                return;

            // Error details are fetched only for jobs whose status has terminated. Any failure,
            // including a bad selection cast, is shown as an ErrorInfo built from the exception.
            if (GetJobStatusEnumFromDescription(jobInfo.Status).HasTerminated())
                errorInfo = await ServerAsync.GetJobErrorInfoAsync(jobInfo.Id);
        }
        catch (Exception exception)
        {
            errorInfo = new ErrorInfo(exception);
        }

        if (errorInfo != null)
            InfoBoxWPF.ShowError(Parent as Window, errorInfo);
    }

    /// <summary>
    /// Logs an exception to the output window.
    /// </summary>
    /// <param name="ex">The exception to log.</param>
    public static void WriteExceptionToOutputWindow(Exception ex)
    {
        // Calls from other threads block on a synchronous dispatch to the UI thread and then rerun
        // this method there.
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.Invoke(() => WriteExceptionToOutputWindow(ex));
            return;
        }

        // Without an output window the exception is dropped silently.
        if (IdeManager.Instance?.OutputWindow == null) return;
        IdeManager.Instance?.OutputWindow.MakeActive("Server Manager");
        IdeManager.Instance.OutputWindow.ChangeOutputType("Server Manager");
        IdeManager.Instance.OutputWindow.Add("Server Manager", ex.ToString());
    }

    /// <summary>
    /// Shows an exception to the user. When auto-refresh is enabled, logs to the output
    /// window. Otherwise shows a toast notification.
    /// </summary>
    /// <param name="ex">The exception to show.</param>
    public void ShowExceptionToUser(Exception ex)
    {
        // While auto-refresh runs, errors go to the output window, so a refresh failing every two
        // seconds logs instead of raising a toast on each tick.
        if (AutoRefresh)
        {
            WriteExceptionToOutputWindow(ex);
            return;
        }

        ShowServerExceptionToastNotification(ex);
    }

    /// <summary>
    /// Shows an exception as a toast notification. Handles server disconnection
    /// gracefully by showing a friendly message. Always marshals to the UI thread.
    /// </summary>
    /// <param name="ex">The exception to show.</param>
    public static void ShowServerExceptionToastNotification(Exception ex)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.Invoke(() =>
                ShowServerExceptionToastNotification(ex));
            return;
        }

        // Only the direct inner exception's type name is checked. HTTP and socket failures get the
        // localized not-connected message; everything else is shown as is.
        var innerExceptionType = ex.InnerException?.GetType()?.Name;
        if (innerExceptionType == "HttpRequestException" ||
            innerExceptionType == "SocketException")
        {
            ToastNotification.ShowError(
                Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            return;
        }

        ToastNotification.ShowError(ex);
    }

    /// <summary>
    /// Async server call: fetches job info entries with a 90 second timeout.
    /// Handles BadTenantException, server disconnection, and timeouts directly.
    /// </summary>
    private async Task<JobInfo[]> GetAsyncJobs(JobListFilter filter)
    {
        try
        {
            // A 90-second token bounds both the queued task and the wait. WaitAsync stops waiting
            // when it fires, and the server call itself does not receive the token.
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(90));
            var task = Task.Run(async () => await ServerAsync.GetJobInfosAsync(filter), cts.Token);
            return await task.WaitAsync(cts.Token);
        }
        catch (OperationCanceledException)
        {
            // Timeout — treat as server disconnection
            await Dispatcher.InvokeAsync(() => { AutoRefresh = false; });
            return null;
        }
        catch (CPException ex)
        {
            // When the server reports a missing tenant, the connection is marked as disconnected
            // and the server name is cleared before the usual disconnection handling.
            if (ex.ErrorInfo?.ExceptionClassName == typeof(Selmerel.DataContracts.Server.TenantNotFoundException).FullName)
            {
                if (ServerAsync != null)
                    ServerAsync.IsConnected = false;
                if (ServerAsync?.ServerInfo != null)
                    ServerAsync.ServerInfo.ServerName = null;
            }

            if (IsServerDisconnectionException(ex))
                await Dispatcher.InvokeAsync(() =>
                {
                    AutoRefresh = false;
                    ServerActive = false;
                });

            // After the error is shown, control falls out of the catch to the final return, so the
            // caller gets null.
            await Dispatcher.InvokeAsync(() => ShowExceptionToUser(ex));
        }
        catch (AggregateException exception)
        {
            await Dispatcher.InvokeAsync(() => AutoRefresh = false);
            await Dispatcher.InvokeAsync(() => ShowExceptionToUser(exception));
        }
        catch (Exception exception)
        {
            // Disconnections here mark the server inactive but leave auto-refresh as it is. Other
            // errors turn auto-refresh off, and neither path shows a message.
            if (IsServerDisconnectionException(exception))
            {
                await Dispatcher.InvokeAsync(() => ServerActive = false);
                return null;
            }

            await Dispatcher.InvokeAsync(() => AutoRefresh = false);
            return null;
        }

        return null;
    }
}
