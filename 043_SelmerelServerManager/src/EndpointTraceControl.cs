/*
 * Shows endpoint trace lines in a grid and keeps the Id range of the loaded traces in step with an
 * endpoint trace monitor. Live batches and scroll batches both pass through AddLine and then
 * update MaxTraceId and MinTraceId. The setters of those two properties copy each value to the
 * monitor's upper and lower bound. A filter change pauses monitoring and reloads the grid, and a
 * cleared search result clears the grid and resumes monitoring. The scroll begin and end handlers
 * toggle ScrollBarScrollProcessing, and the top pair also toggles the wait cursor; all four do
 * nothing while the grid is empty.
 */
using System.Collections.Concurrent;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;
public class EndpointTraceControl : TransferTraceControlWPF
{
    private int _MaxTraceId;
    private int _MinTraceId;
    /// <summary>
    /// True only while GetMoreScrollTraces is awaiting the monitor's Scroll call.
    /// </summary>
    private bool _ScrollCalled;
    /// <summary>
    /// Holds pending live writes. ClearTrace empties it together with the base class's writing
    /// queue.
    /// </summary>
    public readonly ConcurrentQueue<TraceWritingInfo> traceWritingInfosQueueLive = new();
    protected int TimeIntervalAfterFirstFetch = 100;

    /// <summary>
    /// The setters and handlers below dereference this cast result, so the progress monitor must be
    /// an EndpointTraceMonitor.
    /// </summary>
    private EndpointTraceMonitor _Monitor => _ProgressMonitor as EndpointTraceMonitor;

    public int MaxTraceId
    {
        get => _MaxTraceId;
        // Every assignment is copied to the monitor's upper bound, so the field and the monitor
        // agree after each set through this property.
        set
        {
            _MaxTraceId = value;
            _Monitor.EndpointTraceUpperBoundTraceId = value;
        }
    }

    public int MinTraceId
    {
        get => _MinTraceId;
        // Every assignment is copied to the monitor's lower bound, so assigning 0 here also resets
        // the monitor's lower bound.
        set
        {
            _MinTraceId = value;
            _Monitor.EndpointTraceLowerBoundTraceId = value;
        }
    }

    public EndpointTraceControl()
    {
        dataGridView.HeadersVisibility = DataGridHeadersVisibility.All;
        GridLogControl.LogTraceWriter  = new EndpointTraceControlLogWriter(this);
    }

    private async Task GetMoreScrollTraces()
    {
        _ScrollCalled = true;
        await _Monitor.Scroll();
        _ScrollCalled = false;
    }

    protected override void AddTraceItemsFromLiveFeed(TraceItemList traces)
    {
        if (!_Monitor.IsFirstFetch)
        {
            //reverse traces so that they are added in proper order at the top of the grid
            //if we are currently at the top of the trace, as live feed only gets added at top
            //otherwise we would normally reverse it by adding at the top of the grid
            //and we need to reverse the traces because trace items are fetched from
            //tracestorage in descending order of Ids
            traces.Reverse();
        }

        // The flag is cleared only once a non-empty batch arrives. An empty first batch therefore
        // leaves the next batch unreversed as well.
        if (traces.Count > 0 && _Monitor.IsFirstFetch)
            _Monitor.IsFirstFetch = false;

        for (var i = 0; i < traces.Count; i++)
        {
            AddLine(traces[i].GetTraceText(_Monitor), traces[i].Severity, false, traces[i], true);
        }

        if (traces.Count != 0)
        {
            // The newest trace is at either end, depending on whether the batch was reversed, so
            // the larger of the two end Ids is taken.
            MaxTraceId = (int) Math.Max(traces[0].Id, traces[^1].Id);
            // MinTraceId stays 0 until the first non-empty live batch sets it from that batch's
            // last item. Example: a first batch with Ids 50 down to 41 is not reversed, giving
            // MaxTraceId 50 and MinTraceId 41. A later batch 53, 52, 51 is reversed to 51, 52, 53,
            // so MaxTraceId becomes Max(51, 53) = 53 and MinTraceId stays 41.
            if (MinTraceId == 0)
            {
                MinTraceId = (int) traces[^1].Id;
            }
        }
    }

