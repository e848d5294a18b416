/*
 * Supports a log grid fed through a queue. TraceWritingInfo is one log row, and the two converters
 * shape how rows look in bindings. Producers call AddLine to put rows on the GridLogControlWPF's
 * concurrent queue. RefreshLog drains that queue under a lock, splits the rows into runs that
 * share AtBottom, and writes each run to the data grid. Rows are either appended at the bottom or
 * inserted at the top, and the grid stays capped at MaxLineLength rows. The queue, lock, refresh
 * flag and timestamps all live on the control and are reached through forwarding properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Keys = System.Windows.Forms.Keys;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferControls;

public class TraceWritingInfo
{
    public TraceWritingInfo()
    {
    }

    public TraceWritingInfo(TraceItem item) : this(item.Message, item.Severity)
    {
        Item = item;
    }

    public TraceWritingInfo(string message, TraceSeverity severity)
    {
        Message  = message;
        Severity = severity;
    }

    /// <summary>
    /// AtBottom and LiveFeed default to true, so rows from the object initializer append at the
    /// bottom unless told otherwise.
    /// </summary>
    public bool AtBottom { get; set; } = true;
    public bool EndOfFeed { get; set; }
    public bool LiveFeed { get; set; } = true;
    public TraceItem Item { get; set; }
    public string Message { get; set; }
    public TraceSeverity Severity { get; set; }
}

public class EscapeCharacterSanitizerConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // For example, "a\r\nb" becomes "ab". Values that are not strings pass through unchanged.
        if (value is string stringValue)
        {
            // Remove all escape characters '\n', '\r', and '\t'
            return System.Text.RegularExpressions.Regex.Replace(stringValue, @"[\n\r\t]", string.Empty);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // This method is typically not needed for one-way bindings like this use case
        return value;
    }
}

public class GridLogTraceWriter
{
    public GridLogTraceWriter(GridLogControlWPF girdLogControl)
    {
        GridLogControl = girdLogControl;
    }

    public GridLogControlWPF GridLogControl { get; }
    protected ConcurrentQueue<TraceWritingInfo> traceWritingInfosQueue => GridLogControl.traceWritingInfosQueue;
    protected SelmerelDataGridWpf dataGridView => GridLogControl.dataGridView;
    protected int MaxLineLength => GridLogControl.MaxLineLength;

    /// <summary>
    /// Trims each message in place, which changes the input objects. It drops rows whose message
    /// exactly equals a row already in the grid, but does not remove duplicates within the batch
    /// itself.
    /// </summary>
    private List<TraceWritingInfo> GetUniqueRows(List<TraceWritingInfo> traceWritingInfos) =>
        traceWritingInfos.Select(item =>
               {
                   item.Message = item.Message.Trim();
                   return item;
               })
               .Where(newRow => !dataGridView.Items.OfType<TraceWritingInfo>().Any(existingRow =>
                                    existingRow.Message.Equals(newRow.Message)))
               .ToList();

    /// <summary>
    /// Dequeues until the queue is empty. It returns null, not an empty list, when nothing was
    /// queued, and callers test for that.
    /// </summary>
    public virtual List<TraceWritingInfo> ReadTraceQueueToEnd()
    {
        TraceWritingInfo traceWritingInfo = null;
        List<TraceWritingInfo> res = null;
        do
        {
            traceWritingInfosQueue.TryDequeue(out traceWritingInfo);
            if (traceWritingInfo != null)
            {
                if (res == null)
                {
                    res = new List<TraceWritingInfo>();
                }
                res.Add(traceWritingInfo);
            }
        } while (traceWritingInfo != null);

        return res;
    }

    /// <summary>
    /// The Item.Id dedupe keeps every row without an Item, and [0] needs a non-empty list; any exception
    /// goes to the output window instead of being thrown. Only the first row's AtBottom and
    /// LiveFeed are read, so the batch must be uniform, as SplitInfos ensures.
    /// </summary>
    public virtual void WriteToGrid(List<TraceWritingInfo> traceWritingInfos)
    {
        try
        {
            // Truncate at top
            if (traceWritingInfos.Count > MaxLineLength)
            {
                // Keeps only the last MaxLineLength rows. With a limit of 100 and 130 rows, the
                // first 30 are dropped.
                traceWritingInfos.RemoveRange(0, traceWritingInfos.Count - MaxLineLength);
            }

            // Remove duplicate items
            traceWritingInfos = traceWritingInfos.DistinctBy(info => info.Item == null ? (object)info : info.Item.Id).ToList();

            List<TraceWritingInfo> logRowsToWrite = traceWritingInfos;

            // Not great but works for now
            if (traceWritingInfos[0].AtBottom)
            {
                if (traceWritingInfos[0].LiveFeed)
                {
                    // logRowsToWrite is the same list, so Reverse changes the batch in place
                    // before it is appended.
                    logRowsToWrite.Reverse();
                }
                if (logRowsToWrite.Count >= MaxLineLength)
                {
                    // A batch this large fills the grid by itself, so the existing rows are
                    // cleared rather than trimmed one by one.
                    dataGridView.Items.Clear();
                }

                foreach (var log in logRowsToWrite)
                {
                    dataGridView.Items.Add(log);
                }

                // Truncate from top
                if (dataGridView.Items.Count > MaxLineLength)
                {
                    var excess = dataGridView.Items.Count - MaxLineLength;
                    for (var i = 0; i < excess; i++)
                        dataGridView.Items.RemoveAt(0);
                }
            }
            else
            {
                // After reversing, the rows are inserted at indexes 0, 1, 2 and so on. A queue of
                // a, b, c therefore puts c, b, a at the top of the grid.
                logRowsToWrite.Reverse();
                if (logRowsToWrite.Count >= MaxLineLength)
                {
                    dataGridView.Items.Clear();
                }

                var index = 0;
                foreach (var log in logRowsToWrite)
                {
                    dataGridView.Items.Insert(index++, log);
                }

                // Truncate from bottom
                if (dataGridView.Items.Count > MaxLineLength)
                {
                    var excess = dataGridView.Items.Count - MaxLineLength;
                    for (var i = 0; i < excess; i++)
                        dataGridView.Items.RemoveAt(dataGridView.Items.Count - 1);
                }
            }

            // Runs after the rows change, so pending scroll requests see the updated grid.
            HandlePendingScrollRequest();
        }
        catch (Exception ex)
        {
            IdeManager.Instance.OutputWindow.Add(Localizable.Strings.LogsGrid, // add to the output window
                                                 ex.Message,
                                                 TraceSeverity.Debug
                                                );
        }
    }

    private void HandlePendingScrollRequest()
    {
        GridLogControl.HandlePendingScrollRequests();
    }

    /// <summary>
    /// Drains the queue and discards its rows; rows already in the grid stay.
    /// </summary>
    public virtual void ClearTraceWritingInfosQueue()
    {
        ReadTraceQueueToEnd();
    }

    /// <summary>
    /// Returns null when the dialog is cancelled, otherwise a one-element array holding the chosen
    /// file. It saves the chosen directory as the new Project default.
    /// </summary>
    private string[] OpenFileDialog()
    {
        var fsd = new FileSelectionDialogWPF(FileType.Txt, FileUsage.Read, string.Empty)
        {
            InitialDirectory    = DefaultManager.GetDefault("Project"),
            MultiSelect         = false,
            AddCombinedFilter   = true,
            CombinedFilterDescription = Localizable.Strings.TxtFilePath
        };

        if (fsd.Show() != MessageBoxResult.OK)
            return null;

        if (!string.IsNullOrEmpty(fsd.DirectoryPath))
        {
            DefaultManager.SetDefault("Project", fsd.DirectoryPath);
        }

        fsd.FilePaths = new[] { fsd.FilePath };

        return fsd.FilePaths;
    }

    public virtual void ExportToTextFile()
    {
        var files = OpenFileDialog();
        if (files == null || files.Length == 0)
        {
            return;
        }

        string text = files[0];
        // Each grid row becomes one line that joins the values of every column, in column order,
        // with no separator.
        var    rows = new string[dataGridView.Items.Count];
        for (int i = 0; i < dataGridView.Items.Count; i++)
        {
            rows[i] = string.Empty;
            var info = dataGridView.Items[i] as TraceWritingInfo;

            for (var j = 0; j < dataGridView.Columns.Count; j++)
            {
                var    header = dataGridView.Columns[j].Header.ToString();
                string output = GetColumnValue(info, header);
                rows[i] += output;
            }
        }

        FilePath.WriteAllLines(text, rows);
    }

    public static string GetColumnValue(TraceWritingInfo traceWritingInfo, string header)
    {
        // The column header must match a property name. When the lookup yields null, the value
        // falls back to the item's Message, then to an empty string.
        var output = traceWritingInfo.GetType().GetProperty(header)?.GetValue(traceWritingInfo.Item)?.ToString();
        output ??=  traceWritingInfo.Item?.Message ?? string.Empty;

        return output;
    }

    public virtual void AddLine(string message, TraceSeverity severity = TraceSeverity.Debug, bool atBottom = true,
        TraceItem item = null, bool liveFeed = true)
    {
        // This only queues the row. The grid shows it after the next RefreshLog, and the
        // concurrent queue accepts calls from any thread.
        traceWritingInfosQueue.Enqueue(new TraceWritingInfo
        {
            Message  = message,
            Severity = severity,
            AtBottom = atBottom,
            Item = item,
            LiveFeed = liveFeed
        });
    }

    public virtual void Clear()
    {
        // Grid items belong to the control's dispatcher thread, so calls from other threads are
        // marshalled there and wait until it finishes.
        if (!GridLogControl.Dispatcher.CheckAccess())
        {
            GridLogControl.Dispatcher.Invoke(new GridLogControlWPF.ClearRowsDel(ClearRows));
        }
        else
        {
            ClearRows();
        }
    }

    private void ClearRows()
    {
        dataGridView.Items.Clear();
    }

    /// <summary>
    /// Groups consecutive rows that share AtBottom and keeps their order: T,T,F,T gives [T,T], [F],
    /// [T]. An empty input gives an empty list.
    /// </summary>
    public List<List<TraceWritingInfo>> SplitInfos(List<TraceWritingInfo> traceWritingInfos)
    {
        var res = new List<List<TraceWritingInfo>>();

        List<TraceWritingInfo> current = null;

        var needsNewList = false;
        for (var i = 0; i < traceWritingInfos.Count; i++)
        {
            if (i == 0 || needsNewList)
            {
                current = new List<TraceWritingInfo>();
                res.Add(current);
            }

            current.Add(traceWritingInfos[i]);

            if (i < traceWritingInfos.Count - 1 && traceWritingInfos[i].AtBottom != traceWritingInfos[i + 1].AtBottom)
            {
                needsNewList = true;
            }
            else
            {
                needsNewList = false;
            }
        }

        return res;
    }


    /// <summary>
    /// These properties forward to the control, so every writer of the same control shares one
    /// lock, one refresh flag and one timestamp.
    /// </summary>
    protected object _Locker
    {
        get => GridLogControl._Locker;
        set => GridLogControl._Locker = value;
    }

    protected bool refreshing
    {
        get => GridLogControl.refreshing;
        set => GridLogControl.refreshing = value;
    }

    protected DateTime LastRefreshed
    {
        get => GridLogControl.LastRefreshed;
        set => GridLogControl.LastRefreshed = value;
    }

    protected bool FirstFetchDone
    {
        get => GridLogControl.FirstFetchDone;
        set => GridLogControl.FirstFetchDone = value;
    }

    public virtual void RefreshLog()
    {
        // The flag is checked before taking the lock, so a call made while a refresh is running
        // returns at once instead of waiting.
        if (refreshing)
            return;

        refreshing = true;

        lock (_Locker)
        {
            var writingToTrace = ReadTraceQueueToEnd();

            if (writingToTrace != null)
            {
                // This is set only when something was actually read from the queue.
                FirstFetchDone = true;
                var writingInfos = SplitInfos(writingToTrace);

                foreach (var infos in writingInfos)
                {
                    WriteToGrid(infos);
                }
            }
        }

        // Updated on every completed refresh, even when the queue was empty.
        LastRefreshed = DateTime.Now;
        refreshing = false;
    }
}

public class GridLogWindowWpf : BaseWindowWpf
{
    /// <summary>
    /// Hides the minimise button for this window type.
    /// </summary>
    public override bool ShowMinimiseButton => false;
}

public class SeverityToBrushConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is TraceSeverity severity)
        {
            switch (severity)
            {
                case TraceSeverity.Error:
                    return Brushes.Red;
                case TraceSeverity.Warning:
                    return Brushes.DarkOrange;
                case TraceSeverity.Info:
                    return Brushes.Blue;
            }
        }

        // Debug and any other severity, as well as values that are not TraceSeverity, fall back to
        // black.
        return Brushes.Black;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Converts in one direction only, so two-way bindings that use this converter throw.
        throw new NotSupportedException();
    }
}
