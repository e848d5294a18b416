/*
 * Pages a job's or trace session's trace lines from the server and hands them to the
 * TransferMonitor base through its raise methods. GetTraceInfoNextPage polls for new lines: the
 * newest 50 on the first fetch, then 10 at a time from the upper bound. Scroll loads 10 lines
 * below the lower bound and sets OldestTraceFetched when nothing comes back. ApplyFilter stores
 * the search text and severity that later Scroll calls reuse, and ClearFilter resets them.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager;

public class EndpointTraceMonitor : TransferMonitor
{
    /// <summary>
    /// Set by Scroll once a request yields no items or fails; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool OldestTraceFetched;
    public int EndpointTraceLowerBoundTraceId { get; set; }
    public int EndpointTraceUpperBoundTraceId { get; set; }
    protected override int _ScrollLowerBoundTraceId => EndpointTraceLowerBoundTraceId;
    protected override int _ScrollUpperBoundTraceId => EndpointTraceUpperBoundTraceId;
    /// <summary>
    /// Selects first-fetch or follow-up values in the three paging helpers below; this class never
    /// sets it to false.
    /// </summary>
    public bool IsFirstFetch = true;
    private string _SearchText = string.Empty;
    private TraceSeverity _Severity;

    public EndpointTraceMonitor(long processId, long traceSessionId) : base(processId, traceSessionId)
    {

    }

    private int GetMaxItems()
    {
        return IsFirstFetch ? 50 : 10;
    }

    /// <summary>
    /// Example: after the first fetch, with an upper bound of 120, the request uses MinTraceId 120,
    /// MaxItems 10 and Begin orientation, not 0, 50 and End.
    /// </summary>
    private int GetMinTraceId()
    {
        return IsFirstFetch ? 0 : _ScrollUpperBoundTraceId;
    }

    private FilterOrientation GetOrientation()
    {
        return IsFirstFetch ? FilterOrientation.End : FilterOrientation.Begin;
    }

    protected override async Task<IJobMonitoringInfo> GetTraceInfoNextPage(long traceSessionId)
    {
        try
        {
            var monitoringRequestInfo = new MonitoringRequestInfo
            {
                TraceFilter = new TraceItemFilter
                {
                    Orientation = GetOrientation(),
                    MaxTraceId = 0,
                    MinTraceId = GetMinTraceId(),
                    MaxItems = GetMaxItems(),
                    TraceSessionId = traceSessionId
                }
            };
            var jobMonitoringInfo = await ServerAsync.GetJobMonitoringInfoAsync(monitoringRequestInfo);
            if (jobMonitoringInfo is not null && jobMonitoringInfo.TraceItems.Count > 0)
            {
                //// check if jobMonitoringInfo contains trace items that are already processed
                if (jobMonitoringInfo.TraceItems[0].Id > _ScrollUpperBoundTraceId)
                {
                    // Runs only when the first item is newer than the upper bound, so the
                    // remaining items are trimmed by the base class.
                    RemoveAlreadyProcessedTraceLines(jobMonitoringInfo.TraceItems);
                }
                else
                {
                    jobMonitoringInfo.TraceItems.Clear();
                }
            }
            return jobMonitoringInfo;
        }
        catch (Exception)
        {
            // Every failure, connectivity included, returns null rather than an error entry.
            return null;
        }
    }

    public override async Task RefreshTrace()
    {
        await ScrollToTop();
    }

    public async Task Scroll()
    {
        // Stays null when the request throws a non-connectivity exception, so the block below then
        // sets OldestTraceFetched.
        IJobMonitoringInfo jobMonitoringInfo = null;
        try
        {
            var traceItemFilter = new TraceItemFilter
            {
                MaxItems = 10,
                Orientation = FilterOrientation.End,
                SearchText = _SearchText,
                MaxTraceId = _ScrollLowerBoundTraceId,
                Severity = _Severity,
            };

            // A trace session is selected by its id alone; otherwise the request names the process
            // and session ids.
            if (MonitoringTraceSession)
            {
                traceItemFilter.TraceSessionId = _TraceSessionId;
                jobMonitoringInfo = await ServerAsync.GetJobMonitoringInfoAsync(
                    new MonitoringRequestInfo { TraceFilter = traceItemFilter });
            }
            else
            {
                jobMonitoringInfo = await ServerAsync.GetJobMonitoringInfoAsync(
                    new MonitoringRequestInfo
                    {
                        ProcessId = _ProcessId,
                        SessionId = SessionId,
                        TraceFilter = traceItemFilter
                    });
            }
        }
        catch(Exception exception)
        {
            if (IsServerConnectivityException(exception))
            {
                jobMonitoringInfo = BuildMonitoringInfoWithError(
                    Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
            }
            else
            {
                RaiseUnhandledException(exception);
            }
        }

        try
        {
            if (jobMonitoringInfo is not null && jobMonitoringInfo.TraceItems.Count > 0)
            {
                RaiseCommandTraceScrollUpdate(jobMonitoringInfo.TraceItems, false);
            }
            else
            {
                OldestTraceFetched = true;
            }
        }
        catch (Exception exception)
        {
            RaiseUnhandledException(exception);
        }
    }

    public override Task ScrollToTop()
    {
        // Monitoring is paused and resumed only when no filter is active; both events are raised
        // synchronously in between.
        if (!IsFilterApplied)
        {
            PauseMonitoring();
        }

        RaiseBeginTraceScrolledToTop();
        RaiseEndTraceScrolledToTop();

        if (!IsFilterApplied)
        {
            ResumeMonitoring();
        }

        return Task.CompletedTask;
    }

    public override Task ScrollToBottom()
    {
        if (!IsFilterApplied)
        {
            PauseMonitoring();
        }

        RaiseBeginTraceScrolledToBottom();
        RaiseEndTraceScrolledToBottom();

        if (!IsFilterApplied)
        {
            ResumeMonitoring();
        }

        return Task.CompletedTask;
    }

    public override async Task ApplyFilter(string searchText, TraceSeverity severity = TraceSeverity.None)
    {
        // A negative process id makes the call a no-op, and the stored search text and severity
        // stay unchanged.
        if (_ProcessId < 0)
        {
            return;
        }

        IJobMonitoringInfo jobMonitoringInfo = null;
        try
        {
            // Stored before the request, so they stay in effect for Scroll even if the request
            // fails.
            _SearchText = searchText;
            _Severity = severity;
            var traceItemFilter = new TraceItemFilter
            {
                Orientation = FilterOrientation.End,
                MaxTraceId = 0,
                MinTraceId = 0,
                MaxItems = 50,
                TraceSessionId = _TraceSessionId,
                SearchText = _SearchText,
                Severity = severity
            };
            CurrentTraceItemFilter.SearchText = searchText;
            jobMonitoringInfo = await ServerAsync.GetJobMonitoringInfoAsync(
                new MonitoringRequestInfo { TraceFilter = traceItemFilter });
        }
        catch (Exception exception) { RaiseUnhandledException(exception); }

        // A failed request leaves jobMonitoringInfo null, so no filter-changed event is raised.
        if (jobMonitoringInfo is not null)
        {
            RaiseCommandMonitoringFilterChanged(jobMonitoringInfo, null);
        }
    }

    public override async Task ClearFilter()
    {
        // Contains no await, so the returned task completes synchronously.
        _SearchText = string.Empty;
        _Severity = TraceSeverity.None;
        CurrentTraceItemFilter.SearchText = string.Empty;
        RaiseClearFilterResult();
    }
}
