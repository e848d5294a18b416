using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager;

/// <summary>
/// Trace grid of a monitored job. It writes the trace lines its monitor reports: live lines at the
/// bottom, scrolled lines where the scroll went. Monitor events are handled on the UI thread.
/// </summary>
public class TransferTraceControlWPF : GridLogControlWPF
{
    protected internal string filepath;

    protected internal TransferMonitor _ProgressMonitor;

    public TransferTraceControlWPF()
    {
        LogTraceWriter = new TransferTraceControlLogWriter(this);
    }

    public GridLogControlWPF GridLogControl => this;

    internal virtual void Subscribe(TransferMonitor eventManager)
    {
        _ProgressMonitor = eventManager;
        eventManager.TransferMonitoringUpdate += (sender, e) => OnUiThread(() => eventManager_TransferMonitoringUpdate(sender, e));
        eventManager.CommandTraceScrollUpdate += (sender, e) => OnUiThread(() => AddTraceItemsFromScrollFeed(e.TraceItems, !e.AtBottom));
        eventManager.BeginTraceScrolledToTop += (sender, e) => OnUiThread(() => eventManager_BeginTraceScrolledToTop(sender, e));
        eventManager.EndTraceScrolledToTop += (sender, e) => OnUiThread(() => eventManager_EndTraceScrolledToTop(sender, e));
        eventManager.BeginTraceScrolledToBottom += (sender, e) => OnUiThread(() => eventManager_BeginTraceScrolledToBottom(sender, e));
        eventManager.EndTraceScrolledToBottom += (sender, e) => OnUiThread(() => eventManager_EndTraceScrolledToBottom(sender, e));
        eventManager.CommandMonitoringFilterChanged += (sender, e) => OnUiThread(() => EventManager_CommandMonitoringFilterChanged(sender, e));
        eventManager.ClearTraceGrid += (sender, e) => OnUiThread(ClearTrace);
    }

    private void OnUiThread(Action action)
    {
        if (Dispatcher.CheckAccess())
        {
            action();
        }
        else
        {
            Dispatcher.Invoke(action);
        }
    }

    private void eventManager_TransferMonitoringUpdate(object sender, TransferMonitorEventArgs e)
    {
        if (e.MonitoringInfo is JobMonitoringInfoBase monitoringInfo)
        {
            AddTraceItemsFromLiveFeed(monitoringInfo.TraceItems);
        }
        else if (e.ErrorInfo != null)
        {
            AddLine($"{e.ErrorInfo}", TraceSeverity.Error, true, null, true);
        }
    }

    protected virtual void AddTraceItemsFromLiveFeed(TraceItemList traces)
    {
        foreach (var trace in traces)
        {
            AddLine(trace.GetTraceText(_ProgressMonitor), trace.Severity, true, trace, true);
        }
    }

    protected virtual void AddTraceItemsFromScrollFeed(TraceItemList traces, bool atTop)
    {
        foreach (var trace in traces)
        {
            AddLine(trace.GetTraceText(_ProgressMonitor), trace.Severity, !atTop, trace, false);
        }
    }

    protected virtual void eventManager_BeginTraceScrolledToTop(object sender, EventArgs e)
    {
        ScrollBarScrollProcessing = true;
    }

    protected virtual void eventManager_EndTraceScrolledToTop(object sender, EventArgs e)
    {
        ScrollBarScrollProcessing = false;
    }

    protected virtual void eventManager_BeginTraceScrolledToBottom(object sender, EventArgs e)
    {
        ScrollBarScrollProcessing = true;
    }

    protected virtual void eventManager_EndTraceScrolledToBottom(object sender, EventArgs e)
    {
        ScrollBarScrollProcessing = false;
    }

    /// <summary>
    /// A filter result replaces the shown trace; a filter error is added as a line.
    /// </summary>
    protected virtual void EventManager_CommandMonitoringFilterChanged(object sender, CommandMonitoringFilterEventArgs e)
    {
        if (e.MonitoringInfo is JobMonitoringInfoBase monitoringInfo)
        {
            ClearTrace();
            AddTraceItemsFromLiveFeed(monitoringInfo.TraceItems);
        }
        else if (e.ErrorInfo != null)
        {
            AddLine($"{e.ErrorInfo}", TraceSeverity.Error, true, null, true);
        }
    }

    protected virtual void ClearTrace()
    {
        ClearTraceWritingInfosQueue();
        dataGridView.Items.Clear();
    }
}
