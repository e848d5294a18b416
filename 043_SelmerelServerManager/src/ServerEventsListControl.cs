/*
 * Shows server events in a read-only grid under a filter toolbar, and refetches them every 5
 * seconds while the control is visible and auto-refresh is on. Filter state lives in
 * ServerEventFilter. ApplyFilterAsync clones it, fetches through ServerAsync.GetEventsAsync, sorts
 * locally when the primary order is not the Id column, and fills the grid through the ServerEvents
 * setter. Paging goes through SelmerelGridPagingWithLiveFeed, which reads CurrentItemStartAt and
 * calls GetItemsStartingAt. Scrolling to the top while ordered by Id descending pulls newer events
 * with GetItemsIncremental and InsertItemsAtTopofTheGrid. ResetFilterCommands looks up the filter
 * commands on the toolbar, so the toolbar built by the ClusterInfo setter has to hold them when
 * Init runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Navigation;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using SortOrder = Selmerel.Core.SortOrder;

namespace Selmerel.ServerManager
{
	public class ServerEventsListControl : BaseUserControl, ISelmerelGridViewContainer
	{
		/// <summary>
		/// Paging and live-feed helper, which receives this control as its grid container.
		/// </summary>
		private readonly SelmerelGridPagingWithLiveFeed SelmerelGridPagingWithLiveFeed;

		/// <summary>
		/// Key under which SaveDefaults stores the filter XML and GetDefaults reads it back.
		/// </summary>
		private const string _ServerLogTag = "ServerLogTag";

		/// <summary>
		/// Set only around the programmatic Sort in AddItemsToGrid, so the Sorted handler keeps
		/// OrderByList as it is during that sort.
		/// </summary>
		private bool _SortingByRefresh;

		/// <summary>
		/// True while a fetch is awaited; the timer tick skips its refresh while it is set, so
		/// refreshes do not overlap.
		/// </summary>
		private bool _Refreshing;

		/// <summary>
		/// Stops the scroll handler from starting a second incremental load while one is still
		/// awaited.
		/// </summary>
		private bool _LoadingIncremental;

		private IContainer components;

		private SelmerelDataGridView selmerelDataGridView1;

		internal SelmerelToolbar selmerelToolbar;

		public SelmerelNavigationBarPanel navigationBarPanel1;

		/// <summary>
		/// Starts true. Scrolling, sorting, selecting several rows, PauseAutoRefresh and
		/// ScrollToBottom clear it; only ResumeAutoRefresh sets it again.
		/// </summary>
		private bool AutoRefresh { get; set; } = true;

		public ServerEventsListControl()
		{
			InitializeComponent();

			// In the designer only the layout is built; grid columns, handlers and the timer are
			// skipped.
			if (DesignMode)
			{
				return;
			}

			selmerelDataGridView1.MRUTag = "ServerEventsGrid";
			selmerelDataGridView1.RowHeadersVisible = false;
			// Columns must exist before rows are added, and their Names are what IdColumnName and
			// the sort code look up.
			BuildGrid();
			selmerelDataGridView1.CellContentClick += selmerelDataGridView1_CellContentClick;
			selmerelDataGridView1.Sorted += selmerelDataGridView1_Sorted;
			selmerelDataGridView1.Scroll += SelmerelDataGridView1_Scroll;

			Timer.Tick += Instance_TimerTick;
			// The timer comes from the base class; 5000 ms gives a tick every 5 seconds.
			Timer.Interval = 5000;
			Timer.Start();

			SelmerelGridPagingWithLiveFeed = new SelmerelGridPagingWithLiveFeed(this);

			// Subscribes to a singleton's event; Dispose unsubscribes so the singleton no longer
			// holds this control.
			IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
		}

		/// <summary>
		/// A refresh clears and refills the rows, which would drop a multi-row selection, so
		/// selecting more than one row turns auto-refresh off until it is resumed.
		/// </summary>
		private async void Instance_TimerTick(object sender, EventArgs e)
		{
			if (selmerelDataGridView1.SelectedRows.Count > 1)
			{
				AutoRefresh = false;
			}

			// Toolbar enabled states are refreshed on every tick, even when no fetch runs.
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
			if (Visible && AutoRefresh && !_Refreshing)
			{
				try
				{
					// Exceptions that escape are dropped, since in an async void handler they
					// would otherwise be raised on the UI thread.
					await ApplyFilterAsync();
				}
				catch (Exception)
				{
					// ignored
				}
			}
		}

		private async void SelmerelDataGridView1_Scroll(object sender, ScrollEventArgs e)
		{
			AutoRefresh = false;
			// Loads newer events only at the very top of the grid and only when ordered by Id
			// descending, where newer events belong above row 0.
			if (e.NewValue == 0 && ServerEventFilter.OrderByList[0].FieldName == IdColumnName && ServerEventFilter.OrderByList[0].SortOrder == SortOrder.Descending && !_LoadingIncremental)
			{
				_LoadingIncremental = true;
				try
				{
					int FromId = 0;
					// The cursor is the Id in the top row; for example, a top row with Id 1200
					// requests events after 1200. An empty grid uses 0.
					if (selmerelDataGridView1.Rows.Count > 0 && selmerelDataGridView1.Rows[0].Cells[IdColumnName].FormattedValue != null)
					{
						FromId = Convert.ToInt32(selmerelDataGridView1.Rows[0].Cells[IdColumnName].FormattedValue);
					}

					InsertItemsAtTopofTheGrid(await GetItemsIncremental(FromId));
				}
				finally
				{
					_LoadingIncremental = false;
				}
			}
		}

		public void PauseAutoRefresh()
		{
			AutoRefresh = false;
		}

		/// <summary>
		/// Resets to the default filter and re-sorts by Id descending. That sort raises Sorted,
		/// which clears AutoRefresh, so AutoRefresh has to be set after the sort.
		/// </summary>
		public void ResumeAutoRefresh()
		{
			BuildDefaultFilter();
			selmerelDataGridView1.Sort(selmerelDataGridView1.Columns[IdColumnName], ListSortDirection.Descending);
			AutoRefresh = true;
		}

		public bool IsAutoRefreshOn
		{
			get
			{
				return AutoRefresh;
			}
		}

		private ClusterInfo _clusterInfo;

		public ClusterInfo ClusterInfo
		{
			get { return _clusterInfo; }
			// Each assignment rebuilds the whole toolbar for the new cluster.
			set 
			{ 
				_clusterInfo = value;
				BuildToolbar();
			}
		}

		public ServerEventFilter ServerEventFilter { get; set; }

		/// <summary>
		/// Loads the saved filter, or builds the default one, and syncs the toolbar commands with
		/// it.
		/// </summary>
		public void Init()
		{
			AssignDefaultFilter();
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		internal bool IsFilterOrSearchApplied
		{
			get
			{
				var result = false;
				if (ServerEventFilter != null)
				{
					// True when anything differs from the default filter: the primary order is not
					// Id, the date range is not All, search text is set, servers are chosen, or
					// the severity is not All. A null filter gives false.
					result = ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName
						|| ServerEventFilter.DataRange != DateRangeType.All || !string.IsNullOrEmpty(ServerEventFilter.SearchText)
						|| ServerEventFilter.ServerNames.Count > 0 || ServerEventFilter.Severity != ServerEventSeverity.All;
				}

				return result;
			}
		}

		internal void ResetFilterCommands()
		{
			// Each command instance is created only to get its FullName. The value is written to
			// the matching command already on the toolbar.
			var SearchTextBox = new ToolbarSearchTextBoxForServerEvents(this);
			((ToolbarSearchTextBoxForServerEvents)(GetCommandFromToolbar(SearchTextBox.FullName).CommandCore)).ControlValue = ServerEventFilter.SearchText;

			var dateRangeCombobBox = new ToolBarButtonDateRangeCombo(this);
			((ToolBarButtonDateRangeCombo)GetCommandFromToolbar(dateRangeCombobBox.FullName).CommandCore).Reset(ServerEventFilter.DataRange);

			var severityComboBox = new ToolBarButtonSeverityCombo(this);
			((ToolBarButtonSeverityCombo)GetCommandFromToolbar(severityComboBox.FullName).CommandCore).Reset(ServerEventFilter.Severity);

			var serversComboBox = new ToolBarButtonServersForServerEventsCombo(this);
			((ToolBarButtonServersForServerEventsCombo)GetCommandFromToolbar(serversComboBox.FullName).CommandCore).Reset(ServerEventFilter.ServerNames);
		}

		private BarCommandLink GetCommandFromToolbar(string FullName)
		{
			// Returns the link at the index found for FullName.
			var index = selmerelToolbar.CommandLinks.IndexOf(FullName, true);
			return selmerelToolbar.CommandLinks[index];
		}

		private ServerEvent[] _ServerEvents;

		public ServerEvent[] ServerEvents
		{
			get { return _ServerEvents; }
			// Setting this replaces every row in the grid, because items are added with append
			// false.
			set 
			{ 
				_ServerEvents = value;
				AddItemsToGrid(value, false);
			}
		}

		#region ISelmerelGridViewContainer Members

		public SelmerelGridPagingWithLiveFeed SelmerelGridPagingLiveFeed
		{
			get { return SelmerelGridPagingWithLiveFeed; }
		}

		public SelmerelDataGridView SelmerelDatagridView
		{
			get { return selmerelDataGridView1; }
		}

		public Timer Timer
		{
			get { return base.Timer; }
		}

		public string IdColumnName
		{
			get { return "Id"; }
		}

		/// <summary>
		/// Paging cursor. Under Id ordering it is the Id in column 0 of the last row (last row Id
		/// 850 gives 850), or 0 when the grid is empty. Under any other ordering it is a position:
		/// 50 rows gives 51.
		/// </summary>
		public int CurrentItemStartAt
		{
			get 
			{
				if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName == IdColumnName)
				{
					return SelmerelDatagridView.RowCount == 0 ? 0 : Convert.ToInt32(SelmerelDatagridView.Rows[SelmerelDatagridView.RowCount - 1].Cells[0].Value);
				}
				else
				{
					return SelmerelDatagridView.RowCount + 1; 
				}
			}
		}

		public async Task<object[]> GetItemsStartingAt(int startAt)
		{
            // Works on a clone, so the paging fields set below never reach the stored or saved
            // filter.
            var filter = XmlConverter.CloneWithXmlSerialization(ServerEventFilter);

			// Ascending grids page with FromId and descending grids with FromIdDescending; other
			// orderings page by index through StartAt.
			if (filter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName == IdColumnName)
			{
				// Set from id so that server filters data after that id
				if (GridSortOrder == SortOrder.Ascending)
					filter.FromId = startAt;
				if (GridSortOrder == SortOrder.Descending)
					filter.FromIdDescending = startAt;
			}
			else
			{
				// Set start at to ensure data is fetched from the right index
				filter.StartAt = startAt;
			}

			try
			{
				var data = await ServerAsync.GetEventsAsync(filter);
				return data;
			}
			catch (ServerException ex)
			{
				// On a server error the user sees the message and the caller gets null, which
				// AddItemsToGrid and InsertItemsAtTopofTheGrid both ignore.
				InfoBox.ShowError(ex);
				return null;
			}
		}

		/// <summary>
		/// Cleared after the first failed incremental fetch. Nothing in this class sets it again,
		/// so later incremental loads return null.
		/// </summary>
		private bool ServerActive = true;

        public async Task<object[]> GetItemsIncremental(int FromId)
        {

            if (Server == null || !ServerActive)
                return null;

            var filter = XmlConverter.CloneWithXmlSerialization(ServerEventFilter);

            // The mapping is the reverse of GetItemsStartingAt: a descending grid asks for events
            // after the top Id, because new rows go above it.
            if (GridSortOrder == SortOrder.Descending)
                filter.FromId = FromId;

            if (GridSortOrder == SortOrder.Ascending)
                filter.FromIdDescending = FromId;

            try
            {
                var data = await ServerAsync.GetEventsAsync(filter);
                return data;
            }
            catch (ServerException)
            {
                ServerActive = false;
                return null;
            }

        }

		/// <summary>
		/// Each item is cast to ServerEvent. Without append, existing rows are cleared first.
		/// </summary>
		public void AddItemsToGrid(object[] items, bool append = false)
		{
			if (items == null)
				return;

			if (!append)
			{
				selmerelDataGridView1.Rows.Clear();
			}

			foreach (ServerEvent item in items)
			{
				AddRow(item);
			}

			// Freezes each column at its current width by switching AutoSizeMode to None and
			// assigning the width back, so later rows do not resize the columns.
			for (int a = 0; a <= selmerelDataGridView1.Columns.Count - 1; a++)
			{
				int colw = selmerelDataGridView1.Columns[a].Width;
				selmerelDataGridView1.Columns[a].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				selmerelDataGridView1.Columns[a].Width = colw;
			}
            if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName)
            {
                _SortingByRefresh = true;
                // Re-applies the local sort for a non-Id column, in the direction the grid
                // currently shows rather than the filter's direction. The Sorted handler still
                // clears AutoRefresh before it checks the flag.
                selmerelDataGridView1.Sort(selmerelDataGridView1.Columns[ServerEventFilter.OrderByList[0].FieldName], selmerelDataGridView1.SortOrder == System.Windows.Forms.SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
                _SortingByRefresh = false;
            }
		}

		public void InsertItemsAtTopofTheGrid(object[] items)
		{
			if (items == null || items.Length == 0)
				return;

			// Walks the items backwards and inserts each at index 0, so they keep their array
			// order at the top: [a,b,c] inserts c, then b, then a, which leaves a,b,c as the top
			// rows.
			for (int a = items.Length - 1; a >= 0; a--)
			{
				ServerEvent evt = (ServerEvent)items[a];

				InsertRow(evt);
			}
		}

		#endregion

		private SortOrder GridSortOrder
		{
			get
			{
				// Any grid order other than Ascending, including None, maps to Descending.
				return selmerelDataGridView1.SortOrder == System.Windows.Forms.SortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		/// <summary>
		/// A user sort replaces OrderByList with a single entry built from the sorted column's
		/// Name. ApplySort treats that Name as a ServerEvent property name.
		/// </summary>
		private void selmerelDataGridView1_Sorted(object sender, EventArgs e)
		{
			AutoRefresh = false;

			if (_SortingByRefresh)
				return;

			if (selmerelDataGridView1.SortedColumn == null)
				return;

			ServerEventFilter.OrderByList.Clear();
			OrderBy orderBy = new OrderBy();
			orderBy.FieldName = selmerelDataGridView1.SortedColumn.Name;
			orderBy.SortOrder = GridSortOrder;
			ServerEventFilter.OrderByList.Add(orderBy);
		}

		private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
		{
			// The live feed runs only while the selected document window is the cluster events
			// window.
			if (e.Window is DocumentWindowClusterEvents)
				SelmerelGridPagingWithLiveFeed.ResumeRefresh();
			else
				SelmerelGridPagingWithLiveFeed.StopRefresh();
		}

		public void SetHeader(string header)
		{
			navigationBarPanel1.Text = header;
		}

		public void SaveDefaults()
		{
			DefaultManager.SetDefault(_ServerLogTag, XmlConverter.ClassObjectToXml(ServerEventFilter));
		}

		public ServerEventFilter GetDefaults()
		{
			ServerEventFilter filter = null;
			string value = DefaultManager.GetDefault(_ServerLogTag);
			// Returns null when no filter XML has been stored, and AssignDefaultFilter then builds
			// the default filter.
			if (!string.IsNullOrEmpty(value))
				filter = (ServerEventFilter)XmlConverter.XmlToClassObject(value, typeof(ServerEventFilter));

			return filter;
		}

		private void AssignDefaultFilter()
		{
			var defaultFilter = GetDefaults();
			if (defaultFilter != null)
			{
				ServerEventFilter = defaultFilter;
				ResetFilterCommands();
				return;
			}

			BuildDefaultFilter();
		}

		/// <summary>
		/// Default filter: ordered by Id (descending unless told otherwise), all dates, all
		/// severities, 50 items from index 0. The toolbar is then synced to it.
		/// </summary>
		private void BuildDefaultFilter(bool sortDescending = true)
		{
			ServerEventFilter = new ServerEventFilter();
			ServerEventFilter.OrderByList.Add(new OrderBy(IdColumnName, (sortDescending ? SortOrder.Descending : SortOrder.Ascending)));
			ServerEventFilter.DataRange = DateRangeType.All;
			ServerEventFilter.StartAt = 0;
			ServerEventFilter.MaxItems = 50;
			ServerEventFilter.Severity = ServerEventSeverity.All;
			ResetFilterCommands();
		}

		/// <summary>
		/// Reloads the newest 50 events. The closing Sort raises Sorted, which clears AutoRefresh
		/// and rewrites OrderByList to Id descending.
		/// </summary>
		public async Task ScrollToTop()
		{
			try
			{
				_Refreshing = true;
				BuildDefaultFilter();
				ServerEvent[] serverEvents = await ServerAsync.GetEventsAsync(ServerEventFilter);

				// The panel header is formatted with an empty argument.
				navigationBarPanel1.Text = String.Format(Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text, string.Empty);
				ServerEvents = serverEvents;

				selmerelDataGridView1.Sort(selmerelDataGridView1.Columns[IdColumnName], ListSortDirection.Descending);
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
		/// Uses an ascending default filter, so the oldest 50 events are loaded and shown in
		/// ascending Id order.
		/// </summary>
		public async Task ScrollToBottom()
		{
			try
			{
				AutoRefresh = false;
				_Refreshing = true;
				BuildDefaultFilter(false);
				ServerEvent[] serverEvents = await ServerAsync.GetEventsAsync(ServerEventFilter);

				navigationBarPanel1.Text = String.Format(Localizable.Controls.JobInfoListControl_navigationBarPanel1_Text, string.Empty);
				ServerEvents = serverEvents;

				selmerelDataGridView1.Sort(selmerelDataGridView1.Columns[IdColumnName], ListSortDirection.Ascending);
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

		public async Task ApplyFilterAsync(bool refresh = true)
		{
			try
			{
				_Refreshing = true;
				// Works on a clone, so clearing the order and changing MaxItems here never alter
				// the stored filter.
				var filter = ServerEventFilter == null ? null : XmlConverter.CloneWithXmlSerialization(ServerEventFilter);
				if (filter is null)
					return;

				// Truncate orderby since server only supports sorting by id column
				if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName)
					filter.OrderByList.Clear();

				if (refresh)
					filter.MaxItems = selmerelDataGridView1.RowCount < 50 ? 50 : selmerelDataGridView1.RowCount;

				ServerEvent[] serverEvents = await ServerAsync.GetEventsAsync(filter);

				if (refresh)
					selmerelDataGridView1.Rows.Clear();

				// If local sort required, sort items accordingly
				serverEvents = ApplySort(filter, serverEvents);

				ServerEvents = serverEvents;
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

		private ServerEvent[] ApplySort(ServerEventFilter filter, ServerEvent[] events)
		{
			// Reads the order from ServerEventFilter rather than the passed clone, whose order
			// list may have been cleared. Each event is sorted by the value of the ServerEvent
			// property with that name, found by reflection.
			if (ServerEventFilter.OrderByList.Count > 0 && ServerEventFilter.OrderByList[0].FieldName != IdColumnName)
			{
				string orderByColumn = ServerEventFilter.OrderByList[0].FieldName;
				if (ServerEventFilter.OrderByList[0].SortOrder == SortOrder.Descending)
					events = events.OrderByDescending(x => typeof(ServerEvent).GetProperty(orderByColumn).GetValue(x)).ToArray();
				else
					events = events.OrderBy(x => typeof(ServerEvent).GetProperty(orderByColumn).GetValue(x)).ToArray();
			}

			return events;
		}

		private void BuildToolbar()
		{
			ServerToolbarBuilder builder = new ServerToolbarBuilder();
			// The builder fills the toolbar's command links, which ResetFilterCommands and the
			// timer tick later read.
			builder.BuildServerEventsToolBar(selmerelToolbar, this);

			{
				// Visible is switched off and back on after the toolbar is built.
				selmerelToolbar.Visible = false;
				selmerelToolbar.Visible = true;
			}

		}

		private void selmerelDataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Column 5 is the Error Info link column, the sixth added in BuildGrid. A row index of
			// -1 is the header row. The row's Tag holds its ServerEvent.
			if (e.ColumnIndex == 5 && e.RowIndex >= 0)
			{
				ServerEvent serverEvent = (ServerEvent)selmerelDataGridView1.Rows[e.RowIndex].Tag;
				if (serverEvent.ErrorInfo == null)
					InfoBox.ShowError(this, serverEvent.Message);
				else
					InfoBox.ShowError(this, serverEvent.ErrorInfo);
			}
		}

		/// <summary>
		/// Inserts a new row at the top of the grid with the serverEvent parameter.
		/// </summary>
		/// <param name="serverEvent"></param>
		private void InsertRow(ServerEvent serverEvent)
		{

			// Cell order must match the column order in BuildGrid. The link text appears only for
			// Error severity, and the time is shown converted to local time.
			selmerelDataGridView1.Rows.Insert(0, new object[]
				{
					serverEvent.Id,
					serverEvent.ServerName,
					serverEvent.Component,
					serverEvent.Severity,
					serverEvent.Message,
					serverEvent.Severity == ServerEventSeverity.Error ? "Error Info" : null,
					(serverEvent.CreateDtTm.ToLocalTimeWithMinMaxCheck())
				});
			selmerelDataGridView1.Rows[0].Tag = serverEvent;

			// The color is chosen by the enum's name as text.
			SetColor(selmerelDataGridView1.Rows[0], serverEvent.Severity.ToString());
		}

		private void AddRow(ServerEvent serverEvent)
		{
			int index = selmerelDataGridView1.Rows.Add(new object[]
				{
					serverEvent.Id,
					serverEvent.ServerName,
					serverEvent.Component,
					serverEvent.Severity,
					serverEvent.Message,
					serverEvent.Severity == ServerEventSeverity.Error ? "Error Info" : null,
					(serverEvent.CreateDtTm.ToLocalTimeWithMinMaxCheck())
				});
			selmerelDataGridView1.Rows[index].Tag = serverEvent;

			SetColor(selmerelDataGridView1.Rows[index], serverEvent.Severity.ToString());
		}

		private void SetColor(DataGridViewRow dataGridViewRow, string severity)
		{
			// Severities other than Error, Warning and Info keep the default text color.
			switch (severity)
			{
				case "Error":
					dataGridViewRow.DefaultCellStyle.ForeColor = Color.Red;
					break;

				case "Warning":
					dataGridViewRow.DefaultCellStyle.ForeColor = Color.Orange;
					break;

				case "Info":
					dataGridViewRow.DefaultCellStyle.ForeColor = Color.Green;
					break;
			}
		}

		/// <summary>
		/// Column Names double as the OrderBy field names and as the ServerEvent property names
		/// used by ApplySort. Id must stay first because CurrentItemStartAt reads Cells[0], and the
		/// link column must stay at index 5.
		/// </summary>
		protected virtual void BuildGrid()
		{
			var colterminalid = new DataGridViewTextBoxColumn();
			colterminalid.HeaderText = "Id";
			colterminalid.Name = "Id";
			colterminalid.ReadOnly = true;
			colterminalid.Width = 50;
			colterminalid.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colterminalid);

			var colServerName = new DataGridViewTextBoxColumn();
			colServerName.HeaderText = "Server Name";
			colServerName.Name = "ServerName";
			colServerName.ReadOnly = true;
			colServerName.Width = 80;
			colServerName.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colServerName);

			var colServerId = new DataGridViewTextBoxColumn();
			colServerId.HeaderText = "Component";
			colServerId.Name = "Component";
			colServerId.ReadOnly = true;
			colServerId.Width = 80;
			colServerId.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colServerId);

			var colSeverity = new DataGridViewTextBoxColumn();
			colSeverity.HeaderText = "Severity";
			colSeverity.Name = "Severity";
			colSeverity.ReadOnly = true;
			colSeverity.Width = 80;
			colSeverity.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colSeverity);

			var colMessage = new DataGridViewTextBoxColumn();
			colMessage.HeaderText = "Message";
			colMessage.Name = "Message";
			colMessage.ReadOnly = true;
			colMessage.Width = 400;
			colMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colMessage);

			var colError = GetLinkColumn("ErrorInfo", "Error Info", 80);
			selmerelDataGridView1.Columns.Add(colError);

			var colTime = new DataGridViewTextBoxColumn();
			colTime.HeaderText = "Date and Time";
			colTime.Name = "CreateDtTm";
			colTime.ReadOnly = true;
			colTime.Width = 150;
			colTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
			selmerelDataGridView1.Columns.Add(colTime);

		}

		/// <summary>
		/// Unlike the text columns, the link column gets no AutoSizeMode here.
		/// </summary>
		protected DataGridViewLinkColumn GetLinkColumn(string name, string headerText, int width)
		{
			var col = new DataGridViewLinkColumn();
			col.HeaderText = headerText;
			col.Name = name;
			col.ReadOnly = true;
			col.Width = width;
			return col;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// Replaces the designer's panel and toolbar text with localized strings.
			navigationBarPanel1.Text = Localizable.Controls.ServerEventsListControl_navigationBarPanel1_Text;
			selmerelToolbar.Text = Localizable.Controls.ServerEventsListControl_selmerelToolbar_Text;
		}

		protected override void Dispose(bool disposing)
		{
			// Undoes the subscription made in the constructor.
			if (disposing)
			{
				IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout: the navigation panel fills the control and holds the grid, which fills it, and
		/// the toolbar, docked at the top. The grid is read-only, and users cannot add, delete or
		/// resize rows.
		/// </summary>
		private void InitializeComponent()
		{
			MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new MetroLightNavigationBarRenderer();
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			NewMetroLightBarRenderer newMetroLightBarRenderer1 = new NewMetroLightBarRenderer();
			navigationBarPanel1 = new SelmerelNavigationBarPanel();
			selmerelDataGridView1 = new SelmerelDataGridView();
			selmerelToolbar = new SelmerelToolbar();
			((ISupportInitialize)navigationBarPanel1).BeginInit();
			navigationBarPanel1.SuspendLayout();
			((ISupportInitialize)selmerelDataGridView1).BeginInit();
			SuspendLayout();
			// 
			// navigationBarPanel1
			// 
			navigationBarPanel1.BackColor = SystemColors.Window;
			navigationBarPanel1.Controls.Add(selmerelDataGridView1);
			navigationBarPanel1.Controls.Add(selmerelToolbar);
			navigationBarPanel1.Dock = DockStyle.Fill;
			navigationBarPanel1.Location = new Point(0, 0);
			navigationBarPanel1.Margin = new Padding(4, 5, 4, 5);
			navigationBarPanel1.Name = "navigationBarPanel1";
			navigationBarPanel1.Renderer = metroLightNavigationBarRenderer1;
			navigationBarPanel1.Size = new Size(1158, 878);
			navigationBarPanel1.Style = (NavigationBarPanelStyle)2;
			navigationBarPanel1.TabIndex = 1;
			navigationBarPanel1.Text = "Server Events";
			// 
			// selmerelDataGridView1
			// 
			selmerelDataGridView1.AllowUserToAddRows = false;
			selmerelDataGridView1.AllowUserToDeleteRows = false;
			selmerelDataGridView1.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
			selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			selmerelDataGridView1.BackgroundColor = SystemColors.Window;
			selmerelDataGridView1.BorderStyle = BorderStyle.None;
			selmerelDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Control;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			selmerelDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = SystemColors.Window;
			dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle3.ForeColor = Color.FromArgb(48, 48, 48);
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = Color.White;
			dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
			selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
			selmerelDataGridView1.DisplayDeleteCommand = true;
			selmerelDataGridView1.DisplayNullValues = false;
			selmerelDataGridView1.DisplayRowNumbers = false;
			selmerelDataGridView1.Dock = DockStyle.Fill;
			selmerelDataGridView1.GridColor = Color.LightGray;
			selmerelDataGridView1.Location = new Point(0, 48);
			selmerelDataGridView1.Margin = new Padding(4, 5, 4, 5);
			selmerelDataGridView1.MRUTag = null;
			selmerelDataGridView1.Name = "selmerelDataGridView1";
			selmerelDataGridView1.ReadOnly = true;
			selmerelDataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = SystemColors.Control;
			dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = Color.White;
			dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
			selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			selmerelDataGridView1.RowHeadersWidth = 38;
			selmerelDataGridView1.ShowCellToolTips = false;
			selmerelDataGridView1.Size = new Size(1158, 830);
			selmerelDataGridView1.TabIndex = 0;
			// 
			// selmerelToolbar
			// 
			selmerelToolbar.BackColor = SystemColors.Window;
			selmerelToolbar.Dock = DockStyle.Top;
			selmerelToolbar.Location = new Point(0, 25);
			selmerelToolbar.Margin = new Padding(4, 5, 4, 5);
			selmerelToolbar.Name = "selmerelToolbar";
			selmerelToolbar.Renderer = newMetroLightBarRenderer1;
			selmerelToolbar.Size = new Size(1158, 23);
			selmerelToolbar.TabIndex = 1;
			selmerelToolbar.Text = "selmerelToolbar";
			// 
			// ServerEventsListControl
			// 
			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(navigationBarPanel1);
			ForeColor = Color.FromArgb(48, 48, 48);
			Margin = new Padding(4, 5, 4, 5);
			Name = "ServerEventsListControl";
			Size = new Size(1158, 878);
			((ISupportInitialize)navigationBarPanel1).EndInit();
			navigationBarPanel1.ResumeLayout(false);
			((ISupportInitialize)selmerelDataGridView1).EndInit();
			ResumeLayout(false);
		}
	}
}
