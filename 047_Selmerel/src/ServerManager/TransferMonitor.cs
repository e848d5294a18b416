/*
 * Follows a server-side job (by process id) or a trace session, and relays its progress to the UI
 * as events. Polling calls such as MonitorTransfer and MonitorTrace run on the thread pool. An
 * interlocked IsMonitorRunning flag and the isPaused flag block overlapping or paused passes. Each
 * pass fetches the newest page of trace items and trims items already held. It appends the rest to
 * a linked list capped at 50 items, whose first and last ids then bound the next Scroll request.
 * Status read from each page updates JobStatus and JobDuration, and CurrentProcessId drops to -1
 * once the job is judged finished, which ends further transfer polling.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.ServerManager;

// Monitors command batches and jobs running on the server
public class TransferMonitor()
{
    /// <summary>
    /// Fixed at construction and used by Scroll, GetTraceLines, ClearFilter and ApplyFilter. These
    /// keep working after CurrentProcessId has been reset to -1; a value of -1 means no job was
    /// given.
    /// </summary>
    protected readonly long _ProcessId = -1;
    protected readonly long _TraceSessionId = -1;

    /// <summary>
    /// Only the process id is set, so the trace session ids stay -1 and Scroll requests pages by
    /// process and SessionId unless MonitoringTraceSession is set.
    /// </summary>
    public TransferMonitor(long processId)
        : this()
    {
        CurrentProcessId = processId;
        _ProcessId = processId;
    }

    public TransferMonitor(long processId, long traceSessionId)
        : this()
    {
        CurrentProcessId = processId;
        CurrentTraceSessionId = traceSessionId;
        _ProcessId = processId;
        _TraceSessionId = traceSessionId;
    }

    /// <summary>
    /// Set to -1 by SetJobStatus for a finished job that is not cancelling, by
    /// PerformMonitorTransfer and Scroll when the end trace is seen, and by GetStatus and
    /// GetTraceInfoNextPage on errors; -1 makes MonitorTransfer return early and IsTransferRunning
    /// false.
    /// </summary>
    public long CurrentProcessId { get; private set; } = -1;
    /// <summary>
    /// PerformGetTrace returns without fetching while this is negative; ShowTrace sets it to -1
    /// once the regression job's last trace is seen, so trace polling stops.
    /// </summary>
    private long CurrentTraceSessionId { get; set; } = -1;
    public IJobMonitoringInfo RegressionInfo { get; init; }

    /// <summary>
    /// Set only by PauseMonitoring and cleared only by ResumeMonitoring; every monitoring entry
    /// point returns immediately while it is true.
    /// </summary>
    private bool isPaused { get; set; }

    public event EventHandler<EventArgs> MonitoringPaused;

    private void RaiseMonitoringPaused()
    {
        MonitoringPaused?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<EventArgs> MonitoringResumed;

    private void RaiseMonitoringResumed()
    {
        MonitoringResumed?.Invoke(this, EventArgs.Empty);
    }

    // trace monitoring

    public event EventHandler<EventArgs> BeginTraceScrolledToTop;

    protected void RaiseBeginTraceScrolledToTop()
    {
        BeginTraceScrolledToTop?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<EventArgs> EndTraceScrolledToTop;

    protected void RaiseEndTraceScrolledToTop()
    {
        EndTraceScrolledToTop?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<EventArgs> BeginTraceScrolledToBottom;

    protected void RaiseBeginTraceScrolledToBottom()
    {
        BeginTraceScrolledToBottom?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<EventArgs> EndTraceScrolledToBottom;

    protected void RaiseEndTraceScrolledToBottom()
    {
        EndTraceScrolledToBottom?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Server errors caught in this class are reported here wrapped in ThreadExceptionEventArgs
    /// instead of being rethrown to the caller.
    /// </summary>
    public event EventHandler<ThreadExceptionEventArgs> UnhandledException;

    protected void RaiseUnhandledException(Exception ex)
    {
        UnhandledException?.Invoke(this, new ThreadExceptionEventArgs(ex));
    }

    public event EventHandler<EventArgs> CommandBatchStarted;

    private void RaiseCommandBatchStarted()
    {
        CommandBatchStarted?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<CommandMonitoringEventArgs> CommandBatchCompleted;

    private void RaiseCommandBatchCompleted(DateTime startTime)
    {
        CommandBatchCompleted?.Invoke(this, new CommandMonitoringEventArgs(startTime));
    }

    // command monitoring
    public event EventHandler<EventArgs> CommandStarted;

    /// <summary>
    /// Storing the command is what lets CancelCommand cancel it later; SetQueryRunning(false)
    /// clears it.
    /// </summary>
    public void RaiseCommandStarted(IDbCommand command)
    {
        _CurrentCommand = command;
        CommandStarted?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<CommandCompletionEventArgs> CommandCompleted;
    public event EventHandler<EventArgs> CommandCancelled;

    public void RaiseCommandCompleted(string commandText, ErrorInfo errorInfo, int rowsAffected, DataSet dataSet)
    {
        CommandCompleted?.Invoke(this, new CommandCompletionEventArgs(commandText, errorInfo, rowsAffected, dataSet));
    }

    /// <summary>
    /// CommandMonitoringUpdate is declared as a public delegate field, not an event, so code
    /// outside the class can also assign or invoke it directly.
    /// </summary>
    public void RaiseCommandMonitoringUpdate(DateTime startTime)
    {
        CommandMonitoringUpdate?.Invoke(this, new CommandMonitoringEventArgs(startTime));
    }

    public event EventHandler<MonitorScrollUpdateEventArgs> CommandTraceScrollUpdate;

    protected void RaiseCommandTraceScrollUpdate(TraceItemList traceItems, bool atBottom)
    {
        CommandTraceScrollUpdate?.Invoke(this,
            new MonitorScrollUpdateEventArgs { TraceItems = traceItems, AtBottom = atBottom });
    }

    public void RaiseCommandCompled()
    {
        CommandCancelled?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<TransferVerificationEventArgs> VerificationFailed;
    public event EventHandler<TransferMonitorEventArgs> TransferStarted;

    public void RaiseTransferStarted(IJobMonitoringInfo monitoringInfo)
    {
        TransferStarted?.Invoke(this, new TransferMonitorEventArgs(monitoringInfo));
    }

    public event EventHandler<TransferMonitorEventArgs> TransferCompleted;

    public void RaiseTransferCompleted(IJobMonitoringInfo monitoringInfo)
    {
        TransferCompleted?.Invoke(this, new TransferMonitorEventArgs(monitoringInfo));
    }

    public event EventHandler<TransferMonitorEventArgs> TransferMonitoringUpdate;

    /// <summary>
    /// Carries a fetched page of job or trace information; the ErrorInfo overload below carries
    /// only an error.
    /// </summary>
    private void RaiseTransferMonitoringUpdate(IJobMonitoringInfo monitoringInfo)
    {
        TransferMonitoringUpdate?.Invoke(this, new TransferMonitorEventArgs(monitoringInfo));
    }

    private void RaiseTransferMonitoringUpdate(ErrorInfo errorInfo)
    {
        TransferMonitoringUpdate?.Invoke(this, new TransferMonitorEventArgs(errorInfo));
    }

    public event EventHandler<CommandEditorPositionEventArgs> CommandEditorPositionChanged;

    public void RaiseCommandEditorPositionChanged(Position position)
    {
        CommandEditorPositionChanged?.Invoke(this, new CommandEditorPositionEventArgs(position));
    }

    public event EventHandler<CommandEditorDbInfoEventArgs> CommandEditorDbInfoChanged;

    public void RaiseCommandEditorDbInfoChanged(DatabaseInfo dbInfo)
    {
        CommandEditorDbInfoChanged?.Invoke(this, new CommandEditorDbInfoEventArgs(dbInfo));
    }

    public event EventHandler<CommandMonitoringFilterEventArgs> CommandMonitoringFilterChanged;

    protected void RaiseCommandMonitoringFilterChanged(IJobMonitoringInfo monitoringInfo, TraceItemFilter traceItemFilter = null)
    {
        CommandMonitoringFilterChanged?.Invoke(this,
            new CommandMonitoringFilterEventArgs(monitoringInfo, traceItemFilter));
    }

    public event EventHandler ClearTraceGrid;

    private void RaiseClearTraceGrid()
    {
        ClearTraceGrid?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler ClearFilterResult;

    protected void RaiseClearFilterResult()
    {
        ClearFilterResult?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<CommandProcessingEventArgs> CommandProcessing;

    public void RaiseCommandProcessing(int count)
    {
        CommandProcessing?.Invoke(this, new CommandProcessingEventArgs(count));
    }

    /// <summary>
    /// Only the local JobStatus is changed to Paused; no server call is made, and the next
    /// SetJobStatus overwrites it with the server's value.
    /// </summary>
    public void PauseMonitoring()
    {
        isPaused = true;

        // The Paused status is applied only if the job currently reports as running, so a finished
        // status is left as it is.
        if (JobStatus.IsRunning()) JobStatus = JobStatus.Paused;
        RaiseMonitoringPaused();
    }

    public void ResumeMonitoring()
    {
        // JobStatus is not restored here; the next polled page sets it again through SetJobStatus.
        isPaused = false;
        RaiseMonitoringResumed();
    }

    public bool IsMonitoringPaused() => isPaused;

    /// <summary>
    /// There is no change check, so assigning false twice raises CommandBatchCompleted twice with
    /// the same start time.
    /// </summary>
    public bool IsQueryRunning
    {
        get => _IsQueryRunning;
        set
        {
            _IsQueryRunning = value;
            if (_IsQueryRunning)
            {
                // The started event fires before CommandStartTime is updated, so its handlers
                // still see the previous batch's start time.
                RaiseCommandBatchStarted();
                CommandStartTime = DateTime.Now;
            }
            else
            {
                RaiseCommandBatchCompleted(CommandStartTime);
            }
        }
    }

    public DateTime CommandStartTime { get; private set; }
    public TimeSpan PreviousQueryExecutionTime { get; set; }

    /// <summary>
    /// Shares _Locker with SetQueryRunning, so storing a command cannot interleave with clearing
    /// it; the CommandStarted handlers run while the lock is held.
    /// </summary>
    public void SetCurrentCommand(IDbCommand command)
    {
        lock (_Locker)
        {
            RaiseCommandStarted(command);
        }
    }

    /// <summary>
    /// The completion event is raised before _CurrentCommand is cleared, so handlers of
    /// CommandBatchCompleted can still reach the command through this instance.
    /// </summary>
    public void SetQueryRunning(bool value)
    {
        lock (_Locker)
        {
            IsQueryRunning = value;
            if (!value) _CurrentCommand = null;
        }
    }

    /// <summary>
    /// Resolved on every access, so two calls in one method may reach different servers if the
    /// current server changes in between.
    /// </summary>
    public ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

    public ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;

    public bool IsTransferRunning => CurrentProcessId >= 0 && JobStatus.IsRunning();

    /// <summary>
    /// A running query takes precedence: if IsQueryRunning is true but no command was stored,
    /// nothing is cancelled and the transfer is not stopped either.
    /// </summary>
    public void CancelCommand()
    {
        if (IsQueryRunning)
        {
            _CurrentCommand?.Cancel();
        }
        else if (IsTransferRunning)
        {
            StopTransfer();
        }
    }

    /// <summary>
    /// Only ServerException is caught and reported; any other exception reaches the caller.
    /// CurrentProcessId is left as is, and later polling sees the job end.
    /// </summary>
    public void StopTransfer()
    {
        try
        {
            Server.TerminateJob(CurrentProcessId);
        }
        catch (ServerException ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    public async Task StopTransferAsync()
    {
        try
        {
            await ServerAsync.TerminateJobAsync(CurrentProcessId);
        }
        catch (ServerException ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    /// <summary>
    /// Monitor Regression trace
    /// </summary>
    public void ShowRegressionTrace()
    {
        try
        {
            // Both the running flag and the pause flag are checked before the flag is taken, so a
            // paused monitor or one already in a pass does nothing.
            if (IsMonitorRunning || isPaused) return;

            IsMonitorRunning = true;
            // ShowTrace's own finally block already clears IsMonitorRunning before SetJobStatus
            // below runs on the same RegressionInfo.
            ShowTrace();
            SetJobStatus(RegressionInfo);
        }
        finally
        {
            IsMonitorRunning = false;
            LastMonitored = DateTime.Now;
        }
    }

    /// <summary>
    /// Raises the whole RegressionInfo as one update without paging or trimming against the trace
    /// queue.
    /// </summary>
    private void ShowTrace()
    {
        try
        {
            var info = RegressionInfo;

            if (info == null) return;

            RaiseTransferMonitoringUpdate(info);

            // Reaching the job's end stops trace-session polling, because PerformGetTrace returns
            // early once CurrentTraceSessionId is negative.
            if (LastJobTraceFetched(info)) CurrentTraceSessionId = -1;

        }
        finally
        {
            IsMonitorRunning = false;
            LastMonitored = DateTime.Now;
        }
    }

    /// <summary>
    /// Monitor only trace
    /// </summary>
    public async Task MonitorTrace()
    {
        // This early check avoids queueing thread-pool work; PerformGetTrace checks again because
        // the flags can change before the task starts.
        if (IsMonitorRunning || isPaused) return;

        await Task.Run(PerformGetTrace);
    }

    /// <summary>
    /// Monitor only trace
    /// </summary>
    private async Task PerformGetTrace()
    {
        try
        {
            if (IsMonitorRunning || isPaused) return;

            IsMonitorRunning = true;

            // The finally block still runs on this early return, so the flag is cleared and
            // LastMonitored is updated.
            if (CurrentTraceSessionId < 0)
                return;

            //monitor the transfer
            var info = await GetTraceInfoNextPage(CurrentTraceSessionId);

            if (info == null) return;

            RaiseTransferMonitoringUpdate(info);
        }
        catch (Exception ex)
        {
            // Failures here reach the trace view as an ErrorInfo update instead of raising
            // UnhandledException.
            AddExceptionInformationToTrace(ex);

        }
        finally
        {
            IsMonitorRunning = false;
            LastMonitored = DateTime.Now;
        }
    }

    private void AddExceptionInformationToTrace(Exception ex)
    {
        var errorInfo = new ErrorInfo(ex);
        RaiseTransferMonitoringUpdate(errorInfo);
    }

    /// <summary>
    /// Monitor a transfer's progress
    /// </summary>
    public async Task MonitorTransfer()
    {
        if (IsMonitorRunning || isPaused) return;

        if (CurrentProcessId < 0)
            return; //no active monitor needed

        await Task.Run(PerformMonitorTransfer);
    }

    /// <summary>
    /// Backed by an int because Interlocked works on integers; CompareExchange with 0 and 0 reads
    /// the value atomically and changes nothing.
    /// </summary>
    private bool IsMonitorRunning
    {
        get => System.Threading.Interlocked.CompareExchange(ref _isMonitorRunning, 0, 0) == 1;
        set => System.Threading.Interlocked.Exchange(ref this._isMonitorRunning, value == true ? 1 : 0);
    }

    private async Task PerformMonitorTransfer()
    {
        try
        {
            if (IsMonitorRunning || isPaused) return;

            IsMonitorRunning = true;
            // Copied locally because GetMonitoringInfoNextPage may reset CurrentProcessId through
            // SetJobStatus, and ShowJobInfo below still needs the original id.
            var processId = CurrentProcessId;

            if (processId < 0)
                return; //no active monitor needed

            try
            {
                //monitor the transfer
                var info = GetMonitoringInfoNextPage(processId, true);

                // A null page ends transfer polling, and the job's stored error details are
                // fetched and raised in its place.
                if (info == null)
                {
                    CurrentProcessId = -1;
                    await Task.Run(() => ShowJobInfo(processId));
                    return;
                }

                RaiseTransferMonitoringUpdate(info);

                //clear monitoring details if monitoring is no more needed
                if (LastTraceFetched)
                {
                    CurrentProcessId = -1;
                    RaiseEndTraceScrolledToBottom();
                }
            }
            catch (Exception ex)
            {
                // Only connectivity failures produce an event; they add a 'not connected' trace
                // line and pause monitoring until ResumeMonitoring. Any other exception ends this
                // pass with no event.
                if (IsServerConnectivityException(ex))
                {
                    var info = BuildMonitoringInfoWithError(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
                    RaiseTransferMonitoringUpdate(info);
                    PauseMonitoring();
                }
            }
        }
        finally
        {
            IsMonitorRunning = false;
            LastMonitored = DateTime.Now;
        }
    }

    /// <summary>
    /// Decides whether the followed job has produced its final trace, so the caller can stop
    /// following it. Three rules apply in order: a finished status other than Cancelling; a
    /// job-mode monitor whose process is no longer running; or a finished job whose page holds its
    /// own end event.
    /// </summary>
    private bool LastJobTraceFetched(IJobMonitoringInfo jobMonitoringInfo)
    {
        bool IsJobEndTrace(TraceItem traceItem, IJobMonitoringInfo info)
        {
            //This is an edge case, where Cancelling of the job failed and then completed.
            if (traceItem.TraceEvent == TraceEvent.Job_FinishedWithErrors && info.Status == JobStatus.Cancelling) return false;
            return traceItem.TraceEvent is TraceEvent.JobCompleted or TraceEvent.JobTerminated;
        }

        var jobFinished = !jobMonitoringInfo.Status.IsRunning();

        //Closes the dialog when the trace monitoring is complete
        if (jobFinished && jobMonitoringInfo.Status != JobStatus.Cancelling)
            return true;

        if (!MonitoringTraceSession && !jobMonitoringInfo.IsProcessRunning &&
            jobMonitoringInfo.Status != JobStatus.Cancelling)
            return true;

        //Close the dialog when server-side job finishes.
        if (jobFinished && jobMonitoringInfo.TraceItems.Count > 0)
        {
            foreach (var traceItem in jobMonitoringInfo.TraceItems)
            {
                // Only JobCompleted or JobTerminated events for the job followed through
                // CurrentProcessId count; end events of other jobs in the page are ignored.
                if (traceItem.JobId == CurrentProcessId && IsJobEndTrace(traceItem, jobMonitoringInfo))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Requests the newest page (End orientation, no id bounds) of up to _PageSize trace items for
    /// the job within SessionId. It corrects an Unknown status from the trace, then updates
    /// JobStatus and duration. Finally it trims the items to the ones not yet queued and appends
    /// them to the trace queue.
    /// </summary>
    public IJobMonitoringInfo GetMonitoringInfoNextPage(long processId, bool liveMonitoring = false)
    {
        var info = Server.GetJobMonitoringInfo(new MonitoringRequestInfo()
        {
            ProcessId = processId,
            SessionId = SessionId,
            ReturnActionLevelInfo = FetchActionLevelInfo,
            TraceFilter = new TraceItemFilter
            {
                JobId = processId,
                SessionId = SessionId,
                Orientation = FilterOrientation.End,
                MaxItems = _PageSize,
                MaxTraceId = 0,
                MinTraceId = 0,
            }
        });

        if (info is null)
        {
            return null;
        }

        // The server-issued session id is carried into the next request and into Scroll.
        SessionId = info.SessionId;

        LastTraceFetched = LastJobTraceFetched(info);
        // The server reports Unknown both for finished and for unknown jobs. The job's own end
        // event in the trace decides between Completed and AbortedByUser. If no such event is found, the
        // status stays Unknown.
        if (info.Status == JobStatus.Unknown && LastTraceFetched)
        {
            var state = GetCompletionStatusFromTraceEvents(info);

            if (state is not JobStatus.Unknown)
            {
                info.Status = state;
            }
        }

        // May reset CurrentProcessId to -1 when the corrected status shows the job has finished.
        SetJobStatus(info);

        // Items arrive newest first. For example, if the queue ends at id 120 and the page holds
        // 130, 125, 120 and 115, then 130 > 120, so 120 and 115 are cut and 125, 130 are appended.
        // If the page starts at 120 or lower, it is emptied, and the update carries no trace
        // items.
        if (info.TraceItems.Count > 0)
        {
            //Only process new items, the server sends trace items in a batch of 50, this checks if the batch has already
            //been processed. The first item in the batch is the latest processed.
            if (info.TraceItems[0].Id > _ScrollUpperBoundTraceId)
            {
                RemoveAlreadyProcessedTraceLines(info.TraceItems);
                AddtoTraceQueueEnd(info.TraceItems);
            }
            else
            {
                //Skip the already processed items
                info.TraceItems.Clear();
            }
        }

        return info;
    }

    /// <summary>
    /// The first matching end event in list order wins; events of other jobs are skipped.
    /// </summary>
    private JobStatus GetCompletionStatusFromTraceEvents(IJobMonitoringInfo info)
    {
        foreach (var traceItem in info.TraceItems)
        {
            if (traceItem.JobId == CurrentProcessId)
            {
                if (traceItem.TraceEvent == TraceEvent.JobCompleted)
                {
                    return JobStatus.Completed;
                }

                if (traceItem.TraceEvent == TraceEvent.JobTerminated)
                {
                    return JobStatus.AbortedByUser;
                }
            }
        }

        return JobStatus.Unknown;
    }

    /// <summary>
    /// Builds a stand-alone info object whose only content is one error-severity trace line; its
    /// other fields keep their defaults.
    /// </summary>
    protected IJobMonitoringInfo BuildMonitoringInfoWithError(string text)
    {
        var info = new JobMonitoringInfo();
        info.TraceItems.Add(new TraceItem(text, TraceSeverity.Error));

        return info;
    }

    public JobStatus JobStatus { get; private set; }

    /// <summary>
    /// Status is set before SetJobDuration runs, because the duration logic reads the new
    /// JobStatus.
    /// </summary>
    private void SetJobStatus(IJobMonitoringInfo info)
    {
        JobStatus = info.Status;
        SetJobDuration(info);
        if (!JobStatus.IsRunning() && JobStatus != JobStatus.Cancelling)
            CurrentProcessId = -1;
    }

    /// <summary>
    /// Example: StartTime 10:00:00 and EndTime unset (MinValue) with JobStatus in the Running group
    /// gives end = now in UTC; at 10:05:30 the duration is 5:30. An unset EndTime for a job outside
    /// the Running group, or an unset StartTime, yields zero.
    /// </summary>
    private void SetJobDuration(IJobMonitoringInfo info)
    {
        var endTime = info.EndTime;
        var startTime = info.StartTime;

        if (endTime == DateTime.MinValue)
        {
            if (JobStatus.GetGroup() == "Running")
            {
                endTime = DateTime.Now.ToUniversalTimeWithMinMaxCheck();
            }
            else
            {
                JobDuration = TimeSpan.Zero;
                return;
            }
        }

        if (startTime == DateTime.MinValue)
        {
            JobDuration = TimeSpan.Zero;
            return;
        }

        JobDuration = endTime - startTime;
    }

    public TimeSpan JobDuration { get; private set; }

    /// <summary>
    /// Assumes newest-first order and cuts the list at the first id at or below the queue's last
    /// id. For example, ids 130, 125, 120, 115 with bound 120 give index 2, and two items are
    /// removed. If no id is at or below the bound, the list is unchanged.
    /// </summary>
    protected void RemoveAlreadyProcessedTraceLines(TraceItemList traceItems)
    {
        // Find the index of the first already processed trace item
        var startIndex = -1;
        for (var i = 0; i < traceItems.Count; i++)
        {
            if (traceItems[i].Id <= _ScrollUpperBoundTraceId)
            {
                startIndex = i;
                break;
            }
        }

        // Remove all trace items from the startIndex on
        if (startIndex >= 0)
        {
            traceItems.RemoveRange(startIndex, traceItems.Count - startIndex);
        }
    }

    /// <summary>
    /// Items are inserted one by one at the head, so they end up in the reverse of the list's
    /// order. Overflow past _MaxSize is dropped from the tail, which keeps the items just added.
    /// </summary>
    private void AddtoTraceQueueFront(TraceItemList traceItems)
    {
        lock (_traceQueueLock)
        {
            foreach (var ti in traceItems)
                TraceItemsQueue.AddFirst(ti);

            while (TraceItemsQueue.Count > _MaxSize)
                TraceItemsQueue.RemoveLast();
        }
    }

    /// <summary>
    /// reverse defaults to true for polled pages, which arrive newest first, so the queue stays
    /// oldest to newest; Scroll down passes false because its Begin-ordered page is already
    /// ascending. For example, 48 queued items plus 5 new ones makes 53, and the three oldest are
    /// removed from the head.
    /// </summary>
    private void AddtoTraceQueueEnd(TraceItemList traceItems, bool reverse = true)
    {
        lock (_traceQueueLock)
        {
            var traceItemList = traceItems.CloneObject();

            if (reverse)
            {
                traceItemList.Reverse();
            }

            foreach (var ti in traceItemList)
                TraceItemsQueue.AddLast(ti);

            while (TraceItemsQueue.Count > _MaxSize)
                TraceItemsQueue.RemoveFirst();
        }
    }

    /// <summary>
    /// Uses the fixed _ProcessId and returns items from lastTrace onward without touching the trace
    /// queue or SessionId; any failure is reported and gives null.
    /// </summary>
    public JobMonitoringInfoBase GetTraceLines(int lastTrace)
    {
        try
        {
            return Server.GetJobMonitoringInfo(new MonitoringRequestInfo
            {
                ProcessId = _ProcessId,
                TraceFilter = new TraceItemFilter
                {
                    MinTraceId = lastTrace,
                    MaxItems = _PageSize
                }
            });
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
            return null;
        }
    }

    /// <summary>
    /// Both sizes are currently 50; the initial size applies only until the first monitoring pass
    /// sets LastMonitored.
    /// </summary>
    private int _PageSize => this.LastMonitored == DateTime.MinValue ? _InitialPageSize : 50;
    /// <summary>
    /// Id of the newest queued item, or 0 when the queue is empty; polling and Scroll down both
    /// measure new items against it.
    /// </summary>
    protected virtual int _ScrollUpperBoundTraceId 
    {
        get
        {
            lock (_traceQueueLock)
            {
                return TraceItemsQueue.Count > 0 && TraceItemsQueue.Last != null ? (int)TraceItemsQueue.Last.Value.Id : 0;
            }
        }
    }

    /// <summary>
    /// Id of the oldest queued item, or 0 when empty; Scroll up requests items before it.
    /// </summary>
    protected virtual int _ScrollLowerBoundTraceId
    {
        get
        {
            lock (_traceQueueLock)
            {
                return TraceItemsQueue.Count > 0 && TraceItemsQueue.First != null ? (int)TraceItemsQueue.First.Value.Id : 0;
            }
        }
    }

    /// <summary>
    /// Scrolling down asks for items after the newest queued id in ascending order; scrolling up
    /// asks for items before the oldest queued id in End orientation. Returns true when items
    /// arrived or a connectivity error line was queued. Returns false when no ids were given, the
    /// page was empty, or another error was reported.
    /// </summary>
    public async Task<bool> Scroll(bool down, int pageSize)
    {
        if (_ProcessId < 0 && _TraceSessionId < 0)
            return false;

        IJobMonitoringInfo info = null;
        var traceItems = new TraceItemList();
        try
        {
            var traceFilter = new TraceItemFilter()
            {
                MaxItems = pageSize,
                Orientation = down ? FilterOrientation.Begin : FilterOrientation.End
            };

            if (down) //Scrolling down adds new items to the top of the list
                traceFilter.MinTraceId = _ScrollUpperBoundTraceId;
            else
                //scroll up request add new item at the bottom of the list
                traceFilter.MaxTraceId = _ScrollLowerBoundTraceId;

            // A trace-session scroll is keyed by session only; a job scroll is keyed by the fixed
            // process id and the current SessionId.
            if (MonitoringTraceSession)
            {
                traceFilter.TraceSessionId = this._TraceSessionId;
                info = await ServerAsync.GetJobMonitoringInfoAsync(new MonitoringRequestInfo
                {
                    TraceFilter = traceFilter
                });
            }
            else
            {
                info = await ServerAsync.GetJobMonitoringInfoAsync(new MonitoringRequestInfo
                {
                    ProcessId = _ProcessId,
                    SessionId = SessionId,
                    TraceFilter = traceFilter
                });
            }

            //Filter duplicate items from the server
            var filteredTraceItems = info.TraceItems.DistinctBy(item => item.Id).ToList();
            traceItems.AddRange(filteredTraceItems);

            if (info.TraceItems.Count > 0)
                if (down)
                    AddtoTraceQueueEnd(traceItems, false);
                else
                    AddtoTraceQueueFront(traceItems);
        }
        catch (Exception ex)
        {
            // The error line is queued and true is returned, but no CommandTraceScrollUpdate is
            // raised for it.
            if (IsServerConnectivityException(ex))
            {
                var errorInfo = BuildMonitoringInfoWithError(Localizable.Messages.ServerIsNotConnected_PleaseConnectToAServer.Text);
                AddtoTraceQueueEnd(errorInfo.TraceItems, false);
                return true;
            }

            RaiseUnhandledException(ex);
        }

        // After a non-connectivity exception info is null, so the method falls through to false.
        if (info is not null && info.TraceItems.Count > 0)
        {
            RaiseCommandTraceScrollUpdate(traceItems, down);
            //Stop monitoring if the returned trace indicates the job was already completed.
            if (LastJobTraceFetched(info))
            {
                CurrentProcessId = -1;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the direct inner exception's simple type name is compared, so the outer exception
    /// itself and deeper nesting are not checked, and any type with one of these names matches
    /// whatever its namespace.
    /// </summary>
    protected static bool IsServerConnectivityException(Exception ex)
    {
        var innerExceptionName = ex.InnerException?.GetType().Name;

        return innerExceptionName is "HttpRequestException" or "SocketException";
    }

    /// <summary>
    /// Polling is paused first so it cannot append to the queue while it is rebuilt; it stays
    /// paused until ResumeMonitoring. With the queue empty the upper bound is 0, so the downward
    /// scroll fetches the first page from the start of the trace.
    /// </summary>
    public virtual async Task ScrollToTop()
    {
        PauseMonitoring();

        ResetTraceItemsQueue();
        RaiseBeginTraceScrolledToTop();
        await Scroll(true, _InitialPageSize);
        RaiseEndTraceScrolledToTop();
    }

    /// <summary>
    /// A refresh rebuilds the view from the newest page, exactly as ScrollToBottom does.
    /// </summary>
    public virtual async Task RefreshTrace()
    {
        await ScrollToBottom();
    }

    /// <summary>
    /// With the queue cleared the lower bound is 0, and the End-oriented request returns the newest
    /// page.
    /// </summary>
    public virtual async Task ScrollToBottom()
    {
        PauseMonitoring();

        ResetTraceItemsQueue();
        RaiseBeginTraceScrolledToBottom();
        await Scroll(false, _InitialPageSize);
        RaiseEndTraceScrolledToBottom();
    }

    private void ResetTraceItemsQueue()
    {
        lock (_traceQueueLock)
        {
            TraceItemsQueue.Clear();
        }
    }

    private bool ShowingJobInfo { get; set; }

    /// <summary>
    /// Fetches the job's stored record by id and raises its ErrorInfo, or an ErrorInfo built from
    /// ErrorMessage when only that is present. ShowingJobInfo keeps overlapping calls from
    /// repeating the fetch.
    /// </summary>
    private async Task ShowJobInfo(long processId)
    {
        try
        {
            if (@ShowingJobInfo) return;
            ShowingJobInfo = true;
            var jobListFilter = new JobListFilter();
            jobListFilter.JobIds.Add(processId);
            var jobInfos = await this.ServerAsync.GetJobInfosAsync(jobListFilter);

            if (jobInfos.Length == 0) return;
            var jobInfo = jobInfos[0];
            var errorInfo = jobInfo.ErrorInfo;
            if (errorInfo == null && !string.IsNullOrEmpty(jobInfo.ErrorMessage))
                errorInfo = new ErrorInfo() { Message = jobInfo.ErrorMessage };

            RaiseTransferMonitoringUpdate(errorInfo);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            ShowingJobInfo = false;
        }
    }

    /// <summary>
    /// Only ServerException is handled; any other exception from GetJobStatus reaches the caller.
    /// </summary>
    public JobStatus GetStatus()
    {
        try
        {
            var processId = CurrentProcessId;
            
            // No job is being followed, so the caller is told it completed. A server error clears
            // the job and yields Unknown.
            if(processId < 0)
                return JobStatus.Completed;

            return Server.GetJobStatus(processId);
        }
        catch (ServerException ex)
        {
            CurrentProcessId = -1;
            RaiseUnhandledException(ex);
        }

        return JobStatus.Unknown;
    }

    /// <summary>
    /// Fetches the newest page of the trace session and trims and queues it with the same rules as
    /// GetMonitoringInfoNextPage. Any exception clears CurrentProcessId (not the trace session id)
    /// and returns null, so PerformGetTrace raises nothing.
    /// </summary>
    protected virtual async Task<IJobMonitoringInfo> GetTraceInfoNextPage(long traceSessionId)
    {
        try
        {
            var info = await ServerAsync.GetJobMonitoringInfoAsync(new MonitoringRequestInfo
            {
                TraceFilter = new TraceItemFilter
                {
                    Orientation = FilterOrientation.End,
                    MaxItems = _PageSize,
                    MaxTraceId = 0,
                    MinTraceId = 0,
                    TraceSessionId = traceSessionId
                }
            });

            if (info.TraceItems.Count > 0)
            {
                if (info.TraceItems[0].Id > _ScrollUpperBoundTraceId)
                {
                    RemoveAlreadyProcessedTraceLines(info.TraceItems);
                    AddtoTraceQueueEnd(info.TraceItems);
                }
                else
                {
                    //Skip the already processed items
                    info.TraceItems.Clear();
                }
            }
            return info;
        }
        catch (Exception)
        {
            CurrentProcessId = -1;
            return null;
        }

    }

    /// <summary>
    /// The getter takes _Locker, which UpdateTraceItemFilter also holds while writing the stored
    /// filter.
    /// </summary>
    public TraceItemFilter CurrentTraceItemFilter
    {
        get
        {
            lock (_Locker)
            {
                return _TraceItemFilter;
            }
        }
    }

    public bool ProcessingScroll { get; set; }

    /// <summary>
    /// Besides clearing the grid, this turns on the running-job filter used by
    /// ApplyRunningJobFilter.
    /// </summary>
    public void ClearTrace()
    {
        RaiseClearTraceGrid();
        _isRunningJobFilterApplied = true;
    }

    private volatile bool _isRunningJobFilterApplied;

    /// <summary>
    /// Keeps items at or above the stored filter's MinTraceId, sorted ascending with duplicate ids
    /// removed. For example, MinTraceId 100 and ids 105, 98, 105, 101 give 101, 105.
    /// </summary>
    private IJobMonitoringInfo ApplyRunningJobFilter(IJobMonitoringInfo info)
    {
        if (!_isRunningJobFilterApplied)
        {
            return info;
        }

        var traceItems = info.TraceItems
            .Where(x => x.Id >= _TraceItemFilter.MinTraceId)
            .OrderBy(x => x.Id).DistinctBy(x => x.Id)
            .ToList();

        info.TraceItems.Clear();
        info.TraceItems.AddRange(traceItems);

        return info;
    }

    /// <summary>
    /// Starts from the stored filter, then clears the search text, resets severity to Ignore and
    /// sets Begin orientation. In job mode the id bounds are cleared; in trace-session mode the
    /// current session id is set.
    /// </summary>
    private TraceItemFilter GetTraceFilter()
    {
        var traceItemFilter = CurrentTraceItemFilter;
        traceItemFilter.SearchText = string.Empty;
        if (!this.MonitoringTraceSession)
        {
            traceItemFilter.MinTraceId = 0;
            traceItemFilter.MaxTraceId = 0;
        }
        else
        {
            traceItemFilter.TraceSessionId = CurrentTraceSessionId;
        }

        traceItemFilter.Severity = TraceSeverity.Ignore;
        traceItemFilter.Orientation = FilterOrientation.Begin;

        return traceItemFilter;
    }

    /// <summary>
    /// Runs only when a process id was given at construction. A failed fetch is reported, but the
    /// stored filter is still updated, and CommandMonitoringFilterChanged is raised only when a
    /// page came back.
    /// </summary>
    public virtual async Task ClearFilter()
    {
        if (_ProcessId < 0 )
            return;

        var traceItemFilter = GetTraceFilter();
        IJobMonitoringInfo info = null;

        try
        {
            info = await ServerAsync.GetJobMonitoringInfoAsync(new MonitoringRequestInfo
            {
                ProcessId = _ProcessId,
                TraceFilter = traceItemFilter
            });
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        try
        {
            UpdateTraceItemFilter(traceItemFilter.MaxItems, traceItemFilter.Orientation, traceItemFilter.Severity,
                traceItemFilter.SearchText);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        if (info != null)
        {
            RaiseCommandMonitoringFilterChanged(info, traceItemFilter);
        }
    }

    /// <summary>
    /// Same flow as ClearFilter, but the search text, severity and current page size are applied to
    /// the request before it is sent.
    /// </summary>
    public virtual async Task ApplyFilter(string searchText, TraceSeverity severity = TraceSeverity.Ignore)
    {
        if (_ProcessId < 0)
            return;

        var traceItemFilter = GetTraceFilter();

        traceItemFilter.SearchText = searchText;
        traceItemFilter.MaxItems = _PageSize;
        traceItemFilter.Severity = severity;

        IJobMonitoringInfo info = null;

        try
        {
            info = await ServerAsync.GetJobMonitoringInfoAsync(new MonitoringRequestInfo
            {
                ProcessId = _ProcessId,
                TraceFilter = traceItemFilter
            });
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        try
        {
            UpdateTraceItemFilter(traceItemFilter.MaxItems, traceItemFilter.Orientation, traceItemFilter.Severity, traceItemFilter.SearchText);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        if (info != null)
        {
            RaiseCommandMonitoringFilterChanged(info, traceItemFilter);
        }

    }

    /// <summary>
    /// Only these four fields are written; the stored id bounds and session id keep whatever values
    /// they held.
    /// </summary>
    private void UpdateTraceItemFilter(int maxItems, FilterOrientation filterOrientation, TraceSeverity traceSeverity,
        string searchText)
    {
        lock (_Locker)
        {
            _TraceItemFilter.MaxItems = maxItems;
            _TraceItemFilter.Orientation = filterOrientation;
            _TraceItemFilter.Severity = traceSeverity;
            _TraceItemFilter.SearchText = searchText;
        }
    }

    #region field declarations

    /// <summary>
    /// Server-issued session id; it starts at 0 and is replaced by each GetMonitoringInfoNextPage
    /// response.
    /// </summary>
    protected long SessionId;
    /// <summary>
    /// Guards the current command, the query flag and the stored filter; the trace queue has its
    /// own lock.
    /// </summary>
    private readonly object _Locker = new();
    public EventHandler<CommandMonitoringEventArgs> CommandMonitoringUpdate;

    private IDbCommand _CurrentCommand;
    private bool _IsQueryRunning;
    private int _isMonitorRunning;
    private readonly TraceItemFilter _TraceItemFilter = new TraceItemFilter { Orientation = FilterOrientation.Begin };
    /// <summary>
    /// Cap on queued trace items; both append methods trim the queue back to this size.
    /// </summary>
    private readonly int _MaxSize = 50;

    private readonly int _InitialPageSize = 50;
    private readonly object _traceQueueLock = new();
    /// <summary>
    /// Window of trace items ordered oldest at the head to newest at the tail; its two ends give
    /// the scroll bounds.
    /// </summary>
    private readonly LinkedList<TraceItem> TraceItemsQueue = new();

    /// <summary>
    /// Selects trace-session requests in Scroll and GetTraceFilter, and disables the
    /// not-running-process rule in LastJobTraceFetched.
    /// </summary>
    public bool MonitoringTraceSession;
    public bool MonitoringRegressionSession;
    /// <summary>
    /// Sent as ReturnActionLevelInfo with each job page request.
    /// </summary>
    private readonly bool FetchActionLevelInfo;

    /// <summary>
    /// Result of LastJobTraceFetched for the last polled page; PerformMonitorTransfer reads it to
    /// end polling.
    /// </summary>
    private bool LastTraceFetched;
    public bool IsFilterApplied;
    /// <summary>
    /// MinValue until the first monitoring pass finishes, which keeps _PageSize at the initial
    /// size.
    /// </summary>
    public DateTime LastMonitored { get; private set; } = DateTime.MinValue;

    #endregion
}