    protected override void AddTraceItemsFromScrollFeed(TraceItemList traces, bool atTop)
    {
        // atTop is not read here. Every line is added with the opposite pair of flags from the
        // live feed.
        for (var i = 0; i < traces.Count; i++)
        {
            AddLine(traces[i].GetTraceText(_Monitor), traces[i].Severity, true, traces[i], false);
        }

        if (traces.Count != 0)
        {
            // The lower bound moves to the last item of each non-empty scroll batch. Example:
            // MinTraceId 41 followed by a batch 40 down to 31 gives 31.
            MinTraceId = (int) traces[^1].Id;
        }
    }

    protected override void eventManager_BeginTraceScrolledToTop(object sender, EventArgs e)
    {
        if (dataGridView.Items.Count == 0)
        {
            return;
        }

        Cursor = Cursors.Wait;
        ScrollBarScrollProcessing = true;
    }

    protected override void eventManager_EndTraceScrolledToBottom(object sender, EventArgs e)
    {
        if (dataGridView.Items.Count == 0)
        {
            return;
        }

        ScrollBarScrollProcessing = false;
    }

    protected override void eventManager_EndTraceScrolledToTop(object sender, EventArgs e)
    {
        if (dataGridView.Items.Count == 0)
        {
            return;
        }

        ScrollBarScrollProcessing = false;
        Cursor                    = null;
    }

    protected override void eventManager_BeginTraceScrolledToBottom(object sender, EventArgs e)
    {
        if (dataGridView.Items.Count == 0)
        {
            return;
        }

        ScrollBarScrollProcessing = true;
    }

    protected override void EventManager_CommandMonitoringFilterChanged(object sender, CommandMonitoringFilterEventArgs e)
    {
        if (e.MonitoringInfo != null)
        {
            // Monitoring is paused before the grid is cleared. ClearTrace sets IsFirstFetch, so
            // the filtered items are then loaded as a first live batch in the order received.
            Cursor = Cursors.Wait;

            ScrollBarScrollProcessing = true;
            _Monitor.PauseMonitoring();

            ClearTrace();

            var monitoringInfo = (JobMonitoringInfoBase) e.MonitoringInfo;
            AddTraceItemsFromLiveFeed(monitoringInfo.TraceItems);
            Cursor                    = null;
            ScrollBarScrollProcessing = false;
        }
        else if (e.ErrorInfo != null)
        {
            // An error only appends one error line; the grid is not cleared and monitoring is not
            // paused.
            AddLine($"{e.ErrorInfo}", TraceSeverity.Error, true, null, true);
        }
    }

    /// <summary>
    /// Counterpart of the filter-change handler: it clears the grid and resumes the monitoring that
    /// handler paused.
    /// </summary>
    private void _Monitor_ClearSearchResult(object sender, EventArgs e)
    {
        Cursor = Cursors.Wait;

        ScrollBarScrollProcessing = true;
        ClearTrace();
        Cursor = null;

        ScrollBarScrollProcessing = false;
        _Monitor.ResumeMonitoring();
    }

    private void ClearTraceWritingInfosQueueLive()
    {
        traceWritingInfosQueueLive.Clear();
    }

    protected override void ClearTrace()
    {
        ClearTraceWritingInfosQueue();
        ClearTraceWritingInfosQueueLive();
        dataGridView.Items.Clear();
        // Resetting IsFirstFetch makes the next live batch keep its received order and set
        // MinTraceId again.
        _Monitor.IsFirstFetch        = true;
        _Monitor.OldestTraceFetched  = false;
        // Without an applied filter the upper bound survives the clear; only the lower bound
        // restarts from 0.
        if (_Monitor.IsFilterApplied)
        {
            MaxTraceId = 0;
        }

        MinTraceId = 0;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        GridLogControl.HeaderColumnValue = Localizable.Controls.EndpointTrace_ColDetails_HeaderText;
    }

    internal override void Subscribe(TransferMonitor eventManager)
    {
        base.Subscribe(eventManager);
        // The base subscriptions are made first; this adds the handler that clears the grid and
        // resumes monitoring.
        eventManager.ClearFilterResult += _Monitor_ClearSearchResult;
    }
}
