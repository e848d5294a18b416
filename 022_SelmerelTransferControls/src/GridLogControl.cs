/*
 * A Windows Forms control that shows trace messages in a one-column grid holding at most fifty
 * rows. Callers on any thread queue messages with AddLine into a concurrent queue. A periodic tick
 * drains that queue on the UI thread and splits the batch into runs that target the same end of
 * the grid. Each run is then written as rows coloured by severity, the opposite end is trimmed,
 * and the grid is scrolled. Row headers carry letter flags for attached detail, and clicking them
 * opens a modal viewer or raises SubProcessLinkClicked. One context menu is built lazily and
 * registered by name with the IDE bar manager, so every instance shares it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Edi;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.TransferControls
{
    public class GridLogControl : BaseUserControl
    {
        private const int WM_VSCROLL = 277;

        private const int SB_BOTTOM = 7;

        public LinkClickedEventHandler LinkClicked;

        /// <summary>
        /// Set after the first non-empty drain of the queue. Together with StaticJobView it
        /// switches TimeInterval from the initial to the slower interval.
        /// </summary>
        private bool FirstFetchDone;

        /// <summary>
        /// Scroll requests only set these flags. HandlePendingScrollRequests acts on them after the
        /// next batch is written, so a request waits until new lines arrive.
        /// </summary>
        private bool _PendingScrollToTopRequest;

        private bool _PendingScrollToBottomRequest;

        /// <summary>
        /// Re-entrancy guard for RefreshLog, so that a tick arriving during a write does not start
        /// a second drain.
        /// </summary>
        protected bool refreshing;

        /// <summary>
        /// True only while this control moves the grid's first displayed row itself, around each
        /// programmatic scroll.
        /// </summary>
        private bool scrolling;

        private const string _GridMenuName = "TraceControlMenu";

        private IContainer components;

        protected SelmerelDataGridView dataGridView;

        private RichTextBoxColumn ColDetails;

        protected VScrollBar vScrollBar;

        /// <summary>
        /// Defaults to true, which keeps TimeInterval at the initial 250 ms even after the first
        /// fetch.
        /// </summary>
        protected bool StaticJobView = true;

        /// <summary>
        /// Starts at MinValue so that the first visible tick always passes the elapsed-time check
        /// in Timer_Tick.
        /// </summary>
        private DateTime LastRefreshed = DateTime.MinValue;

        private int InitialTimeInterval = 250;

        private int TimeIntervalAfterFirstFetch = 3000;

        /// <summary>
        /// Serializes draining the queue and writing to the grid within RefreshLog.
        /// </summary>
        private object _Locker = new object();

        /// <summary>
        /// AddLine is the only producer. RefreshLog and ClearTraceWritingInfosQueue consume it by
        /// draining it completely.
        /// </summary>
        private readonly ConcurrentQueue<TraceWritingInfo> traceWritingInfosQueue = new ConcurrentQueue<TraceWritingInfo>();

        /// <summary>
        /// Caps both the number of rows kept in the grid and the number of items written from one
        /// run.
        /// </summary>
        private readonly int MaxLineLength = 50;

        /// <summary>
        /// Example: while StaticJobView is false and a non-empty batch has been read, this yields
        /// 3000 ms; in every other case it yields 250 ms.
        /// </summary>
        private int TimeInterval
        {
            get
            {
                if (FirstFetchDone && !StaticJobView)
                {
                    return TimeIntervalAfterFirstFetch;
                }
                return InitialTimeInterval;
            }
        }

        public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

        /// <summary>
        /// Raises SubProcessLinkClicked only when a handler is attached; otherwise nothing happens.
        /// </summary>
        protected void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            if (this.SubProcessLinkClicked != null)
            {
                this.SubProcessLinkClicked(this, e);
            }
        }

        public GridLogControl()
        {
            InitializeComponent();
            dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            // Removes the WhiteSmoke alternating row style set in InitializeComponent, so row
            // backgrounds are uniform and only the severity foreground colour varies.
            dataGridView.AlternatingRowsDefaultCellStyle = null;
            dataGridView.CellContentDoubleClick += dataGridView_CellContentDoubleClick;
            // The tick fires every 250 ms, but Timer_Tick refreshes only when TimeInterval has
            // elapsed. With the 3000 ms interval, roughly one tick in twelve does work.
            Timer.Interval = 250;
            Timer.Start();
            dataGridView.CellContentClick += dataGridView_CellContentClick;
            dataGridView.RowHeaderMouseClick += dataGridView_OnRowHeaderMouseClick;
            dataGridView.CellMouseEnter += dataGridView_CellMouseEnter;
            dataGridView.CellMouseLeave += dataGridView_CellMouseLeave;
            dataGridView.PopupMenuRequested += dataGridView_PopupMenuRequested;
            Resize += GridLogControl_Resize;
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// While the control is hidden nothing is drained, so AddLine calls pile up in the queue
        /// until it becomes visible again.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Visible && (DateTime.Now - LastRefreshed).TotalMilliseconds > (double)TimeInterval)
            {
                RefreshLog();
            }
        }

        /// <summary>
        /// LastRefreshed is reset even when the queue was empty, so the interval always counts from
        /// the last attempt rather than from the last write.
        /// </summary>
        protected void RefreshLog()
        {
            if (base.IsDisposed || refreshing)
            {
                return;
            }
            refreshing = true;
            lock (_Locker)
            {
                List<TraceWritingInfo> list = ReadTraceQueueToEnd();
                // ReadTraceQueueToEnd returns null for an empty queue, so FirstFetchDone is only
                // set once real lines have arrived.
                if (list != null)
                {
                    FirstFetchDone = true;
                    IEnumerable<List<TraceWritingInfo>> enumerable = SplitInfos(list);
                    foreach (List<TraceWritingInfo> item in enumerable)
                    {
                        WriteToGrid(item);
                    }
                }
            }
            LastRefreshed = DateTime.Now;
            refreshing = false;
        }

        /// <summary>
        /// Cuts the batch wherever AtBottom changes between neighbours, keeping order. Example:
        /// flags T,T,F,T give [[T,T],[F],[T]]. An empty input gives an empty list, so WriteToGrid
        /// never receives an empty run.
        /// </summary>
        private List<List<TraceWritingInfo>> SplitInfos(List<TraceWritingInfo> traceWritingInfos)
        {
            List<List<TraceWritingInfo>> list = new List<List<TraceWritingInfo>>();
            List<TraceWritingInfo> list2 = null;
            bool flag = false;
            for (int i = 0; i < traceWritingInfos.Count; i++)
            {
                if (i == 0 || flag)
                {
                    list2 = new List<TraceWritingInfo>();
                    list.Add(list2);
                }
                list2.Add(traceWritingInfos[i]);
                if (i < traceWritingInfos.Count - 1 && traceWritingInfos[i].AtBottom != traceWritingInfos[i + 1].AtBottom)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            return list;
        }

        /// <summary>
        /// Dequeues until TryDequeue yields nothing, so items enqueued while the loop runs are
        /// included as well. Returns null rather than an empty list when nothing was dequeued.
        /// </summary>
        private List<TraceWritingInfo> ReadTraceQueueToEnd()
        {
            TraceWritingInfo result = null;
            List<TraceWritingInfo> list = null;
            do
            {
                traceWritingInfosQueue.TryDequeue(out result);
                if (result != null)
                {
                    if (list == null)
                    {
                        list = new List<TraceWritingInfo>();
                    }
                    list.Add(result);
                }
            }
            while (result != null);
            return list;
        }

        private void WriteToGrid(List<TraceWritingInfo> traceWritingInfos)
        {
            // Clones the row template and adds a single rich-text cell to match the grid's single
            // column. The severity colour is set on the row's default style.
            DataGridViewRow BuildRow(TraceWritingInfo traceWritingInfo)
            {
                DataGridViewRow dataGridViewRow = (DataGridViewRow)dataGridView.RowTemplate.Clone();
                dataGridViewRow.Cells.Add(new RichTextBoxColumnCell());
                dataGridViewRow.Cells[0].Value = traceWritingInfo.Message;
                // The Tag is set here even for a null item; AssignTraceItem sets it again only
                // when an item exists.
                dataGridViewRow.Tag = traceWritingInfo.Item;
                dataGridViewRow.DefaultCellStyle.ForeColor = GetColor(traceWritingInfo.Severity);
                AssignTraceItem(dataGridViewRow, traceWritingInfo.Item);
                return dataGridViewRow;
            }

            Color GetColor(TraceSeverity severity)
            {
                switch (severity)
                {
                    case TraceSeverity.Error:
                        return Color.Red;
                    case TraceSeverity.Warning:
                        return Color.DarkOrange;
                    case TraceSeverity.Verbose:
                        return Color.Blue;
                    default:
                        return Color.Black;
                }
            }

            try
            {
                // Keeps only the newest MaxLineLength entries of the run. Example: 120 queued
                // items become RemoveRange(0, 70), which leaves the last 50.
                if (traceWritingInfos.Count > MaxLineLength)
                {
                    traceWritingInfos.RemoveRange(0, traceWritingInfos.Count - MaxLineLength);
                }
                List<DataGridViewRow> list = new List<DataGridViewRow>();
                foreach (TraceWritingInfo traceWritingInfo in traceWritingInfos)
                {
                    list.Add(BuildRow(traceWritingInfo));
                }
                // Replaces the AllCells autosizing from InitializeComponent with a fixed width on
                // every write, so the column width no longer depends on the rows' content.
                ColDetails.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                ColDetails.Width = 3355;
                // SplitInfos guarantees that every entry in this run has the same AtBottom value,
                // so the first entry decides the target for all of them. The same holds for
                // LiveFeed only as read from the first entry.
                if (traceWritingInfos[0].AtBottom)
                {
                    if (traceWritingInfos[0].LiveFeed)
                    {
                        list.Reverse();
                    }
                    // A full run would push every existing row out anyway, so the grid is cleared
                    // before adding.
                    if (list.Count >= MaxLineLength)
                    {
                        dataGridView.Rows.Clear();
                    }
                    dataGridView.Rows.AddRange(list.ToArray());
                    // Oldest rows are dropped from the top. Example: 40 existing rows plus 20 new
                    // ones makes 60, so index 0 is removed 10 times.
                    if (dataGridView.Rows.Count > MaxLineLength)
                    {
                        int num2 = dataGridView.Rows.Count - MaxLineLength;
                        for (int j = 0; j < num2; j++)
                        {
                            dataGridView.Rows.RemoveAt(0);
                        }
                    }
                    ScrollGridDown();
                }
                else
                {
                    // Reversing before inserting at index 0 puts the last queued line at the very
                    // top. Example: A,B,C end up in the order C,B,A.
                    list.Reverse();
                    if (list.Count >= MaxLineLength)
                    {
                        dataGridView.Rows.Clear();
                    }
                    dataGridView.Rows.InsertRange(0, list.ToArray());
                    if (dataGridView.Rows.Count > MaxLineLength)
                    {
                        // For top inserts, the overflow is removed from the bottom end instead.
                        int num3 = dataGridView.Rows.Count - MaxLineLength;
                        for (int k = 0; k < num3; k++)
                        {
                            dataGridView.Rows.RemoveAt(dataGridView.Rows.Count - 1);
                        }
                    }
                    ScrollGridUp();
                }
                // The scrollbar range is updated before pending scroll requests run, so
                // HandlePendingScrollRequests can set its Value up to RowCount - 1 within Maximum.
                HandleVisibilityOfScrollBar();
                HandlePendingScrollRequests();
            }
            catch (Exception ex)
            {
                // Errors are reported to the IDE output window as a Notice, and the rest of this
                // run is dropped.
                IdeManager.Instance.OutputWindow.Add(Localizable.Strings.LogsGrid, ex.Message, TraceSeverity.Notice);
            }
        }

        /// <summary>
        /// A ScrollBar's Value can reach at most Maximum - LargeChange + 1. With this Maximum that
        /// limit equals RowCount; for example, 50 rows with LargeChange 10 give Maximum 59. The bar
        /// is shown only when not every row fits fully in view.
        /// </summary>
        private void HandleVisibilityOfScrollBar()
        {
            vScrollBar.Maximum = dataGridView.RowCount + vScrollBar.LargeChange - 1;
            vScrollBar.Visible = dataGridView.RowCount > dataGridView.DisplayedRowCount(includePartialRow: false);
        }

        private void GridLogControl_Resize(object sender, EventArgs e)
        {
            HandleVisibilityOfScrollBar();
        }

        /// <summary>
        /// Both flags can be served in one call. Top is handled first, so when both are set the
        /// grid ends at the bottom.
        /// </summary>
        private void HandlePendingScrollRequests()
        {
            if (_PendingScrollToTopRequest)
            {
                _PendingScrollToTopRequest = false;
                scrolling = true;
                if (dataGridView.Rows.Count > 0 && dataGridView.DisplayedRowCount(includePartialRow: true) > 0)
                {
                    dataGridView.FirstDisplayedScrollingRowIndex = 0;
                    vScrollBar.Value = 0;
                }
                dataGridView.Refresh();
                scrolling = false;
            }
            if (_PendingScrollToBottomRequest)
            {
                _PendingScrollToBottomRequest = false;
                scrolling = true;
                if (dataGridView.Rows.Count > 0 && dataGridView.DisplayedRowCount(includePartialRow: true) > 0)
                {
                    // Example: 50 rows with 20 displayed (partial rows included) gives 30 > 1, so
                    // row 31 becomes the first shown. With 21 rows and 20 displayed, the else
                    // branch picks row 1.
                    if (dataGridView.Rows.Count - dataGridView.DisplayedRowCount(includePartialRow: true) > 1)
                    {
                        dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - dataGridView.DisplayedRowCount(includePartialRow: true) + 1;
                    }
                    else
                    {
                        dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - dataGridView.DisplayedRowCount(includePartialRow: true);
                    }
                    vScrollBar.Value = dataGridView.RowCount - 1;
                }
                dataGridView.Refresh();
                scrolling = false;
            }
        }

        /// <summary>
        /// At most ten rows, fewer when the grid shows fewer. For example, 25 displayed rows give
        /// 10 and 4 displayed rows give 4.
        /// </summary>
        protected int _ScrollPageSize => Math.Min(10, dataGridView.DisplayedRowCount(includePartialRow: true));

        /// <summary>
        /// Takes the smaller of the two bottom positions, clamped to zero. Example: 50 rows, 20
        /// displayed, page size 10 gives min(40, 30) = 30. With 5 rows both values are negative, so
        /// the result is 0.
        /// </summary>
        private void ScrollGridDown()
        {
            scrolling = true;
            if (dataGridView.Rows.Count > 0 && dataGridView.DisplayedRowCount(includePartialRow: true) > 0)
            {
                dataGridView.FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(dataGridView.Rows.Count - _ScrollPageSize, dataGridView.Rows.Count - dataGridView.DisplayedRowCount(includePartialRow: true)));
            }
            dataGridView.Refresh();
            scrolling = false;
        }

        /// <summary>
        /// Acts only when the grid is already scrolled vertically. It then sets the first displayed
        /// row to min(page size, displayed rows); for example, 20 displayed rows give row 10.
        /// </summary>
        private void ScrollGridUp()
        {
            if (dataGridView.VerticalScrollingOffset != 0)
            {
                scrolling = true;
                if (dataGridView.Rows.Count > 1)
                {
                    dataGridView.FirstDisplayedScrollingRowIndex = Math.Min(_ScrollPageSize, dataGridView.DisplayedRowCount(includePartialRow: true));
                }
                dataGridView.Refresh();
                scrolling = false;
            }
        }

        /// <summary>
        /// Only flags the request; the scroll happens after the next batch is written.
        /// </summary>
        protected void ScrollGridToTopRequest()
        {
            _PendingScrollToTopRequest = true;
        }

        protected void ScrollGridToBottomRequest()
        {
            _PendingScrollToBottomRequest = true;
        }

        /// <summary>
        /// Header letters are appended in the order R, S, B, P, E. For example, an item with SQL
        /// and error info gets "SE". Such a combined header matches no case in HandleRowClick,
        /// which acts on single letters only.
        /// </summary>
        private void AssignTraceItem(DataGridViewRow row, TraceItem item)
        {
            if (item != null)
            {
                string text = (string.IsNullOrEmpty(item.RecordText) ? "" : "R");
                text += (string.IsNullOrEmpty(item.SqlStatement) ? "" : "S");
                text += (string.IsNullOrEmpty(item.RestRequestBody) ? "" : "B");
                text += ((item.TraceEvent != TraceEvents.Subprocess) ? "" : "P");
                text += ((item.ErrorInfo == null) ? "" : "E");
                string toolTipText = (string.IsNullOrEmpty(item.RecordText) ? "" : "Record text available");
                toolTipText += (string.IsNullOrEmpty(item.SqlStatement) ? "" : " | SQL statement available");
                toolTipText += (string.IsNullOrEmpty(item.RestRequestBody) ? "" : " | REST Request Body available");
                toolTipText += ((item.ErrorInfo == null) ? "" : " | Error information available");
                row.HeaderCell.Value = text;
                row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                row.HeaderCell.ToolTipText = toolTipText;
                row.Tag = item;
            }
        }

        /// <summary>
        /// Drains and discards queued lines that have not yet been written. Rows already in the
        /// grid are kept.
        /// </summary>
        protected void ClearTraceWritingInfosQueue()
        {
            ReadTraceQueueToEnd();
        }

        /// <summary>
        /// The menu is looked up by name in the IDE's bar manager and built only if it is absent,
        /// so all instances share one menu. The arguments are not used, which lets the row-header
        /// handler pass nulls.
        /// </summary>
        private void dataGridView_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains("TraceControlMenu"))
            {
                BuildMenu();
            }
            ((PopupMenuBase)(object)IdeManager.Instance.BarManager.PopupMenus["TraceControlMenu"]).Show(dataGridView);
        }

        /// <summary>
        /// F3 moves the selection to the next row whose item has Error severity.
        /// </summary>
        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                NextError();
            }
        }

        /// <summary>
        /// Adds the trace commands in separate groups. It then appends clones of the grid's own
        /// popup links, except the one whose command is named
        /// SelmerelDataGridViewCommandExportToExcel.
        /// </summary>
        private void BuildMenu()
        {
            PopupMenuBase gridPopupMenu = dataGridView.GetPopupMenu();
            PopupMenuBase popupMenuBase = new PopupMenuBase("TraceControlMenu", IdeManager.Instance);
            ToolBarBuilderBase toolBarBuilderBase = new ToolBarBuilderBase();
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandShowRecordText), beginGroup: true);
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandShowSqlStatement));
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandShowErrorInfo));
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandFindNextError), beginGroup: true);
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandExportToTextFile1), beginGroup: true);
            toolBarBuilderBase.AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(TraceCommandExportToExcel), beginGroup: true);
            foreach (BarCommandLink item in from BarCommandLink link in gridPopupMenu.CommandLinks
                                            where link.CommandCore.Name != "SelmerelDataGridViewCommandExportToExcel"
                                            select link)
            {
                popupMenuBase.CommandLinks.Add(item.Clone());
            }
            IdeManager.Instance.BarManager.PopupMenus.Add(popupMenuBase);
        }

        /// <summary>
        /// Row index -1 is the column header row, which is ignored. A left click opens the detail
        /// for the row's flag, and a right click opens the shared menu.
        /// </summary>
        private void dataGridView_OnRowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                HandleRowClick(e.RowIndex);
            }

            if (e.Button == MouseButtons.Right)
            {
                dataGridView_PopupMenuRequested(null, null);
            }

        }

        private void dataGridView_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1)
            {
                return;
            }
            if (dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Contains("file://"))
            {
                dataGridView.Cursor = Cursors.Default;
            }
        }

        private void dataGridView_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1)
            {
                return;
            }
            if (dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Contains("file://"))
            {
                dataGridView.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Passes the full formatted cell text, not just the link part, to LinkClicked.
        /// </summary>
        private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1)
            {
                return;
            }
            string text = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue?.ToString();
            if (text.Contains("file://") && this.LinkClicked != null)
            {
                this.LinkClicked(sender, new LinkClickedEventArgs(text));
            }
        }

        private void dataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            HandleRowClick(e.RowIndex);
        }

        /// <summary>
        /// Indexes past the last row are ignored. The header value must be exactly one letter to
        /// match a case. Independently, a non-empty row ErrorText also opens the error info.
        /// </summary>
        private void HandleRowClick(int rowIndex)
        {
            if (rowIndex >= dataGridView.Rows.Count)
            {
                return;
            }
            if (dataGridView.Rows[rowIndex].HeaderCell.Value != null)
            {
                // The viewers read CurrentItem, that is the selected cell's row, rather than the
                // row at rowIndex.
                switch ((string)dataGridView.Rows[rowIndex].HeaderCell.Value)
                {
                    case "R":
                        ShowRecordText();
                        break;
                    case "S":
                        ShowSqlStatement();
                        break;
                    case "P":
                        ShowSubProcess();
                        break;
                    case "E":
                        ShowErrorInfo();
                        break;
                    case "B":
                        ShowRestRequestBody();
                        break;
                }
            }
            if (!string.IsNullOrEmpty(dataGridView.Rows[rowIndex].ErrorText))
            {
                ShowErrorInfo();
            }
        }

        /// <summary>
        /// Safe to call from any thread because it only enqueues. Nothing reaches the grid until
        /// the next refresh tick drains the queue. Calls made after disposal are discarded.
        /// </summary>
        public void AddLine(string message, TraceSeverity severity = TraceSeverity.Notice, bool atBottom = true, TraceItem item = null, bool liveFeed = true)
        {
            if (!base.IsDisposed)
            {
                traceWritingInfosQueue.Enqueue(new TraceWritingInfo
                {
                    Message = message,
                    Severity = severity,
                    AtBottom = atBottom,
                    Item = item,
                    LiveFeed = liveFeed
                });
            }
        }

        /// <summary>
        /// Reads the row of the first selected cell each time it is accessed. A Tag that is not a
        /// TraceItem yields null.
        /// </summary>
        private TraceItem CurrentItem
        {
            get
            {
                if (dataGridView.SelectedCells.Count > 0 && dataGridView.SelectedCells[0].OwningRow.Tag != null)
                {
                    return dataGridView.SelectedCells[0].OwningRow.Tag as TraceItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false when nothing is selected; otherwise it reports whether the selected item
        /// carries error info.
        /// </summary>
        public bool CanShowErrorInfo()
        {
            if (CurrentItem != null)
            {
                return CurrentItem.ErrorInfo != null;
            }
            return false;
        }

        public bool CanShowSqlStatement()
        {
            if (CurrentItem != null)
            {
                return !string.IsNullOrEmpty(CurrentItem.SqlStatement);
            }
            return false;
        }

        public bool CanShowRecordText()
        {
            if (CurrentItem != null)
            {
                return !string.IsNullOrEmpty(CurrentItem.RecordText);
            }
            return false;
        }

        /// <summary>
        /// Opens a modal 800x600 window with the selected item's record text in a read-only box.
        /// </summary>
        public void ShowRecordText()
        {
            RichTextBox richTextBox = new RichTextBox
            {
                Text = CurrentItem.RecordText,
                ReadOnly = true,
                Dock = DockStyle.Fill
            };
            Form form = new Form();
            form.Size = new Size(800, 600);
            form.Controls.Add(richTextBox);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
        }

        /// <summary>
        /// Same modal window as ShowRecordText, using an editor control for the REST request body.
        /// </summary>
        public void ShowRestRequestBody()
        {
            EditorBase editorBase = new EditorBase();
            editorBase.Text = CurrentItem.RestRequestBody;
            editorBase.ReadOnly = true;
            editorBase.Dock = DockStyle.Fill;
            EditorBase editorBase2 = editorBase;
            Form form = new Form();
            form.Size = new Size(800, 600);
            form.Controls.Add(editorBase2);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
        }

        /// <summary>
        /// Same modal window, using a SQL editor for the statement.
        /// </summary>
        public void ShowSqlStatement()
        {
            SqlEditor sqlEditor = new SqlEditor();
            ((Control)sqlEditor).Text = CurrentItem.SqlStatement;
            ((EditorBase)sqlEditor).ReadOnly = true;
            ((Control)sqlEditor).Dock = DockStyle.Fill;
            SqlEditor sqlEditor2 = sqlEditor;
            Form form = new Form();
            form.Size = new Size(800, 600);
            form.Controls.Add(sqlEditor2);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
        }

        public void ShowSubProcess()
        {

            // Only a positive SubProcessId raises the event; zero or negative ids do nothing.
            if(CurrentItem!=null && CurrentItem.SubProcessId > 0)
            {
                this.OnSubProcessLinkClicked(new MonitorEventArgs(CurrentItem.SubProcessId));
            }


        }
        /// <summary>
        /// When the item has no ErrorInfo, its Message is shown in the error box instead. Nothing
        /// is shown when no item is selected.
        /// </summary>
        public void ShowErrorInfo()
        {
            if (CurrentItem != null)
            {
                if (CurrentItem.ErrorInfo != null)
                {
                    InfoBox.ShowError(this, CurrentItem.ErrorInfo);
                }
                else
                {
                    InfoBox.ShowError(this, CurrentItem.Message);
                }
                
            }
        }

        /// <summary>
        /// Searches forward only, starting after the current row, and stops at the first Error
        /// item. There is no wrap-around, so if no later error exists the selection stays put.
        /// </summary>
        public void NextError()
        {
            for (int i = dataGridView.CurrentRow.Index + 1; i < dataGridView.Rows.Count; i++)
            {
                if ((dataGridView.Rows[i]?.Tag as TraceItem)?.Severity == TraceSeverity.Error)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[i].Cells[0];
                    break;
                }
            }
        }

        /// <summary>
        /// Each cell value is prefixed with a tab, so with the single column every line starts with
        /// a tab. Example: "\tLoaded 3 records". Nothing is written when the dialog is cancelled.
        /// </summary>
        public virtual void ExportToTextFile()
        {
            string[] array = OpenFileDialog();
            if (array == null)
            {
                return;
            }
            string fileName = array[0];
            string[] array2 = new string[dataGridView.Rows.Count];
            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                array2[i] = "";
                for (int j = 0; j < dataGridView.Rows[i].Cells.Count; j++)
                {
                    array2[i] = array2[i] + "\t" + dataGridView.Rows[i].Cells[j].Value.ToString().Trim();
                }
            }
            FilePath.WriteAllLines(fileName, array2);
        }

        /// <summary>
        /// Returns null on cancel, otherwise a one-element array holding the chosen path. A
        /// non-empty chosen directory is stored as the "Project" default for the next dialog.
        /// </summary>
        private string[] OpenFileDialog()
        {
            FileSelectionDialog fileSelectionDialog = new FileSelectionDialog(FileTypes.Txt, FileUsage.Read, string.Empty, false, null);
            fileSelectionDialog.InitialDirectory = DefaultManager.GetDefault("Project");
            fileSelectionDialog.MultiSelect = false;
            fileSelectionDialog.AddCombinedFilter = true;
            fileSelectionDialog.CombinedFilterDescription = Localizable.Strings.TxtFilePath;
            if (fileSelectionDialog.Show() != DialogResult.OK)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(fileSelectionDialog.DirectoryPath))
            {
                DefaultManager.SetDefault("Project", fileSelectionDialog.DirectoryPath);
            }
            fileSelectionDialog.FilePaths = new string[1] { fileSelectionDialog.FilePath };
            return fileSelectionDialog.FilePaths;
        }

        /// <summary>
        /// Marshals to the UI thread when called from another thread. Only the grid rows are
        /// cleared; lines still queued are written on the next tick.
        /// </summary>
        public void Clear()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new ClearRowsDel(ClearRows));
            }
            else
            {
                ClearRows();
            }
        }

        private void ClearRows()
        {
            dataGridView.Rows.Clear();
        }

        /// <summary>
        /// Calls the base localization first, then sets the column header text from the localized
        /// resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ColDetails.HeaderText = Localizable.Controls.LogControlBase_ColDetails_HeaderText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid shows only a horizontal scrollbar and hides column headers. Vertical position
        /// is shown by the separate scrollbar docked on the right, which
        /// HandleVisibilityOfScrollBar keeps in step with the row count.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            dataGridView = new SelmerelDataGridView();
            ColDetails = new RichTextBoxColumn();
            vScrollBar = new VScrollBar();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
            dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView.BackgroundColor = SystemColors.Window;
            dataGridView.BorderStyle = BorderStyle.None;
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.ColumnHeadersVisible = false;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { ColDetails });
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Window;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = Color.White;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
            dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridView.DisplayDeleteCommand = true;
            dataGridView.DisplayNullValues = false;
            dataGridView.DisplayRowNumbers = false;
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.GridColor = Color.LightGray;
            dataGridView.Location = new Point(0, 0);
            dataGridView.MRUTag = null;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = SystemColors.HotTrack;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = Color.White;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridView.RowHeadersWidth = 50;
            dataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridView.ScrollBars = ScrollBars.Horizontal;
            dataGridView.ShowCellToolTips = false;
            dataGridView.Size = new Size(354, 305);
            dataGridView.TabIndex = 1;
            ColDetails.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            ColDetails.HeaderText = "Details";
            ColDetails.Name = "ColDetails";
            ColDetails.ReadOnly = true;
            ColDetails.Resizable = DataGridViewTriState.False;
            ColDetails.Width = 5;
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Location = new Point(354, 0);
            vScrollBar.Maximum = 50;
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new Size(17, 305);
            vScrollBar.TabIndex = 2;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataGridView);
            Controls.Add(vScrollBar);
            Name = "GridLogControl";
            Size = new Size(371, 305);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// One queued message, waiting between AddLine and WriteToGrid.
        /// </summary>
        private class TraceWritingInfo
        {
            public string Message;

            public TraceSeverity Severity;

            public TraceItem Item;

            public bool EndOfFeed;

            /// <summary>
            /// When true the line is appended at the bottom; when false it is inserted at the top.
            /// </summary>
            public bool AtBottom = true;

            /// <summary>
            /// Only consulted for bottom runs, where true reverses the run's order before
            /// appending.
            /// </summary>
            public bool LiveFeed = true;
        }

        private delegate void AppendText(string message, TraceSeverity severity, TraceItem item = null);

        /// <summary>
        /// Used by Clear to invoke ClearRows on the UI thread.
        /// </summary>
        private delegate void ClearRowsDel();
    }
}
