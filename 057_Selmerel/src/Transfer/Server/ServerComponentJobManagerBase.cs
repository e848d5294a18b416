/*
 * Provides the default job manager behaviour used before a real manager starts, and the shared
 * process lifecycle that derived managers build on. Most public operations answer with a
 * not-started error or an empty value, and subclasses must supply JobPulse and
 * ShortJobInfoCachePulse. CreateProcess builds a process. StartProcess then raises a start event,
 * attaches handlers, arms an optional time limit, initializes the process and starts it. Status
 * changes and completion flow back into RemoveAndDispose, which saves the job info, detaches
 * handlers and disposes the process. Errors are recorded on both the process and its monitoring
 * info before termination is requested.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.Server;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Workflow;
using Selmerel.Events;

namespace Selmerel.Transfer.Server;

internal abstract class ServerComponentJobManagerBase : NullServerComponent, IJobManager, IPublishingLogManager
{
    /// <summary>
    /// ErrorInfo is assigned here as well as passed to the base, and the status begins as
    /// NotStarted.
    /// </summary>
    protected ServerComponentJobManagerBase(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo)
    {
        ErrorInfo = errorInfo;
        Status    = ServerComponentStatus.NotStarted;
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.JobManager;

    /// <summary>
    /// These counts are zero here, so a manager that does not override them reports no queued or
    /// running work.
    /// </summary>
    public virtual int QueuedCount => 0;

    public virtual int RunningCount => 0;

    public virtual int NonAiRunningCount => 0;

    /// <summary>
    /// Shutdown is allowed only when the base component agrees and RunningCount is 0; with the
    /// default count, only the base check decides.
    /// </summary>
    public override bool OkToShutdown
    {
        get
        {

            return base.OkToShutdown &&
                   RunningCount == 0;
        }
    }

    public virtual Response<long> StartJob(Job job, UserInfo userInfo)
    {
        return CreateServerCommandresponse();
    }

    public virtual Task<Response<long>> StartJobAsync(Job job, UserInfo userInfo)
    {
        return Task.FromResult(CreateServerCommandresponse());
    }

    public virtual Response<long> StartJobImmediately(Job job, UserInfo userInfo)
    {
        return CreateServerCommandresponse();
    }

    public virtual Response<long> TerminateProcess(long processId, UserInfo userInfo)
    {
        return CreateServerCommandresponse();
    }

    public virtual Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
    {
        return new Response<JobMonitoringInfoBase>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    public virtual Response<VisualMonitorDocumentInfo> GetJobVisualMonitoringInfo(long processId)
    {
        return new Response<VisualMonitorDocumentInfo>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    /// <summary>
    /// Lookups here answer as if no process existed: NotStarted status, an empty array, a null
    /// error, id 0 or false.
    /// </summary>
    public virtual JobStatus GetJobStatus(long processId)
    {
        return JobStatus.NotStarted;
    }

    public virtual JobInfoShort[] GetJobInfosShort(long[] processIds)
    {
        return Array.Empty<JobInfoShort>();
    }

    public virtual ErrorInfo GetJobErrorInfo(long processId)
    {
        return null;
    }

    public virtual Response<long> StopProcess(long processId, UserInfo userInfo)
    {
        return CreateServerCommandresponse();
    }

    public virtual Response<long> ProcessObject(long processId, params object[] objectData)
    {
        return new Response<long>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    public virtual long FindRunningProcess(string name)
    {
        return 0;
    }

    public virtual bool IsQueuedOrRunning(IScheduledJob scheduledJob)
    {
        return false;
    }

    public virtual long FindRunningOrQueueProcess(IScheduledJob job)
    {
        return 0;
    }

    public virtual Response<JobInfo[]> DeleteJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        return new Response<JobInfo[]>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    public virtual Response<JobInfo[]> GetJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        return new Response<JobInfo[]>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    public virtual Response<long> ResumeJob(long jobId, long parentId, UserInfo userInfo)
    {
        return GetErrorResponse();
    }

    public virtual Response<long> RerunJob(long jobId, long parentId, UserInfo userInfo)
    {
        return GetErrorResponse();
    }

    /// <summary>
    /// Only ErrorInfo is set, so ResponseType keeps its default value.
    /// </summary>
    public virtual Response<int> ChangeJobPriority(long jobId, JobPriority newPriority)
    {
        return new Response<int> { ErrorInfo = GetNotStartedErrorInfo() };
    }

    /// <summary>
    /// Raised from Process_StatusChanged for every status change of a process whose handlers were
    /// attached by AttachEventHandlers.
    /// </summary>
    public event EventHandler<JobStatusEventArgs> JobStatusChanged;

    public virtual void PurgeLog()
    {
    }

    /// <summary>
    /// Wraps PurgeLog so a thrown exception becomes an error response instead of escaping; success
    /// returns a default response.
    /// </summary>
    public Response<long> PurgeStaleJobs()
    {
        try
        {
            PurgeLog();
            return new Response<long>();
        }
        catch (Exception e)
        {
            return new Response<long>
            {
                ErrorInfo    = new ErrorInfo(e),
                ResponseType = CommandResponseType.Error
            };
        }
    }

    public virtual Response<AsyncEndpointResult> GetAsyncJobOutput(long id)
    {
        return new Response<AsyncEndpointResult>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    public virtual void SavePublishingLogs()
    {
    }

    public virtual void ManageJob(JobManagementEventArgs args)
    {
    }

    /// <summary>
    /// Runs the synchronous ManageJob on the calling thread and returns an already completed task,
    /// so overriding ManageJob covers both forms.
    /// </summary>
    public virtual Task ManageJobAsync(JobManagementEventArgs args)
    {
        ManageJob(args);
        return Task.CompletedTask;
    }

    public virtual bool IsQueuedOrRunning(long scheduledId)
    {
        return false;
    }

    public abstract void JobPulse();

    public abstract void ShortJobInfoCachePulse();

    private Response<long> GetErrorResponse()
    {
        return new Response<long>
        {
            ResponseType = CommandResponseType.Error,
            ErrorInfo    = GetNotStartedErrorInfo()
        };
    }

    /// <summary>
    /// Unlike GetErrorResponse, this leaves ResponseType at its default, so callers see the failure
    /// only through ErrorInfo.
    /// </summary>
    private Response<long> CreateServerCommandresponse()
    {
        return new Response<long>
        {
            ErrorInfo = GetNotStartedErrorInfo()
        };
    }

    /// <summary>
    /// CreateMonitoringInfo must run before the lines that follow, because they write into
    /// MonitoringInfo. The process and its monitoring info both begin as Queued.
    /// </summary>
    internal IProcess CreateProcess(IServerComponentHost host, Job job)
    {
        var process = CreateProcessInstance(host, job);
        process.CreateMonitoringInfo();
        process.ParentId                       = job.ParentId;
        process.SessionId                      = job.SessionId;
        process.ServerName                     = job.ServerName;
        process.MonitoringInfo.ParentId        = job.ParentId;
        process.MonitoringInfo.Priority        = job.JobPriority;
        process.Id                             = job.Id;
        process.Status                         = process.MonitoringInfo.Status = JobStatus.Queued;
        // The monitoring info receives a new UserInfo built from the job's user info.
        process.MonitoringInfo.UserInfo        = new UserInfo(job.UserInfo);
        process.MonitoringInfo.QueuedTime      = job.QueuedTime;
        // This is the manager's own Host, not the host argument.
        process.MonitoringInfo.Host            = Host;
        process.MonitoringInfo.ScheduledJobId  = job.ScheduledJobId;

        return process;
    }

    /// <summary>
    /// Gives the job a fresh cancellation token source, then picks the process class from the job
    /// type. Workflow types and the three layout-based dataflow types switch to a regression
    /// variant when RegressionType is not None. For example, a SpreadsheetDataflow job with
    /// RegressionType None gets a DataflowServerProcess. Any other type, including Unknown, throws
    /// a TransferException with a localized message.
    /// </summary>
    protected virtual IProcess CreateProcessInstance(IServerComponentHost host, Job job)
    {
        job.CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource();
        return job.TransferJobType switch
        {
            ServerJobType.Workflow or ServerJobType.WorkflowCollector => job.RegressionType != RegressionType.None
                ? new WorkflowRegressionProcess(host, job)
                : new WorkflowServerProcess(host, job),
            ServerJobType.Dataflow or ServerJobType.DataPrep => new DataflowServerProcess(host, job),
            ServerJobType.AiToolFlow or ServerJobType.AiToolBatch => new AiToolFlowServerProcess(host, job),
            ServerJobType.AiFlow or ServerJobType.BatchedAiFlow or ServerJobType.DeployedAiFlow =>
                new AiFlowServerProcess(host, job),
            ServerJobType.FixedLayoutDataflow or ServerJobType.SpreadsheetDataflow
                or ServerJobType.UnstructuredDataflow => job.RegressionType != RegressionType.None
                ? new DataflowServerProcessRegression(host, job)
                : new DataflowServerProcess(host, job),
            _ => throw new TransferException(
                string.Format(Localizable.Messages.UnsupportedServerJobTypeP0.Text, job.TransferJobType))
        };
    }

    /// <summary>
    /// The job info is saved before the completion and error handlers are removed, so those two
    /// events no longer reach this manager. The StatusChanged handler is not removed here.
    /// </summary>
    protected virtual void RemoveAndDispose(IProcess process)
    {
        SaveJobInfo(process);
        process.Completed           -= HandleProcessCompletedEvent;
        process.UnhandledException  -= HandleProcessError;
        process.Dispose();
    }

    /// <summary>
    /// Without a job info writer, nothing is saved or reported. After saving with monitoring info,
    /// a process whose status is still running at removal is reported as an error server event and
    /// a JobTerminated trace entry.
    /// </summary>
    private void SaveJobInfo(IProcess process)
    {
        if (process.JobInfoWriter == null)
        {
            return;
        }

        process.JobInfoWriter.SaveJobInfo(saveMonitoringInfo: true);
        if (!process.Status.IsRunning())
        {
            return;
        }

        var msg = string.Format(Localizable.Messages.ProcessP0IsBeingRemovedFromRunningListHoweverItsStatusIsP1.Text, process.Id, process.Status);
        var errorInfo = new ErrorInfo(msg);
        var limitExecutionEvent = new ServerEvent
                                  {
                                      Message = msg,
                                      Severity = ServerEventSeverity.Error,
                                      ErrorInfo = errorInfo,
                                      Verbosity = errorInfo == null ? EventVerbosity.Information : EventVerbosity.Error
                                  };

        RaiseEvent(limitExecutionEvent);
        process.TraceWriter.WriteJobTrace(msg, TraceSeverity.Error, TraceEvent.JobTerminated);
    }

    /// <summary>
    /// Fills one page of trace items into the monitoring info. A null filter, a negative StartAt or
    /// a MaxItems of 0 leaves the info untouched.
    /// </summary>
    protected void LoadTraceItems(JobMonitoringInfoBase info, TraceItemFilter filter)
    {
        if (filter == null || filter.StartAt < 0 || filter.MaxItems == 0)
        {
            return;
        }

        info.MoreTraceItems = false;
        var traceReader = TraceReaderDb.Create(Host.DbInfo);
        // A positive info id reads the items under that parent; otherwise the trace session items
        // selected by the filter are read.
        var items = info.Id > 0
            ? traceReader.GetItemsForParent(info.Id, filter)
            : traceReader.GetItemsForTraceSession(filter);

        foreach (var item in items)
        {
            // Stops once the list holds MaxItems and another item remains, and marks that more
            // exist. For example, MaxItems 2 with three items read adds two items and sets
            // MoreTraceItems to true. The count includes items already in the list.
            if (info.TraceItems.Count == filter.MaxItems)
            {
                info.MoreTraceItems = true;
                break;
            }

            info.TraceItems.Add(item);
        }

        // The early return guarantees StartAt is non-negative here, so StartAt itself is stored.
        info.StartTraceItemIndex = filter.StartAt < 0 ? 0 : filter.StartAt;
    }

    /// <summary>
    /// Raises a Start job event with status Queued, sets the tenant context, then initializes and
    /// starts the process. Any exception records the error on the process and terminates it.
    /// </summary>
    protected virtual void StartProcess(IProcess process)
    {
        try
        {
            var job = process.Job;
            RaiseJobEvent(new JobManagementEvent(Host.Name, this, process, JobManagementAction.Start)
            {
                UserInfo = job.UserInfo,
                Path = job.Name,
                Started = job.QueuedTime,
                Priority = job.JobPriority,
                Status = JobStatus.Queued
            });

            TenantContext.TenantName = Host.Name;
            // A null at any step of the user lookup leaves User null. The cast throws if Host is
            // not a TransferServer, and the catch below then handles it.
            TenantContext.User = ((TransferServer)Host)?.Auth?.LoadUsers(new() { UserName = job?.UserInfo?.UserName })?.FirstOrDefault();

            InitializeAndStartProcess(process);
        }
        catch (Exception ex)
        {
            TerminatedDueToError(process, ex);
            process.Terminate();
        }
    }

    /// <summary>
    /// Start is skipped when initialization left an ErrorInfo on the process.
    /// </summary>
    protected void InitializeAndStartProcess(IProcess process)
    {
        InitializeProcess(process);

        if (process.ErrorInfo == null)
        {
            process.Start();
        }
    }

    /// <summary>
    /// Handlers are attached and the time-limit timer is armed before Initialize, so events raised
    /// during initialization already reach this manager.
    /// </summary>
    protected void InitializeProcess(IProcess process)
    {
        AttachEventHandlers(process);
        InitializeProcessTerminationTimer(process as ProcessBase);
        process.Initialize();
    }

    protected void AttachEventHandlers(IProcess process)
    {
        process.Completed += HandleProcessCompletedEvent;
        process.UnhandledException += HandleProcessError;
        process.StatusChanged += Process_StatusChanged;
    }

    /// <summary>
    /// Forwards every status change to JobStatusChanged subscribers, then cleans up once the status
    /// is AbortedByUser, Crashed or Completed.
    /// </summary>
    private void Process_StatusChanged(object sender, EventArgs e)
    {
        var process = (IProcess)sender;
        JobStatusChanged?.Invoke(this, new JobStatusEventArgs { Process = process });

        if (IsProcessStatusTerminate(process))
        {
            OnProcessTerminated(process);
        }
    }

    /// <summary>
    /// A limit of 0 or an inactive flag creates no timer, so the job runs with no time cap.
    /// </summary>
    private static void InitializeProcessTerminationTimer(ProcessBase processBase)
    {
        var jobMaximumExecutionLimit = processBase!.Job.JobOptions.MaxJobExecutionLimit;
        var isJobTimeLimitActive     = processBase.Job.JobOptions.MaxJobExecutionLimitActive;
        if (jobMaximumExecutionLimit == 0 || !isJobTimeLimitActive)
        {
            return;
        }

        processBase.TerminationTimer = new ProcessTerminationTimer(processBase, jobMaximumExecutionLimit);
        processBase.TerminationTimer.InitializeTimerElapsed();
    }

    private static bool IsProcessStatusTerminate(IProcess process)
    {
        return process.Status is JobStatus.AbortedByUser or JobStatus.Crashed or JobStatus.Completed;
    }

    private void HandleProcessCompletedEvent(object sender, EventArgs args)
    {
        var process = (IProcess)sender;
        RemoveAndDispose(process);
        process.Dispose();
    }

    /// <summary>
    /// Throws unless a derived manager overrides it, so terminating by id also throws in this base
    /// class.
    /// </summary>
    protected virtual IProcess GetRunningProcess(long processId)
    {
        throw new NotSupportedException();
    }

    protected virtual void TerminateProcessAsync(long processId)
    {
        var process = GetRunningProcess(processId);
        TerminateProcessAsync(process);
    }

    /// <summary>
    /// A null process is ignored. Termination runs on a new named thread, so the caller does not
    /// wait for it.
    /// </summary>
    private void TerminateProcessAsync(IProcess process)
    {
        if (process == null)
        {
            return;
        }

        var thread = new Thread(TerminateProcess)
        {
            Name     = string.Format(Localizable.Strings.TerminateProcessWithIdP0, process.Id),
        };

        thread.Start(process);
    }

    /// <summary>
    /// Endpoint processes are not terminated for unhandled errors here. For other processes, the
    /// error is recorded and termination is requested, and any exception during this is swallowed.
    /// </summary>
    private void HandleProcessError(object sender, UnhandledErrorEventArgs args)
    {
        var process = (IProcess)sender;
        try
        {
            if (process is EndpointServerProcess)
            {
                return;
            }

            TerminatedDueToError(process, args.ErrorInfo);
            TerminateProcess(process);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Any exception other than a TransferException is flagged as unhandled before a
    /// HandledExceptionEvent is raised and the error is stored on the process.
    /// </summary>
    protected void TerminatedDueToError(IProcess process, Exception ex)
    {
        var errorInfo = new ErrorInfo(ex)
        {
            IsUnhandledException = !(ex is TransferException)
        };

        JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(errorInfo));

        TerminatedDueToError(process, errorInfo);
    }

    /// <summary>
    /// StartTime and EndTime are set to the current UTC time only while they are still
    /// DateTime.MinValue. A process that failed before starting therefore gets both times set to
    /// the moment of failure.
    /// </summary>
    private void TerminatedDueToError(IProcess process, ErrorInfo e)
    {
        try
        {
            process.ErrorInfo                          = e;
            var monitoringInfo                         = process.MonitoringInfo;
            monitoringInfo.ErrorInfo                   = e;
            monitoringInfo.StartTime                   = monitoringInfo.StartTime == DateTime.MinValue ? DateTime.UtcNow : monitoringInfo.StartTime;
            monitoringInfo.EndTime                     = monitoringInfo.EndTime == DateTime.MinValue ? DateTime.UtcNow : monitoringInfo.EndTime;
            process.ErrorInfo                          = e;
        }
        catch (Exception)
        {
            // A failure while recording the error terminates the process without recording the
            // error again. Endpoint processes are left running.
            if (process is not EndpointServerProcess)
            {
                TerminateProcess(process);
            }
        }
    }

    /// <summary>
    /// Takes an object so it can serve as a thread start routine. Only a running process is moved
    /// to Terminating and terminated; others are left alone, and exceptions are swallowed.
    /// </summary>
    protected void TerminateProcess(object obj)
    {
        try
        {
            var process = (IProcess)obj;
            if (!process.Status.IsRunning())
            {
                return;
            }

            process.Status = JobStatus.Terminating;
            process.Terminate();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Refreshes the monitoring info, stamps the end time and copies the final status before
    /// RemoveAndDispose saves it, so the saved info shows the terminal state.
    /// </summary>
    private void OnProcessTerminated(IProcess process)
    {
        process.UpdateMonitoringInfo(true);
        process.MonitoringInfo.EndTime = DateTime.UtcNow;
        process.MonitoringInfo.Status  = process.Status;
        RemoveAndDispose(process);
    }

    public virtual Response<long> DisposePreviewJob(long jobId)
        => GetErrorResponse();

    protected virtual void SetJobType(Job job)
    {
        // An already set job type is kept. Without a resolved path, the type stays Unknown.
        if (job.TransferJobType != ServerJobType.Unknown || string.IsNullOrWhiteSpace(job.FilePathResolved.UncPath))
        {
            return;
        }

        job.TransferJobType = ServerJobTypeExtensionMethods.GetServerJobTypeFromFilePath(job.FilePathResolved.UncPath);
    }

    /// <summary>
    /// Ended and MemoryAfter are filled only when the caller left them null. GetTotalMemory(false)
    /// reads the current estimate without forcing a collection.
    /// </summary>
    protected static void RaiseJobEvent<TEvent>(TEvent @event) where TEvent : JobManagementEvent
    {
        @event.Ended ??= DateTime.UtcNow;
        @event.MemoryAfter ??= GC.GetTotalMemory(false);
        JaldaLinContext.EventManager.RaiseEvent(@event);
    }

    /// <summary>
    /// Counts come from the job info store in the host database, not from this manager's
    /// RunningCount or QueuedCount.
    /// </summary>
    public JobCountDTO GetJobCount()
    {
        var persister = new JobInfoPersister(Host.DbInfo);
        return persister.GetJobCount();
    }
}
