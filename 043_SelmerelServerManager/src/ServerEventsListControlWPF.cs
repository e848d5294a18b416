/*
 * Shows server events in a WPF data grid backed by an observable collection. Events are loaded
 * through ServerAsync.GetEventsAsync using a ServerEventFilter that the toolbar commands edit and
 * that is saved as XML under a defaults tag. A five-second DispatcherTimer, started on Loaded and
 * stopped on Unloaded, re-runs ApplyFilterAsync while auto refresh is on and no other load is
 * running. Reaching the bottom of the grid's scroll viewer appends the next batch through
 * GetItemsIncremental. Sorting state flows both ways: column 0's sort direction decides which Id
 * bound each request uses, and the filter's Id ordering sets that direction back after each load;
 * rows are deduplicated by Id on every add or insert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.ServerManager
{
	public partial class ServerEventsListControlWPF : BaseUserControlWPF, ISelmerelGridViewContainer, ISynchronizeInvoke
	{
		/// <summary>
		/// Key under which SaveDefaults and GetDefaults store the filter XML.
		/// </summary>
		private const string _ServerLogTag = "ServerLogTag";

		private ClusterInfo _clusterInfo;

		public ObservableCollection<ServerEvent> ServerEventLists { get; set; }

		/// <summary>
		/// Cleared when an incremental fetch throws ServerException; no code in this class sets it
		/// back to true, so GetItemsIncremental returns null from then on.
		/// </summary>
		private bool ServerActive = true;

		/// <summary>
		/// True after ScrollToTop and false after ScrollToBottom; GetItemsIncremental combines it
		/// with GridSortOrder to decide whether scrolling down fetches more rows.
		/// </summary>
		public bool isScrollToTop = true;

		/// <summary>
		/// Set while a load is in progress so the timer tick skips starting another one.
		/// </summary>
		private bool _Refreshing;

		private ServerEvent[] _ServerEvents;

		private bool _SortingByRefresh;

		/// <summary>
		/// Turned off by sorting, multi-cell selection, ScrollToBottom and PauseAutoRefresh, and
		/// turned on only by ResumeAutoRefresh; loads that switch it off for their own duration
		/// restore the previous value in finally.
		/// </summary>
		private bool AutoRefresh { get; set; } = true;


		private ScrollViewer _dataGridScrollViewer;


		/// <summary>
		/// In design mode it returns before creating the collection and the timer, so both stay
		/// null there. The timer is only configured here; its Tick handler is attached on Loaded.
		/// </summary>
		public ServerEventsListControlWPF()
		{
			InitializeComponent();
			if (base.DesignMode)
			{
				return;
			}
			ServerEventLists = new ObservableCollection<ServerEvent>();
			SelmerelDataGridView.ItemsSource = ServerEventLists;
			SelmerelDataGridView.MRUTag = "ServerEventsGrid";
			Timer = new DispatcherTimer();
			Timer.Interval = TimeSpan.FromSeconds(5.0);
			
			// Handlers are attached on Loaded and detached on Unloaded, so a control that is
			// unloaded and loaded again ends with one handler of each kind rather than two.
			this.Loaded += ServerEventsListControlWPF_Loaded;
			this.Unloaded += ServerEventsListControlWPF_Unloaded;
		}


		private void ServerEventsListControlWPF_Loaded(object sender, RoutedEventArgs e)
		{
			SelmerelDataGridView.Loaded += SelmerelDataGridView_Loaded;
			SelmerelDataGridView.Sorting += new DataGridSortingEventHandler(selmerelDataGridView1_Sorted);
			Timer.Tick += new EventHandler(Instance_TimerTick);
			Timer.Start();
		}


		private void ServerEventsListControlWPF_Unloaded(object sender, RoutedEventArgs e)
		{
			SelmerelDataGridView.Loaded -= SelmerelDataGridView_Loaded;
			// Removing a freshly created delegate works because delegate equality compares target
			// and method.
			SelmerelDataGridView.Sorting -= new DataGridSortingEventHandler(selmerelDataGridView1_Sorted);
			Timer.Tick -= new EventHandler(Instance_TimerTick);
			Timer.Stop();
		}

		/// <summary>
		/// Runs once the grid's template is built, which is when its inner ScrollViewer exists to
		/// be found.
		/// </summary>
		private void SelmerelDataGridView_Loaded(object sender, RoutedEventArgs e)
		{
			_dataGridScrollViewer = GetScrollViewer(SelmerelDataGridView);
			if (_dataGridScrollViewer != null)
			{
				_dataGridScrollViewer.ScrollChanged += new ScrollChangedEventHandler(SelmerelDataGridView1_Scroll);
			}
		}

		/// <summary>
		/// Depth-first search of the visual tree that returns the first ScrollViewer met, including
		/// obj itself, or null if there is none.
		/// </summary>
		private ScrollViewer GetScrollViewer(DependencyObject obj)
		{
			if (obj is ScrollViewer)
			{
				return (ScrollViewer)obj;
			}

			for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); ++i)
			{
				var child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
				var childScrollViewer = GetScrollViewer(child);
				if (childScrollViewer != null)
					return childScrollViewer;
			}

			return null;
		}
		
		/// <summary>
		/// Determines whether the Auto refresh flag is On or Off
		/// </summary>
		public bool IsAutoRefreshOn => AutoRefresh;

		/// <summary>
		/// Each assignment rebuilds the toolbar, whose commands ResetFilterCommands looks up.
		/// </summary>
		public ClusterInfo ClusterInfo
		{
			get
			{
				return _clusterInfo;
			}
			set
			{
				_clusterInfo = value;
				BuildToolbar();
			}
		}

		public ServerEventFilter ServerEventFilter { get; set; }

		/// <summary>
		/// A null filter gives false. Example: ordering by Id with range All, empty search text, no
		/// server names and severity All gives false; changing only the severity, or ordering first
		/// by any column other than Id, gives true.
		/// </summary>
		internal bool IsFilterOrSearchApplied
		{
			get
			{
				bool result = false;
				if (ServerEventFilter != null)
				{
					bool orderByApplied = ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName;
					bool otherFilterApplied = ServerEventFilter.DataRange != DateRangeType.All ||
						!string.IsNullOrEmpty(ServerEventFilter.SearchText) ||
						ServerEventFilter.ServerNames.Count > 0 ||
						ServerEventFilter.Severity != ServerEventSeverity.All;

					result = orderByApplied || otherFilterApplied;
				}
				return result;
			}
		}

		/// <summary>
		/// Setting this replaces all rows through AddItemsToGrid with append false; a null array
		/// leaves the grid unchanged.
		/// </summary>
		public ServerEvent[] ServerEvents
		{
			get
			{
				return _ServerEvents;
			}
			set
			{
				_ServerEvents = value;
				AddItemsToGrid(value, false);
			}
		}

		private SortOrder GetSortOrder()
		{
			// A column with no sort direction counts as descending. The result is inverted: the
			// grid showing ascending maps to SortOrder.Descending, and anything else maps to
			// SortOrder.Asc.
			return SelmerelDataGridView.Columns[0].SortDirection.GetValueOrDefault(ListSortDirection.Descending) != ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
		}

		/// <summary>
		/// Recomputed on every read from column 0's current sort direction, so it changes whenever
		/// SortDataGrid or the user sorts that column.
		/// </summary>
		private SortOrder GridSortOrder => GetSortOrder();


		public SelmerelDataGridWpf SelmerelDatagridView => SelmerelDataGridView;


		public DispatcherTimer Timer { get; set; }
		public string IdColumnName => "Id";
		/// <summary>
		/// When the first ordering is Id, startAt is used as an Id bound: FromId if GridSortOrder
		/// is Ascending, FromIdDescending if Descending. Otherwise it is a row offset in StartAt.
		/// Server errors are shown to the user and give null.
		/// </summary>
		public async Task<object[]> GetItemsStartingAt(int startAt)
		{
			ServerEventFilter filter = ServerEventFilter.CloneWithXmlSerialization(false);

			if (filter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName == IdColumnName)
			{
				if (GridSortOrder == SortOrder.Ascending)
				{
					filter.FromId = startAt;
				}
				if (GridSortOrder == SortOrder.Descending)
				{
					filter.FromIdDescending = startAt;
				}
			}
			else
			{
				filter.StartAt = startAt;
			}
			try
			{
				return await ServerAsync.GetEventsAsync(filter);
			}
			catch (ServerException ex)
			{
				InfoBoxWPF.ShowError(ex);
				return null;
			}
		}

		/// <summary>
		/// Called by the scroll handler with the last row's Id. Because GridSortOrder is inverted,
		/// a grid showing the highest Id first yields Ascending here and sends that Id as
		/// FromIdDescending. Example: rows 100 down to 51 send FromIdDescending = 51.
		/// </summary>
		public async Task<object[]> GetItemsIncremental(int FromId)
		{
			if (Server == null || !ServerActive)
			{
				return null;
			}
			ServerEventFilter filter = ServerEventFilter.CloneWithXmlSerialization(false);

			if (GridSortOrder == SortOrder.Ascending)
			{
				filter.FromIdDescending = FromId;
			}
			if (GridSortOrder == SortOrder.Descending)
			{
				filter.FromId = FromId;
			}
			try
			{
				// No fetch happens when column 0 is not ascending after ScrollToBottom, or is
				// ascending after ScrollToTop.
				if ((GridSortOrder == SortOrder.Ascending && !isScrollToTop) || (GridSortOrder == SortOrder.Descending && isScrollToTop))
				{
					return null;
				}
				return await ServerAsync.GetEventsAsync(filter);
			}
			catch (ServerException)
			{
				// One server failure here stops every later incremental fetch for this control
				// instance.
				ServerActive = false;
				return null;
			}
		}

		/// <summary>
		/// Each element must be a ServerEvent, since the foreach cast throws otherwise; rows whose
		/// Id is already present are skipped by AddRow.
		/// </summary>
		public void AddItemsToGrid(object[] items, bool append = false)
		{
			if (items == null)
			{
				return;
			}
			if (!append)
			{
				ServerEventLists.Clear();
			}

			foreach (ServerEvent serverEvent in items)
			{
				AddRow(serverEvent);
			}
		}
		public void InsertItemsAtTopofTheGrid(object[] items)
		{
			if (items == null || items.Length==0)
			{
				return;
			}
			// Inserting from last to first at index 0 keeps the batch's order: [a, b, c] inserts
			// c, then b, then a, leaving a, b, c at the top.
			for (int i = items.Length - 1; i >= 0; i--)
			{
				ServerEvent item = (ServerEvent)items[i];
				InsertRow(item);
			}
		}


		private async void Instance_TimerTick(object sender, EventArgs e)
		{
			// Selecting more than one cell switches auto refresh off until ResumeAutoRefresh is
			// called.
			if (SelmerelDataGridView.SelectedCells.Count > 1)
			{
				AutoRefresh = false;
			}
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
			// With refresh false the filter's MaxItems is kept and the grid is not cleared; unseen
			// Ids are appended and the Id sort is then reapplied. Exceptions are discarded here,
			// because one escaping an async void handler would be rethrown on the dispatcher.
			if (Visible && AutoRefresh && !_Refreshing)
            {
                try
                {
					await ApplyFilterAsync(refresh:false);
				}
                catch
                {
                    
                }
			}
		}

		/// <summary>
		/// ScrollChanged fires for any scroll or size change; the condition holds at the bottom,
		/// and also when all rows fit (ScrollableHeight 0).
		/// </summary>
		private async void SelmerelDataGridView1_Scroll(object sender, ScrollChangedEventArgs e)
		{
			if (e.VerticalOffset >= _dataGridScrollViewer.ScrollableHeight)
			{
				// Auto refresh is paused during the fetch so a timer tick cannot reload the grid
				// mid-append, and the previous value is restored in finally.
				bool refresh = AutoRefresh;
				try
				{
					AutoRefresh = false;
					int FromId = 0;
					if (ServerEventLists.Count > 0)
					{
						ServerEvent serverEvent = ServerEventLists.LastOrDefault();
						if (serverEvent != null)
						{
							FromId = Convert.ToInt32(serverEvent.Id);
						}
					}
					var events = await GetItemsIncremental(FromId);
					AddItemsToGrid(events, append: true);
					if (events != null && events.Length!=0)
					{
						// Returns to the offset captured in the event once new rows have been
						// appended.
						_dataGridScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
					}
				}
				catch (Exception ex)
				{
					InfoBoxWPF.ShowError(ex);
				}
				finally
				{
					AutoRefresh = refresh;
				}
			}
		}

		public void PauseAutoRefresh()
		{
			AutoRefresh = false;
		}

		/// <summary>
		/// Rebuilds the default filter, discarding the current search, range, severity, server and
		/// sort choices, before re-enabling timer refresh.
		/// </summary>
		public void ResumeAutoRefresh()
		{
			BuildDefaultFilter();
			AutoRefresh = true;
		}

		/// <summary>
		/// Uses the saved filter if one exists, otherwise the built-in default.
		/// </summary>
		public void Init()
        {
			AssignDefaultFilter();
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		/// <summary>
		/// With false, the saved filter is ignored and the built-in default is used.
		/// </summary>
		public void Init(bool showDefaultFilter)
		{
			if (showDefaultFilter) Init();
			else
			{
				BuildDefaultFilter();
			}
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		/// <summary>
		/// Each new command instance is created only to read its FullName, which locates the live
		/// command on the toolbar; that command is then set to the current filter's values. The
		/// toolbar must already hold these commands.
		/// </summary>
		internal void ResetFilterCommands()
		{
			// Reset Text
			ToolbarSearchTextBoxForServerEvents toolbarSearchTextBoxForPipelines =
				new ToolbarSearchTextBoxForServerEvents(this);
			(GetCommandFromToolbar(toolbarSearchTextBoxForPipelines.FullName).CommandCore as
				ToolbarSearchTextBoxForServerEvents).ControlValue = ServerEventFilter.SearchText;

			ToolBarButtonDateRangeCombo datePickerCombo = new ToolBarButtonDateRangeCombo(this);
			(GetCommandFromToolbar(datePickerCombo.FullName).CommandCore as ToolBarButtonDateRangeCombo).Reset(ServerEventFilter.DataRange);

			// Reset Status
			ToolBarButtonSeverityCombo statusCombo = new ToolBarButtonSeverityCombo(this);
			(GetCommandFromToolbar(statusCombo.FullName).CommandCore as ToolBarButtonSeverityCombo).Reset(ServerEventFilter.Severity);

			// The servers combo is only looked up outside cloud deployments.
			if (!JaldaLinContext.IsCloudDeployment)
			{
				ToolBarButtonServersForServerEventsCombo serverComboBox = new ToolBarButtonServersForServerEventsCombo(this);
				(GetCommandFromToolbar(serverComboBox.FullName).CommandCore as ToolBarButtonServersForServerEventsCombo).Reset(ServerEventFilter.ServerNames);
			}
		}

		private Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink GetCommandFromToolbar(string FullName)
		{
			var index = selmerelToolbar.CommandLinks.IndexOf(FullName, true, null);
			return selmerelToolbar.CommandLinks[index];
		}

		/// <summary>
		/// Any sort click stops auto refresh. When the view has no sort, the clicked header text is
		/// stored with Ascending. Otherwise the column matching the view's current sort is stored
		/// with the order from GridSortOrder.
		/// </summary>
		private void selmerelDataGridView1_Sorted(object sender, DataGridSortingEventArgs e)
		{
			AutoRefresh = false;
			if (_SortingByRefresh)
			{
				return;
			}
			var sortedColumnName = GetSortedColumnName(SelmerelDataGridView, ServerEventLists);

			if (string.IsNullOrEmpty(sortedColumnName))
			{
				ServerEventFilter.OrderByList.Clear();
				var IdOrder = new OrderBy
				{
					FieldName = e.Column.Header.ToString(),
					SortOrder = SortOrder.Ascending
				};
				ServerEventFilter.OrderByList.Add(IdOrder);
				return;
			}
			ServerEventFilter.OrderByList.Clear();
			var orderby = new OrderBy
			{
				FieldName = sortedColumnName,
				SortOrder = GridSortOrder
			};
			ServerEventFilter.OrderByList.Add(orderby);
		}

		/// <summary>
		/// Maps the view's first SortDescription back to a column by SortMemberPath; gives null
		/// when the view is unsorted or no column matches.
		/// </summary>
		private string GetSortedColumnName(DataGrid dataGrid, ObservableCollection<ServerEvent> sourceCollection)
		{
			var view = CollectionViewSource.GetDefaultView(sourceCollection);
			if (view != null && view.SortDescriptions.Count > 0)
			{
				var sortDescription = view.SortDescriptions[0];
				var sortedColumn = dataGrid.Columns.FirstOrDefault(c => c.SortMemberPath == sortDescription.PropertyName);
				if (sortedColumn != null)
				{
					return sortedColumn.SortMemberPath.ToString();
				}
			}
			return null;
		}

		public void SetHeader(string header)
		{
			navigationBarPanel1.Text = header;
		}

		/// <summary>
		/// Nothing is saved while the filter is null.
		/// </summary>
		public void SaveDefaults()
		{
			if (ServerEventFilter == null)
			{
				return;
			}
			DefaultManager.SetDefault(_ServerLogTag, XmlConverter.ClassObjectToXml(ServerEventFilter, null, null));
		}

		/// <summary>
		/// Returns null when no default has been stored or the stored text is empty.
		/// </summary>
		public ServerEventFilter GetDefaults()
		{
			ServerEventFilter result = null;
			string @default = DefaultManager.GetDefault(_ServerLogTag);
			if (!string.IsNullOrEmpty(@default))
			{
				result = (ServerEventFilter)XmlConverter.XmlToClassObject(@default, typeof(ServerEventFilter));
			}
			return result;
		}

		private void AssignDefaultFilter()
		{
			var filter = GetDefaults();

			if (filter != null)
			{
				// A saved Id ordering is reset to Descending whatever direction was saved;
				// orderings on other fields are left as saved.
				SetDefaultOrderByToDescending(filter.OrderByList);
				ServerEventFilter = filter;
				ResetFilterCommands();
				return;
			}
			BuildDefaultFilter();
		}

		private void SetDefaultOrderByToDescending(List<OrderBy> orderByList)
		{
			foreach (var orderBy in orderByList)
			{
				if (orderBy.FieldName == IdColumnName)
				{
					orderBy.SortOrder = SortOrder.Descending;
				}
			}
		}
		/// <summary>
		/// Replaces the filter with one ordered by Id (descending unless told otherwise), all dates
		/// and severities, 50 rows from offset 0, then pushes those values to the toolbar.
		/// </summary>
		private void BuildDefaultFilter(bool sortDescending = true)
		{
			ServerEventFilter = new ServerEventFilter();
			ServerEventFilter.OrderByList.Add(new OrderBy(IdColumnName, sortDescending ? SortOrder.Descending: SortOrder.Ascending));
			ServerEventFilter.DataRange = DateRangeType.All;
			ServerEventFilter.StartAt = 0;
			ServerEventFilter.MaxItems = 50;
			ServerEventFilter.Severity = ServerEventSeverity.All;
			ResetFilterCommands();
		}

		/// <summary>
		/// Reloads the first 50 events by descending Id, replaces every row and marks the grid as
		/// showing from the top. Errors go to HandleServerException, and AutoRefresh is left as it
		/// was.
		/// </summary>
		public async Task ScrollToTop()
		{
			try
			{
				_Refreshing = true;
				isScrollToTop = true;
				BuildDefaultFilter();
				var beginResult = await ServerAsync.GetEventsAsync(ServerEventFilter);
				navigationBarPanel1.Text = string.Format(Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text, string.Empty);
				ServerEvents = beginResult;
				SortDataGrid(SelmerelDataGridView, IdColumnName, ListSortDirection.Descending);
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
		/// Works like ScrollToTop but with ascending Id, and turns auto refresh off, leaving it off
		/// after returning.
		/// </summary>
		public async Task ScrollToBottom()
		{
			try
			{
				AutoRefresh = false;
				_Refreshing = true;
				isScrollToTop = false;
				BuildDefaultFilter(sortDescending: false);
				var beginResult = await ServerAsync.GetEventsAsync(ServerEventFilter);
				navigationBarPanel1.Text = string.Format(Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text, string.Empty);
				ServerEvents = beginResult;
				SortDataGrid(SelmerelDataGridView, IdColumnName, ListSortDirection.Ascending);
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
		/// Setting column 0's SortDirection keeps the header glyph in line with the view, and
		/// because GetSortOrder reads that same column it also changes GridSortOrder.
		/// </summary>
		public void SortDataGrid(DataGrid dataGrid, string columnName, ListSortDirection direction)
		{
			var view = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
			if (view != null)
			{
				view.SortDescriptions.Clear();
				view.SortDescriptions.Add(new SortDescription(columnName, direction));
				dataGrid.Columns[0].SortDirection = direction; 
				view.Refresh();
			}
		}

		/// <summary>
		/// Reloads the grid from the current filter while trying to keep the selected row and cell.
		/// With refresh, the request size follows the grid: 30 rows give MaxItems 50, and 120 rows
		/// give 120.
		/// </summary>
		public async Task ApplyFilterAsync(bool refresh = true)
		{
			bool autoRefreshValue = AutoRefresh;
			try
			{

				AutoRefresh = false;
				_Refreshing = true;
				ServerEventFilter filter = ServerEventFilter?.CloneWithXmlSerialization(false);
				if (filter == null)
				{
					return;
				}
				// A non-Id ordering is removed from the request and applied locally by ApplySort
				// instead.
				if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName)
				{
					filter.OrderByList.Clear();
				}
				if (refresh)
				{
					filter.MaxItems = ServerEventLists.Count < 50 ? 50 : ServerEventLists.Count;
				}
				var events = await ServerAsync.GetEventsAsync(filter);

				var selectedItem = SelmerelDataGridView?.SelectedItem as ServerEvent;
				int currentColumn = SelmerelDataGridView.CurrentColumn != null ? SelmerelDataGridView.CurrentColumn.DisplayIndex : -1;

				// Holds the first row's Id before the reload and later how far that Id moved.
				// Example: first row 100 and selected row 95; after the reload the first row is
				// 103, so Offset is 3 and the row with Id 98 is selected.
				long Offset = 0;
				if (ServerEventLists.Count > 0)
				{
					Offset = ServerEventLists[0].Id;
				}

				if (refresh)
				{
					ServerEventLists.Clear();
				}

				events = ApplySort(filter, events);

				foreach (ServerEvent serverEvent in events)
				{
					AddRow(serverEvent);
				}

				SelmerelDataGridView.SelectedItem = null;
				if (ServerEventLists.Count > 0)
				{
					Offset = ServerEventLists[0].Id - Offset;
				}
				if (selectedItem != null)
				{
					var newSelection = ServerEventLists.FirstOrDefault(e => e.Id == selectedItem.Id + Offset);
					if (newSelection != null)
					{
						SelmerelDataGridView.SelectedItem = newSelection;
						// The current cell is restored only when the saved column index still
						// exists.
						if (currentColumn != -1 && SelmerelDataGridView.Columns.Count > currentColumn)
						{
							SelmerelDataGridView.CurrentCell = new DataGridCellInfo(newSelection, SelmerelDataGridView.Columns[currentColumn]);
						}
					}
				}

				// Only an Id ordering re-sorts the view here; an order on another column comes
				// from the array order ApplySort produced.
				foreach (var orderBy in ServerEventFilter.OrderByList)
				{
					if (orderBy.FieldName == IdColumnName)
					{
						SortDataGrid(SelmerelDataGridView, IdColumnName, (orderBy.SortOrder == SortOrder.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending);
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				_Refreshing = false;
				AutoRefresh = autoRefreshValue;
			}
		}

		/// <summary>
		/// Sorts in memory by reflection on the ServerEvent property named by the first ordering,
		/// so that name must match a public property; an Id ordering leaves the array as the server
		/// returned it.
		/// </summary>
		private ServerEvent[] ApplySort(ServerEventFilter filter, ServerEvent[] events)
		{
			if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName)
			{
				var orderByColumn = ServerEventFilter.OrderByList[0].FieldName;
				if (ServerEventFilter.OrderByList[0].SortOrder == SortOrder.Descending)
				{
					events = events.OrderByDescending(x => typeof(ServerEvent).GetProperty(orderByColumn).GetValue(x)).ToArray();
				}
				else
				{
					events = events.OrderBy(x => typeof(ServerEvent).GetProperty(orderByColumn).GetValue(x)).ToArray();
				}
			}
			return events;
		}

		private void BuildToolbar()
		{
			ServerToolbarBuilder toolbarBuilder = new ServerToolbarBuilder();
			toolbarBuilder.BuildServerEventsToolBar(selmerelToolbar, this);
			selmerelToolbar.Visible = false;
			selmerelToolbar.Visible = true;
		}

		/// <summary>
		/// InsertRow and AddRow each scan the whole collection for the Id, so adding n rows to m
		/// existing ones costs about n×m comparisons.
		/// </summary>
		private void InsertRow(ServerEvent serverEvent)
		{
			if (!ServerEventLists.Any(x => x.Id == serverEvent.Id))
			{
				ServerEventLists.Insert(0, serverEvent);
			}
		}


		private void AddRow(ServerEvent serverEvent)
		{
			if (!ServerEventLists.Any(x => x.Id == serverEvent.Id))
			{
				ServerEventLists.Add(serverEvent);
			}
		}

		/// <summary>
		/// Shows the current row's ErrorInfo when present, otherwise its Message, in an error box
		/// owned by the parent when that parent is a Window.
		/// </summary>
		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			var selectedItem = (ServerEvent)SelmerelDataGridView.CurrentItem;
			if (selectedItem.ErrorInfo == null)
			{
				InfoBoxWPF.ShowError(Parent as Window, selectedItem.Message);
			}
			else
			{
				InfoBoxWPF.ShowError(Parent as Window, selectedItem.ErrorInfo);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			navigationBarPanel1.Text = Localizable.Controls.ServerEventsListControl_navigationBarPanel1_Text;
			selmerelToolbar.Text = Localizable.Controls.ServerEventsListControl_selmerelToolbar_Text;
		}

		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			return null;
		}

		public object EndInvoke(IAsyncResult result)
		{
			return null;
		}

		public object Invoke(Delegate method, object[] args)
		{
			return null;
		}
	}
}
