/*
 * Buffers trace lines for an endpoint trace grid in two queues and writes them to the grid on
 * refresh. AddLine routes live-feed lines into a queue owned by the EndpointTraceControl and other
 * lines into the inherited queue. RefreshLog drains the inherited queue in batches of at most
 * five, then drains the live queue completely, each under the shared lock. It passes each group
 * from SplitInfos to WriteToGrid, which appends ordinary lines at the bottom and inserts live
 * lines at the top.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager;

public class EndpointTraceControlLogWriter : TransferTraceControlLogWriter
{
    private EndpointTraceControl EndPointTraceControl { get; }
    /// <summary>
    /// Reads through to the control's own queue, so every writer built on the same control shares
    /// one live queue.
    /// </summary>
    protected ConcurrentQueue<TraceWritingInfo> traceWritingInfosQueueLive { get => EndPointTraceControl.traceWritingInfosQueueLive; }

    public EndpointTraceControlLogWriter(EndpointTraceControl control) : base(control)
    {
        this.EndPointTraceControl = control;
    }

    /// <summary>
    /// Only the liveFeed flag chooses the queue; the other arguments are copied into the entry
    /// unchanged for WriteToGrid to read later.
    /// </summary>
    public override void AddLine(string message, TraceSeverity severity = TraceSeverity.Message, bool atBottom = true, TraceItem item = null, bool liveFeed = true)
    {
        if (liveFeed)
        {
            traceWritingInfosQueueLive.Enqueue(new TraceWritingInfo { Message = message, Severity = severity, AtBottom = atBottom, Item = item, LiveFeed = liveFeed });
        }
        else
        {
            traceWritingInfosQueue.Enqueue(new TraceWritingInfo { Message = message, Severity = severity, AtBottom = atBottom, Item = item, LiveFeed = liveFeed });
        }
    }

    public override List<TraceWritingInfo> ReadTraceQueueToEnd()
    {
        // A backlog of 12 queued lines therefore takes three refreshes, written as 5, 5, then 2.
        var traceCount = 0; // No. of traces to read in one single refresh
        TraceWritingInfo info = null;
        // Stays null until something is dequeued, so callers get null rather than an empty list
        // when the queue is empty.
        List<TraceWritingInfo> infos = null;

        do
        {
            traceWritingInfosQueue.TryDequeue(out info);
            if (info != null)
            {
                traceCount++;
                if (infos == null)
                {
                    infos = new List<TraceWritingInfo>();
                }

                infos.Add(info);
            }
        } while (info != null && traceCount < 5);

        return infos;
    }

    public override void RefreshLog()
    {
        // The grid control's refreshing flag makes this call return at once while another refresh
        // is marked as running.
        if (GridLogControl.refreshing)
        {
            return;
        }

        GridLogControl.refreshing = true;

        // process dynamic trace queue
        WriteScrollTraces();

        // process live trace queue
        WriteLiveTraces();

        GridLogControl.LastRefreshed = DateTime.Now;
        GridLogControl.refreshing = false;
    }

    void WriteScrollTraces()
    {
        // The live pass below locks the same _Locker, so the two drains and their grid writes do
        // not run at the same time.
        lock (_Locker)
        {
            var infos = ReadTraceQueueToEnd();

            if (infos != null)
            {
                var lis = SplitInfos(infos);

                foreach (var i in lis)
                {
                    WriteToGrid(i);
                }
            }
        }
    }

    void WriteLiveTraces()
    {
        lock (_Locker)
        {
            var infos = ReadLiveFeedTraceQueueToEnd();

            if (infos != null)
            {
                var lis = SplitInfos(infos);

                foreach (var i in lis)
                {
                    WriteToGrid(i);
                }
            }
        }
    }

    public override void WriteToGrid(List<TraceWritingInfo> traceWritingInfos)
    {
        try
        {
            // The first entry's LiveFeed flag decides placement for the whole list. Ordinary
            // entries go to the bottom. Live entries are inserted from index 0 upward, so a batch
            // a, b, c lands as the first three rows in that order, above all older rows.
            if (!traceWritingInfos[0].LiveFeed)
            {
                foreach (var item in traceWritingInfos)
                {
                    dataGridView.Items.Add(item);
                }
            }
            else
            {
                var index = 0;

                foreach (var item in traceWritingInfos)
                {
                    dataGridView.Items.Insert(index++, item);
                }
            }
        }
        catch (Exception ex)
        {
            // A failed grid write is reported to the IDE output window under the logs-grid heading
            // instead of propagating to RefreshLog.
            IdeManager.Instance.OutputWindow.Add(Localizable.Strings.LogsGrid, ex.Message);
        }
    }

    protected List<TraceWritingInfo> ReadLiveFeedTraceQueueToEnd()
    {
        TraceWritingInfo info = null;
        List<TraceWritingInfo> infos = null;

        do
        {
            // Unlike ReadTraceQueueToEnd there is no cap: the loop runs until TryDequeue leaves
            // info null, that is, until the live queue is empty.
            traceWritingInfosQueueLive.TryDequeue(out info);
            if (info != null)
            {
                if (infos == null)
                {
                    infos = new List<TraceWritingInfo>();
                }

                infos.Add(info);
            }
        } while (info != null);

        return infos;
    }

    public override void ClearTraceWritingInfosQueue()
    {
        // Only the inherited queue is cleared; entries waiting in the control's live queue are
        // kept.
        traceWritingInfosQueue.Clear();
    }

    /// <summary>
    /// Writes the rows already in the grid, not lines fetched from the monitor. Rows without a
    /// trace item are skipped.
    /// </summary>
    protected override void ExportText()
    {
        var stream = Selmerel.Core.CPFileStream.CreateWrite(filepath);

        try
        {
            foreach (var i in dataGridView.Items)
            {
                var traceItem = (i as TraceWritingInfo)?.Item;
                if (traceItem == null)
                {
                    continue;
                }

                var buff = traceItem.TraceLineWithRequestId.ToByteArray();
                // Each row's TraceLineWithRequestId is written as bytes, back to back, with no
                // separator added here; the finally block closes the stream even if a write
                // throws.
                stream.Write(buff, 0, buff.Length);
            }
        }
        finally
        {
            stream.Close();
        }
    }
}
