/*
 * Displays trace log entries in a WPF DataGrid and opens detail popups (record text, SQL or other
 * code, request body, error info, sub-process) from a row's letter code. A Timer polls and calls
 * RefreshLog once the current interval has passed, and refreshing, writing, clearing and export
 * are all forwarded to the GridLogTraceWriter built in the constructor. Once the grid's inner
 * ScrollViewer is found on Loaded, scroll movement raises events: ScrollUpRequested or
 * ScrollDownRequested near either edge, and PauseLiveFeedRequested or ResumeLiveFeedRequested when
 * leaving or reaching the bottom. ScrollBarScrollProcessing is set when a scroll request is raised
 * and blocks further requests until ResumeLiveFeed or ResumeLiveFeedIfAtBottom clears it.
 * BeginProgrammaticScrolling and EndProgrammaticScrolling bracket code-driven scrolls so they do
 * not count as edge requests.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

#nullable disable

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for GridLogControlWPF.xaml
    /// </summary>

    public partial class GridLogControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// InitializeComponent must run first because dataGridView and ColDetails are created from
        /// the XAML. The Timer ticks every 250 ms from the start. Timer_Tick compares elapsed time
        /// against TimeInterval, so a longer refresh interval only skips ticks and never changes
        /// the tick rate.
        /// </summary>
        public GridLogControlWPF()
        {
            InitializeComponent();

            dataGridView.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
            Timer.Interval = TimeSpan.FromMilliseconds(InitialTimeInterval);
            Timer.Start();
            dataGridView.PopupMenuRequested += dataGridView_PopupMenuRequested;
            Timer.Tick += Timer_Tick;
            dataGridView.LoadingRow += DataGridView_LoadingRow;
            LogTraceWriter = new GridLogTraceWriter(this);
            
            // Attach to grid loading events for scroll tracking
            dataGridView.Loaded += DataGridView_Loaded;
            // Unloaded detaches the ScrollViewer handler. DataGridView_Loaded looks the viewer up
            // again when the grid loads, so scroll tracking resumes after the control is re-shown.
            Unloaded += GridLogControlWPF_Unloaded;
        }
        
        /// <summary>
        /// Clearing _dataGridScrollViewer also disables AutoScrollToBottom and both
        /// AdjustScrollPosition methods, because each of them checks it for null first.
        /// </summary>
        private void GridLogControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_dataGridScrollViewer != null)
            {
                _dataGridScrollViewer.ScrollChanged -= DataGridScrollViewer_ScrollChanged;
                _dataGridScrollViewer = null;
            }
        }
        
        /// <summary>
        /// The lookup waits for Loaded because the grid's template, and so its ScrollViewer, is
        /// only in the visual tree once the grid is loaded. If no viewer is found, no scroll events
        /// are raised.
        /// </summary>
        private void DataGridView_Loaded(object sender, RoutedEventArgs e)
        {
            // Find the inner ScrollViewer within the DataGrid
            _dataGridScrollViewer = GetScrollViewer(dataGridView);
            
            if (_dataGridScrollViewer != null)
            {
                _dataGridScrollViewer.ScrollChanged += DataGridScrollViewer_ScrollChanged;
            }
        }
        
        /// <summary>
        /// Depth-first search of the visual tree that checks the element itself first and then each
        /// child in order. It returns the first ScrollViewer found, or null when the subtree has
        /// none.
        /// </summary>
        private ScrollViewer GetScrollViewer(DependencyObject dep)
        {
            if (dep is ScrollViewer)
                return (ScrollViewer)dep;
            
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dep); i++)
            {
                var child = VisualTreeHelper.GetChild(dep, i);
                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }
            return null;
        }
        
        /// <summary>
        /// ScrollChanged also fires when the extent or viewport changes, with VerticalChange 0.
        /// Such calls can update _isUserAtBottom but cannot raise any of the four events, because
        /// every event also needs a nonzero direction.
        /// </summary>
        private void DataGridScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_dataGridScrollViewer == null) return;
            
            if (e.VerticalChange != 0 && !_isUserScrolling)
            {
                _isUserScrolling = true;
            }
            
            // Detect if user moved away from bottom
            bool wasAtBottom = _isUserAtBottom;
            // The grid counts as at the bottom within 20 px of the end. With ScrollableHeight 500,
            // offset 485 gives 485 >= 480, which is true. When all rows fit, ScrollableHeight is
            // 0, offset 0 >= -20, and the grid always counts as at the bottom.
            _isUserAtBottom = _dataGridScrollViewer.VerticalOffset >= (_dataGridScrollViewer.ScrollableHeight - BOTTOM_THRESHOLD);
            
            // Raises pause only on the transition from bottom to not-bottom while moving up, and
            // resume only on the reverse transition while moving down; staying in one state raises
            // nothing.
            if (wasAtBottom && !_isUserAtBottom && e.VerticalChange < 0)
            {
                PauseLiveFeedRequested?.Invoke(this, EventArgs.Empty);
            }
            else if (!wasAtBottom && _isUserAtBottom && e.VerticalChange > 0)
            {
                ResumeLiveFeedRequested?.Invoke(this, EventArgs.Empty);
            }
            
            // Detect scroll to top (user scrolling) - only trigger if not already processing
            if (!ScrollBarScrollProcessing && !_isProgrammaticScrolling && 
                _dataGridScrollViewer.VerticalOffset <= SCROLL_THRESHOLD && 
                e.VerticalChange < 0)
            {
                OnScrollUp();
            }
            // Detect scroll to bottom (user scrolling) - only trigger if not already processing
            else if (!ScrollBarScrollProcessing && !_isProgrammaticScrolling && 
                     _dataGridScrollViewer.VerticalOffset >= (_dataGridScrollViewer.ScrollableHeight - SCROLL_THRESHOLD) && 
                     e.VerticalChange > 0)
            {
                OnScrollDown();
            }
            
            // Reset user scrolling flag after a short delay
            if (_isUserScrolling)
            {
                // The reset is queued at Background priority, so it runs after the dispatcher's
                // higher-priority work. _isUserScrolling is set and cleared only inside this
                // handler.
                Dispatcher.BeginInvoke(new Action(() => _isUserScrolling = false), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
        
        /// <summary>
        /// The flag is set before the event is raised. If a handler loads rows and scrolls
        /// synchronously, the resulting ScrollChanged sees ScrollBarScrollProcessing and does not
        /// raise a second request.
        /// </summary>
        protected virtual void OnScrollUp()
        {
            ScrollBarScrollProcessing = true;
            ScrollUpRequested?.Invoke(this, EventArgs.Empty);
        }
        
        protected virtual void OnScrollDown()
        {
            ScrollBarScrollProcessing = true;
            ScrollDownRequested?.Invoke(this, EventArgs.Empty);
        }
        
        // Events for scroll requests (to be handled by derived classes)
        public event EventHandler ScrollUpRequested;
        public event EventHandler ScrollDownRequested;
        
        /// <summary>
        /// Resumes live feed processing (called by container after loading a page)
        /// </summary>
        public void ResumeLiveFeed()
        {
            // Clears the request gate unconditionally, whatever the scroll position.
            // ResumeLiveFeedIfAtBottom clears it only while the grid is at the bottom.
            ScrollBarScrollProcessing = false;
        }
        
        /// <summary>
        /// Checks if the grid is currently scrolled to the bottom
        /// </summary>
        public bool IsUserAtBottom => _isUserAtBottom;
        
        // Events for live feed resume requests (to be handled by derived classes)
        public event EventHandler PauseLiveFeedRequested;
        public event EventHandler ResumeLiveFeedRequested;
        
        /// <summary>
        /// Programmatically scrolls the grid to the bottom
        /// </summary>
        public void AutoScrollToBottom()
        {
             // This needs the ScrollViewer to be found on Loaded and at least one item. It scrolls
             // the last item into view and does not touch _isProgrammaticScrolling itself.
             if (_dataGridScrollViewer != null && dataGridView.Items.Count > 0)
            {
                dataGridView.ScrollIntoView(dataGridView.Items[dataGridView.Items.Count - 1]);
            }
        }
        
        /// <summary>
        /// Adjusts scroll position after adding items at the beginning (scroll up)
        /// </summary>
        public void AdjustScrollPositionAfterScrollUp(int newItemsAdded)
        {
            if (_dataGridScrollViewer != null && dataGridView.Items.Count > 0)
            {
                // Calculate how much the scroll position needs to move to maintain the same items in view
                double avgRowHeight = GetAverageRowHeight();
                // Sets an absolute offset, not a relative one. For 40 new rows of 25 px the offset
                // is 40 * 25 + 20 = 1020, which keeps the previously first row near the top. The
                // extra 20 px keeps the offset outside the 10 px top band even when zero rows were
                // added, so the jump cannot trigger another scroll-up at once.
                double scrollOffsetAdjustment = (newItemsAdded * avgRowHeight) + BOTTOM_THRESHOLD;
                _dataGridScrollViewer.ScrollToVerticalOffset(scrollOffsetAdjustment);
            }
        }
        
        /// <summary>
        /// Adjusts scroll position after adding items at the end (scroll down)
        /// </summary>
        public void AdjustScrollPositionAfterScrollDown(int newItemsAdded)
        {
            if (_dataGridScrollViewer != null && dataGridView.Items.Count > 0)
            {
                // Calculate how much the scroll position needs to move to maintain the same items in view
                double avgRowHeight = GetAverageRowHeight();
                double scrollOffsetAdjustment = newItemsAdded * avgRowHeight;
                // The offset is measured back from the end. With ScrollableHeight 2000 and 30 rows
                // of 25 px it is 2000 - 750 - 20 = 1230. The 20 px margin keeps it outside the 10
                // px bottom band, and Math.Max stops large inserts from producing a negative
                // offset.
                double adjustedOffset = _dataGridScrollViewer.ScrollableHeight - scrollOffsetAdjustment - BOTTOM_THRESHOLD;
                adjustedOffset = Math.Max(0, adjustedOffset); // Ensure we don't go negative
                _dataGridScrollViewer.ScrollToVerticalOffset(adjustedOffset);
            }
        }
        
        /// <summary>
        /// Gets the average row height for scroll position calculations
        /// </summary>
        private double GetAverageRowHeight()
        {
            // Despite the name, this returns the height of the row at index 0 only.
            // ContainerFromIndex gives null when that row has no generated container, for example
            // after virtualization has scrolled it away, and 25 px is then used.
            if (dataGridView.Items.Count == 0)
                return 25; // Default row height
                
            // Try to get actual row height from first visible row
            try
            {
                var firstRow = dataGridView.ItemContainerGenerator.ContainerFromIndex(0) as DataGridRow;
                if (firstRow != null)
                    return firstRow.ActualHeight;
            }
            catch
            {
                // Fallback to default if we can't get actual height
            }
            
            return 25; // Default fallback
        }

        /// <summary>
        /// Resumes live feed if user is at bottom
        /// </summary>
        public void ResumeLiveFeedIfAtBottom()
        {
            if (_isUserAtBottom)
            {
                ScrollBarScrollProcessing = false;
            }
        }

        /// <summary>
        /// Begins programmatic scrolling operation
        /// </summary>
        public void BeginProgrammaticScrolling()
        {
            _isProgrammaticScrolling = true;
        }

        /// <summary>
        /// Ends programmatic scrolling operation
        /// </summary>
        public void EndProgrammaticScrolling()
        {
            _isProgrammaticScrolling = false;
        }
        
        // Scroll tracking fields
        private System.Windows.Controls.ScrollViewer _dataGridScrollViewer;
        private bool _isUserScrolling = false;
        private bool _isProgrammaticScrolling = false;
        private bool _isUserAtBottom = true;  // Track if user is at bottom before scrolling
        private const double SCROLL_THRESHOLD = 10.0;  // Pixels from edge to trigger scroll
        private const double BOTTOM_THRESHOLD = 20.0;  // Pixels from bottom edge to consider "at bottom"

        private void DataGridView_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Rows can be reused for different items, so the header letters, Tag and cursor are
            // set again each time a row loads. The hand cursor uses the same IsLinkText test that
            // dataGridView_CellContentClick uses to decide whether to raise LinkClicked.
            var model = e.Row.DataContext as TraceWritingInfo;
            if (model == null) return;

            AssignTraceItem(e.Row, model.Item);
            e.Row.Cursor = IsLinkText(model.Message) ? Cursors.Hand : null;
        }

        /// <summary>
        /// This is recomputed on every access from the first selected cell, so it follows the
        /// current selection. It is null when nothing is selected or the item is not a
        /// TraceWritingInfo.
        /// </summary>
        protected TraceItem CurrentItem =>
            dataGridView.SelectedCells.Count > 0 && dataGridView.SelectedCells[0].Item is not null
                ? (dataGridView.SelectedCells[0].Item as TraceWritingInfo)?.Item
                : null;

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            ColDetails.Header = HeaderColumnValue;
        }

        private void AssignTraceItem(DataGridRow row, TraceItem item)
        {
            if (item == null) return;
            
            string columnValue = "";

            // Letters are appended in a fixed order: R record text, S SQL or other code, B request
            // body, P sub-process event, E error info. A row with record text and an error gets
            // "RE". HandleClick only recognises single-letter values, so clicking an "RE" header
            // opens nothing through it.
            columnValue += string.IsNullOrEmpty(item.RecordText) ? "" : "R";
            columnValue += string.IsNullOrEmpty(item.SqlStatement) ? "" : "S";
            columnValue += string.IsNullOrEmpty(item.RestRequestBody) ? "" : "B";
            columnValue += item.TraceEvent == TraceEvent.TraceWithSubProcess ? "P" : "";
            columnValue += item.ErrorInfo == null ? "" : "E";
            
            // Each later part carries its own " | " prefix, so a row with only SQL gets " | SQL
            // statement available". The P case adds no tooltip text, so a row marked only "P" gets
            // a null tooltip.
            string tooltip = string.IsNullOrEmpty(item.RecordText) ? "" : "Record text available";
            tooltip += string.IsNullOrEmpty(item.SqlStatement) ? "" : " | SQL statement available";
            tooltip += string.IsNullOrEmpty(item.RestRequestBody) ? "" : " | Request Body available";
            tooltip += item.ErrorInfo == null ? "" : " | Error information available";
            
            row.Header = new ContentControl {
                Content = columnValue,
                ToolTip = string.IsNullOrWhiteSpace(tooltip) ? null : tooltip
            };
            
            // The TraceItem is also kept on the row itself, separately from the row's DataContext.
            row.Tag = item;
        }

        #region Popup Menu

        /// <summary>
        /// Returns true if popup has data to show, else false
        /// </summary>
        /// <returns></returns>
        public bool CanShowErrorInfo()
        {
            // CurrentItem is re-evaluated on each access, so both checks read the same selection
            // only if it does not change between them.
            return CurrentItem != null && CurrentItem.ErrorInfo != null;
        }

        /// <summary>
        /// Returns true if popup has data to show, else false
        /// </summary>
        /// <returns></returns>
        public bool CanShowSqlStatement()
        {
            return CurrentItem != null && !string.IsNullOrEmpty(CurrentItem.SqlStatement);
        }

        /// <summary>
        /// Returns true if popup has data to show, else false
        /// </summary>
        /// <returns></returns>
        public bool CanShowRecordText()
        {
            return CurrentItem != null && !string.IsNullOrEmpty(CurrentItem.RecordText);
        }

        /// <summary>
        /// Handles mouse click events on a row within a DataGrid.
        /// Selects the row based on the mouse button clicked (left or right).
        /// If the left mouse button is clicked, it handles row cell click and potentially shows error info.
        /// If the right mouse button is clicked, it triggers the popup menu request.
        /// </summary>
        /// <param name="sender">The DataGridRow that triggered the event.</param>
        /// <param name="e">The event arguments related to the mouse button click.</param>
        /// <remarks>
        /// This method is part of a UI Event Handler for a DataGrid control and should be invoked internally.
        /// </remarks>
        private void dataGridView_OnRowHeaderMouseClick(object sender, MouseButtonEventArgs e)
        {
            // The selection is set before HandleRowClick because every Show method reads
            // CurrentItem, which comes from the selection. Items whose DataContext is not in Items
            // (IndexOf returns -1) are ignored.
            DataGridRowHeader row = sender as DataGridRowHeader;
            int rowIndex = dataGridView.Items.IndexOf(row.DataContext);
            if (rowIndex == -1)
            {
                return;
            }
            dataGridView.SelectedIndex = rowIndex;

            if (e.ChangedButton == MouseButton.Left)
            {
                // The header's Content is the ContentControl built in AssignTraceItem, and its
                // inner Content is the letter string.
                HandleRowClick((row.Content as ContentControl)?.Content as string, row.DataContext);
            }

            if (e.ChangedButton == MouseButton.Right)
            {
                // Right-click opens the same menu as the grid's PopupMenuRequested event. Null
                // arguments are passed because the handler uses neither.
                dataGridView_PopupMenuRequested(null, null);
            }
        }

        private bool IsFileOrVerification(string cellText)
        {
            // True when the text contains either marker. A null cellText throws here rather than
            // returning false.
            return cellText.Contains("file://") ||
                   cellText.Contains("View verification logs");
        }

        private void dataGridView_CellContentDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            // Double-clicks are raised per cell, so the row is found by walking up the visual tree
            // from the cell. The letters come from row.Header, the same ContentControl the header
            // click reads.
            var row = sender is DataGridCell ? cell.FindVisualParent<DataGridRow>() : null;

            if (row == null)
            {
                return;
            }

            int rowIndex = dataGridView.Items.IndexOf(row.DataContext);
            if (rowIndex == -1)
            {
                return;
            }

            HandleRowClick((row.Header as ContentControl)?.Content as string, row.DataContext);
        }

        private void HandleRowClick(string value, object item)
        {
            // A null value means the header has no letter string. Only the error check below runs
            // then.
            if (value != null)
            {
                TraceItem traceItem = (item as TraceWritingInfo)?.Item;
                HandleClick(value, traceItem);                
            }

            // This check runs whatever HandleClick returned. Any row whose error message is
            // non-empty opens error info on click.
            string errorMessage = DataGridRowExtensions.GetRowErrorMessage(QuaneniaSoftware.Windows.Controls.DataGrid.DataGridExtensions.GetRow(dataGridView, item));
            if (!string.IsNullOrEmpty(errorMessage))
            {
                ShowErrorInfo();
            }
        }


        /// <summary>
        /// Shows the record text in a popup window.
        /// </summary>
        public void ShowRecordText()
        {
            // There is no null check. A row with record text must be selected, which the
            // header-click path ensures and CanShowRecordText reports for menu commands.
            // ShowDialog blocks until the window closes.
            var textBox = new RichTextBox { IsReadOnly = true };
            textBox.AppendText(CurrentItem.RecordText);

            new BaseWindowWpf()
            {
                Width = 800,
                Height = 600,
                Content = textBox,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        /// <summary>
        /// Shows the SQL statement in a popup window.
        /// </summary>
        public void ShowSqlStatement()
        {
            // The editor is chosen by AdditionalInfoType, but the text always comes from
            // SqlStatement. An AdditionalInfoType value not listed here makes the switch
            // expression throw a SwitchExpressionException.
            EditorBaseWPF editorWPF = CurrentItem.AdditionalInfoType switch
            {
                AdditionalInfoType.PythonCode => new PyEditorWPF(),
                AdditionalInfoType.SqlStatement => new SqlEditorWPF(),
                AdditionalInfoType.FileContent => new EditorBaseWPF(),
                AdditionalInfoType.Response => new EditorBaseWPF(),
                AdditionalInfoType.HtmlRequest => new EditorBaseWPF(),
                AdditionalInfoType.JsonRequest => new JsonEditorWPF()
            };

            editorWPF.Text = CurrentItem.SqlStatement;
            editorWPF.ReadOnly = true;
            editorWPF._Editor.IsWordWrapEnabled = true;
            (editorWPF as JsonEditorWPF)?.Indent(Newtonsoft.Json.Formatting.Indented);

            new GridLogWindowWpf
            {
                Width = 800,
                Height = 600,
                Content = editorWPF,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }.ShowDialog();
        }

        /// <summary>
        /// Shows the error information in a popup window.
        /// </summary>
        public void ShowErrorInfo()
        {
            // Does nothing when no row is selected. When the item has no ErrorInfo it shows the
            // trace message instead, so this is also reachable for rows flagged only by the grid's
            // row error message.
            if (CurrentItem != null)
            {
                if (CurrentItem.ErrorInfo != null)
                {
                    InfoBoxWPF.ShowError(Application.Current.MainWindow, CurrentItem.ErrorInfo);
                }
                else
                {
                    InfoBoxWPF.ShowError(Application.Current.MainWindow, CurrentItem.Message);
                }
            }
        }

        public void ShowRestRequestBody()
        {
            // Like the other Show methods, this reads CurrentItem without a null check. The
            // request body is shown read-only in a plain Window.
            var editorWPF = new EditorBaseWPF
            {
                Text = CurrentItem.RestRequestBody,
                ReadOnly = true
            };

            Window window = new Window()
            {
                Width = 800,
                Height = 600,
                Content = editorWPF,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            window.ShowDialog();
        }

        #endregion

        private void dataGridView_CellContentClick(object sender, EventArgs e)
        {
            var cell = sender as DataGridCell;

            // The Message value is read from the clicked cell's row item, whichever column was
            // clicked. The clicked cell itself, not this control, is passed as the sender of
            // LinkClicked.
            string cellText = dataGridView.GetCellValue(cell?.DataContext, nameof(TraceWritingInfo.Message))?.ToString();
            if (cellText == null)
            {
                return;
            }

            if (!IsLinkText(cellText))
            {
                return;
            }
            LinkClicked?.Invoke(sender, new LinkClickedEventArgs(cellText));
        }

        private bool IsLinkText(string cellText)
        {
            // The same test decides the hand cursor in DataGridView_LoadingRow and whether clicks
            // raise LinkClicked. It uses a different second marker than IsFileOrVerification.
            return cellText.Contains("file://") ||
                   cellText.Contains("Open Verify Tab");
        }

        public delegate void ClearRowsDel();

        /// <summary>
        /// A public delegate field, not an event, so outside code can replace it or invoke it
        /// directly.
        /// </summary>
        public EventHandler<LinkClickedEventArgs> LinkClicked;

        public readonly int MaxLineLength = 50;
        public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

        protected void OnSubProcessLinkClicked(MonitorEventArgs e)
        {
            if (SubProcessLinkClicked != null)
            {
                SubProcessLinkClicked(this, e);
            }
        }

        #region Members

        public string HeaderColumnValue { get; set; } = Selmerel.Localization.Localizable.Controls.LogControlBase_ColDetails_HeaderText;
        public readonly ConcurrentQueue<TraceWritingInfo> traceWritingInfosQueue = new ConcurrentQueue<TraceWritingInfo>();
        protected bool _valueBeingModified;
        public bool FirstFetchDone;
        public object _Locker = new object();
        public bool refreshing;
        protected bool scrolling;

        #endregion

        /// <summary>
        /// A hidden control skips the refresh entirely. LastRefreshed starts at DateTime.MinValue,
        /// so the first visible tick always refreshes.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!IsVisible)
            {
                return;
            }

            if ((DateTime.Now - LastRefreshed).TotalMilliseconds > TimeInterval)
            {
                RefreshLog();
            }
        }

        public virtual bool ScrollBarScrollProcessing { get; set; } = false;

        public DateTime LastRefreshed = DateTime.MinValue;
        private readonly int InitialTimeInterval = 250;
        public bool StaticJobView = true;

        /// <summary>
        /// Default StaticJobView is true, so the interval stays at 250 ms. Only after
        /// FirstFetchDone is set with StaticJobView false does it become 3000 ms, which the 250 ms
        /// tick turns into about twelve skipped ticks per refresh.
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

        public bool WindowHasTrace
        {
            get { return dataGridView.Items.Count > 0; }
        }

        /// <summary>
        /// This and the other virtual forwarders let derived controls replace individual writer
        /// operations while the grid code keeps calling the same members.
        /// </summary>
        public virtual void RefreshLog()
        {
            LogTraceWriter.RefreshLog();
        }

        #region Log Trace Writer

        public GridLogTraceWriter LogTraceWriter { get; set; }
        protected int TimeIntervalAfterFirstFetch = 3000; // Slow it down after first TraceRequest is answered

        public virtual List<TraceWritingInfo> ReadTraceQueueToEnd()
        {
            return LogTraceWriter.ReadTraceQueueToEnd();
        }

        public virtual void WriteToGrid(List<TraceWritingInfo> traceWritingInfos)
        {
            LogTraceWriter.WriteToGrid(traceWritingInfos);
        }

        public virtual void ClearTraceWritingInfosQueue()
        {
            LogTraceWriter.ClearTraceWritingInfosQueue();
        }

        #endregion

        protected virtual void dataGridView_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            // A new menu is built on every request, so the command list reflects the grid's
            // current popup menu each time.
            BuildMenu().Show(dataGridView, ContextMenuPlacement.Mouse);
        }

        private void dataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F3: NextError(); break;
            }
        }

        #region PopUpMenu

        private const string _GridMenuName = "TraceControlMenu";

        private PopupMenuBase BuildMenu()
        {
            // The trace-specific commands come first. Then every link of the grid's own popup menu
            // is added as a clone, except the excluded Excel export, so the grid's menu keeps its
            // own link objects.
            PopupMenuBase baseMenu = dataGridView.GetPopupMenu();
            PopupMenuBase traceControlMenu = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);
            var builder = new ToolBarBuilderBase();

            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(TraceCommandShowRecordText), true);            
            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(TraceCommandShowSqlStatement), false);
            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(TraceCommandShowErrorInfo), false);
            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(TraceCommandFindNextError), true);            
            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(TraceCommandExportToTextFile1), true);
            builder.AddPopupMenuLink(traceControlMenu.CommandLinks, typeof(SelmerelDataGridWpfCommandExportToExcel), true);

            // Drops the grid's own Excel export, because the same command added above already
            // covers it; only the first entry of this array is compared.
            var excludedCommands = new[] { "SelmerelDataGridWpfCommandExportToExcel" };
            var commandsToCopy = baseMenu.CommandLinks
                .Cast<Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink>()
                .Where(link => link.CommandCore.Name != excludedCommands[0]);

            foreach(var command in commandsToCopy)
            {
                traceControlMenu.CommandLinks.Add(command.Clone());
            }
            // The new menu is registered with the IDE bar manager before it is returned and shown.
            IdeManager.Instance.BarManager.PopupMenus.Add(traceControlMenu);

            return traceControlMenu;
        }

        #endregion

        #region AddLine

        public virtual void AddLine(string message, TraceSeverity severity = TraceSeverity.Normal,
            bool atBottom = true, TraceItem item = null, bool liveFeed = true)
        {
            LogTraceWriter.AddLine(message, severity, atBottom, item, liveFeed);
        }

        #endregion AddLine

        protected virtual bool HandleClick(string val, TraceItem traceItem)
        {
            // R, S, E and B open their popups, and P opens the sub-process. Each returns true. Any
            // other value, including combined codes such as "RE" or an empty string, returns
            // false.
            bool result = true;

            switch (val)
            {
                case "R": ShowRecordText(); break;
                case "S": ShowSqlStatement(); break;
                case "E": ShowErrorInfo(); break;
                case "B": ShowRestRequestBody(); break;
                default:
                    result = false;
                    break;
            }

            if (!result)
            {
                if (val == "P")
                {
                    ShowSubProcess();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        public void ShowSubProcess()
        {
            // A sub-process event is raised only for a selected item with a positive SubProcessId.
            if (CurrentItem is not null && CurrentItem.SubProcessId > 0)
            {
                OnSubProcessLinkClicked(new MonitorEventArgs(CurrentItem.SubProcessId));
            }
        }

        public void NextError()
        {
            // The search starts after the selection. SelectedIndex is -1 when nothing is selected,
            // so it then starts at row 0. It stops at the last row without wrapping and leaves the
            // selection unchanged when no later error exists.
            for (int i = dataGridView.SelectedIndex + 1; i < dataGridView.Items.Count; i++)
            {
                var twInfo = dataGridView.Items[i] as TraceWritingInfo;

                if (twInfo != null && twInfo.Severity == TraceSeverity.Error)
                {
                    dataGridView.SelectedItem = twInfo;
                    dataGridView.ScrollIntoView(twInfo);
                    return;
                }
            }
        }

        public void HandlePendingScrollRequests()
        {
            // Requests stay pending while the grid is empty and run on the first call after items
            // exist. If both are pending, top runs first and bottom second, so the grid ends at
            // the last row.
            if (dataGridView.Items.Count <= 0)
            {
                return;
            }

            Do(ref _PendingScrollToTopRequest, 0);
            Do(ref _PendingScrollToBottomRequest, dataGridView.Items.Count - 1);
        }

        /// <summary>
        /// Only records the request. Scrolling happens on the next HandlePendingScrollRequests
        /// call.
        /// </summary>
        public void ScrollGridToTopRequest()
        {
            _PendingScrollToTopRequest = true;
        }

        public void ScrollGridToBottomRequest()
        {
            _PendingScrollToBottomRequest = true;
        }

        public virtual void ExportToTextFile()
        {
            LogTraceWriter.ExportToTextFile();
        }

        public virtual void Clear()
        {
            LogTraceWriter.Clear();
        }

        private delegate void AppendText(string message, TraceSeverity severity, TraceItem item = null);

        #region Scrolling Logic

        private bool _PendingScrollToBottomRequest;
        private bool _PendingScrollToTopRequest;

        /// <summary>
        /// Marking the event handled when a cell asks to be brought into view stops the grid from
        /// scrolling to a cell just because it received focus.
        /// </summary>
        private void DataGrid_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Ignores cell focus changes that occur as a result of scrolling.
            e.Handled = e.OriginalSource is DataGridCell;
        }

        /// <summary>
        /// The flag is cleared before scrolling, so each request is served once.
        /// </summary>
        private void Do(ref bool pendingRequest, int index)
        {
            if (pendingRequest)
            {
                pendingRequest = false;
                Do(index);
            }
        }

        private void Do(int index)
        {
            // scrolling is true only for the duration of this call, so code reached synchronously
            // from ScrollIntoView or Refresh can tell that the grid is scrolling itself.
            scrolling = true;
            dataGridView.ScrollIntoView(dataGridView.Items[index]);
            dataGridView.Refresh();
            scrolling = false;
        }

        #endregion

        /// <summary>
        /// Win32 vertical-scroll message id and its scroll-to-bottom code.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int SB_BOTTOM = 7;
    }
}
