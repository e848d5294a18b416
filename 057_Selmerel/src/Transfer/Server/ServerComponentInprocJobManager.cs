/*
 * Runs jobs inside the server process and tracks them in two concurrent dictionaries keyed by the
 * numeric job id, one for running and one for completed processes. StartJob checks licensing and
 * allows a start only when no non-AI process is running. StartJobImp then assigns the id,
 * registers the process, starts it on a background task and raises a job event. Processes move to
 * the completed set when terminated or when RemoveAndDispose is called, and the periodic pulse
 * disposes them five minutes after their end time. Status, monitoring and process lookups search
 * running processes first and completed ones second. The AI process manager interface is served by
 * forwarding to the same members.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server;

internal abstract class ServerComponentInprocJobManager : ServerComponentJobManagerBase, IAiJobManager, IAiProcessManager
{
    public AiServerContext ServerContext { get; init; }
    /// <summary>
    /// Finished processes stay here so their status and monitoring data can still be read until the
    /// pulse disposes them or DisposePreviewJob removes them.
    /// </summary>
    protected readonly ConcurrentDictionary<long, IProcess> completedProcesses = new();
    protected readonly ConcurrentDictionary<long, IProcess> runningProcesses = new();
    /// <summary>
    /// Incremented atomically, so the first job gets id 1 and ids never repeat within one manager
    /// instance.
    /// </summary>
    private long _LastProcessId;

    protected ServerComponentInprocJobManager(IServerComponentHost host) : base(host)
    {
        PulseCount = 20;
        ServerContext = new AiServerContext();
    }

    IProcess IAiProcessManager.GetRunningProcess(long processId)
    {
        // Only running processes are searched; a completed id gives null.
        return runningProcesses.TryGetValue(processId, out var process) ? process : null;
    }

    /// <summary>
    /// Restores a session to the runningProcesses dictionary.
    /// </summary>
    public void RestoreSession(long processId, IProcess process)
    {
        // TryAdd keeps an existing entry when the id is already present.
        runningProcesses.TryAdd(processId, process);
    }

    IProcess IAiProcessManager.CreateProcess(IServerComponentHost host, Job job)
    {
        return CreateProcess(host, job);
    }

    void IAiProcessManager.InitializeProcess(IProcess process)
    {
        this.InitializeProcess(process);
    }

    async Task<Response<JobInfo[]>> IAiProcessManager.GetJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        return base.GetJobInfos(filter, userInfo);
    }

    void IAiProcessManager.RaiseEvent(ServerEvent serverEvent)
    {
        base.RaiseEvent(serverEvent);
    }

    void IAiProcessManager.RaiseErrorEvent(Exception exception)
    {
        base.RaiseErrorEvent(exception);
    }

    public override int RunningCount => runningProcesses.Count;

    public override int NonAiRunningCount => runningProcesses.Values.Count(v => v is not AiFlowServerProcess);

    public override bool NeedsRepository => false;

    /// <summary>
    ///  Only one process is allowed to run in this configuration.
    ///  There can, however, be any number of AI agent processes running along with a non-AI process.
    /// </summary>
    protected virtual bool CanStartJob => runningProcesses.Values.Count(v => v is not AiFlowServerProcess) == 0;

    public override void JobPulse()
    {
        // Each pulse only clears out stale completed processes.
        RemoveStaleProcesses();
    }

    public override void ShortJobInfoCachePulse()
    {
        //removing Job Info due to new changes is not required.
    }

    private void RemoveStaleProcesses()
    {
        // A snapshot keeps the loop stable while other threads add or remove entries.
        var completedProcessesCopy = completedProcesses.Values.ToArray();
        // For example, a process that ended at 10:00 UTC is disposed on the first pulse after
        // 10:05.
        foreach (var processItem in completedProcessesCopy.Where(item => item.MonitoringInfo.EndTime.AddMinutes(5) < DateTime.UtcNow))
        {
            // Only the caller whose TryRemove succeeds disposes the process, so a process that is
            // removed concurrently is never disposed twice.
            if (completedProcesses.TryRemove(processItem.Id, out var process))
                process.Dispose();
        }
    }

    private Response<long> BuildServerCommandResponse() =>
        new Response<long>
        {
            ErrorInfo = new ErrorInfo
            {
                Message = Localizable.Messages.AnotherJobAlreadyRunningOnThisServer_YouCannotRunMoreThanOneJobAtATime.Text
            }
        };

    public override Response<long> StartJob(Job job, UserInfo userInfo)
    {
        job.Host ??= Host;
        Host.CheckLicensing(userInfo);
        // The job type is set before the start check, as it is for every job started through this
        // path.
        SetJobType(job);

        return !CanStartJob ? BuildServerCommandResponse() : StartJobImp(job);
    }

    protected Response<long> StartJobImp(Job job)
    {
        // Atomic increment gives concurrent starts distinct ids; this id is the dictionary key and
        // the Result returned.
        job.Id = Interlocked.Increment(ref _LastProcessId);
        // A JobId supplied by the caller is kept; a new one is generated only when it is empty.
        job.JobId = job.JobId == Guid.Empty ? Guid.NewGuid() : job.JobId;
        IProcess process = null;
        try
        {
            process = CreateProcess(Host, job);
            // Registration must come before the async start, because StartProcess returns without
            // running anything when the id is missing; a process terminated before its task runs
            // is never started.
            runningProcesses.TryAdd(job.Id, process);

            AsyncHelpers.Start(() => StartProcess(process), JaldaLinContext.MasterCancellationToken.Token);

            var jobManagementEvent = new JobManagementEvent(Host.Name, this, process, null)
            {
                Started = DateTime.Now,
            };
            RaiseJobEvent(jobManagementEvent);
        }
        catch (Exception ex)
        {
            if (process != null)
                TerminatedDueToError(process, ex);
        }

        return new Response<long>{ResponseType = CommandResponseType.Success, Result = job.Id};
    }

    protected override void StartProcess(IProcess process)
    {
        // The same per-process lock is taken in TerminateProcess, so starting and terminating one
        // process cannot interleave.
        lock (process) 
        {
            if (!runningProcesses.ContainsKey(process.Id))
                return;
            base.StartProcess(process);
        }
    }

    public override Response<long> TerminateProcess(long processId, UserInfo userInfo)
    {
        var response = new Response<long>();
        // Removing first means only one of several concurrent terminate calls succeeds; the others
        // get the not-running message.
        if (runningProcesses.TryRemove(processId, out var process))
        {
            lock (process)
            {
                TerminateProcess(process);
                // Moved into the completed set so status and monitoring requests still find it.
                completedProcesses.TryAdd(process.Id, process);

                response.ResponseType = CommandResponseType.Success;
                response.Result = processId;
                var jobManagementEvent = new JobManagementEvent(Host.Name, this, process, JobManagementAction.Terminate)
                {
                    UserInfo = userInfo
                };
                RaiseJobEvent(jobManagementEvent);
            }
        }
        else
            response.ErrorInfo = new ErrorInfo
            {
                Message = String.Format(Localizable.Messages.ProcessP0IsNotCurrentlyRunning.Text, processId)
            };


        return response;
    }

    protected override void RemoveAndDispose(IProcess process)
    {
        // The completed entry is added before the running one is removed, so a concurrent lookup
        // always finds the process somewhere; disposal waits for RemoveStaleProcesses.
        completedProcesses.TryAdd(process.Id, process);
        runningProcesses.TryRemove(process.Id, out var _);
    }


    public override Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
    {
        // An id of zero or less means no particular process, and the host's trace items are
        // returned instead.
        if (requestInfo.ProcessId > 0)
        {
            var process = GetProcess(requestInfo.ProcessId);
            return GetMonitoringInfo(requestInfo, process);
        }

        return GetNonRunningProcess(requestInfo.TraceFilter);
    }

    protected IProcess GetProcess(long id)
    {
        // Completed processes are checked only when the id is not running.
        if (!runningProcesses.TryGetValue(id, out var process))
            process = GetCompletedProcess(id);
        return process;
    }

    protected static Response<JobMonitoringInfoBase> GetMonitoringInfo(MonitoringRequestInfo requestInfo, IProcess process)
    {
        var response = new Response<JobMonitoringInfoBase>();
        if (process != null)
        {
            // Monitoring data is refreshed before the copy is taken.
            process.UpdateMonitoringInfo();
            response.Result = ApplyFilter((JobMonitoringInfoBase)process.GetMonitoringInfoCopy(requestInfo), requestInfo.TraceFilter);
            response.Result.ServerWithoutClusterRepository = true;
            response.ResponseType = CommandResponseType.Success;
        }
        else
        {
            response.ResponseType = CommandResponseType.ProcessNotFound;
            response.ErrorInfo = new ErrorInfo
            {
                Message = String.Format(Localizable.Messages.ProcessP0NotFound.Text, requestInfo.ProcessId)
            };
        }
        return response;
    }

    private static JobMonitoringInfoBase ApplyFilter(JobMonitoringInfoBase jobMonitoringInfo,TraceItemFilter filter)
    {
        if (filter == null)
            return jobMonitoringInfo;

        // With both bounds negative, the uncloned original is returned.
        if(filter.MinTraceId < 0 && filter.MaxTraceId < 0)
            return jobMonitoringInfo; //no need of filter being applied

        // The clone is filled so the process's own trace list is never changed.
        var clone = (JobMonitoringInfoBase)jobMonitoringInfo.Clone();
        clone.TraceItems.Clear();
        if (filter.Orientation == FilterOrientation.Begin)
        {
            // Ascending from MinTraceId: with MinTraceId 10 and MaxItems 3, ids 11, 12 and 13 are
            // kept if includable.
            foreach (var item in jobMonitoringInfo.TraceItems.Where(item => item.Id > filter.MinTraceId))
            {
                if (IsTraceItemIncludable(item))
                    clone.TraceItems.Add(item);

                // A MaxItems of zero or less means no limit.
                if (filter.MaxItems > 0 && clone.TraceItems.Count >= filter.MaxItems)
                    break;
            }
        }
        else //Result must be descending
        {
            //clone the complete monitoring info
            var ordered = XmlConverter.CloneObject(jobMonitoringInfo);
            ordered.TraceItems.Reverse();
            // Newest first below MaxTraceId: with MaxTraceId 15 and MaxItems 2, ids 14 and 13 are
            // kept; a MaxTraceId of zero or less sets no upper bound.
            foreach (var item in ordered.TraceItems.Where(item => filter.MaxTraceId > 0
                         ? item.Id < filter.MaxTraceId
                         : true))
            {
                if (IsTraceItemIncludable(item))
                    clone.TraceItems.Add(item);

                if (filter.MaxItems > 0 && clone.TraceItems.Count >= filter.MaxItems)
                    break;
            }
        }

        return clone;

        // Info items are dropped only when the filter asks for Error severity; every other
        // combination keeps the item.
        bool IsTraceItemIncludable(TraceItem traceItem) =>
            traceItem.Severity != TraceSeverity.Info || filter.Severity != TraceSeverity.Error;
    }

    private IProcess GetCompletedProcess(long processId)
    {
        return completedProcesses.Values.FirstOrDefault(process => process.Id == processId);
    }

    public override JobStatus GetJobStatus(long processId)
    {
        if (runningProcesses.TryGetValue(processId, out var process))
            return process.Status;
        
        process = GetCompletedProcess(processId);

        // An unknown or already disposed process reports Unknown rather than an error.
        return process == null ? JobStatus.Unknown : process.Status;
    }

    public override Response<long> DisposePreviewJob(long jobId)
    {
        // Only a finished process can be released here. The removed process is not disposed, and a
        // running one gives ProcessNotFound.
        if (!completedProcesses.TryRemove(jobId, out _))
        {
            return new()
            {
                ResponseType = CommandResponseType.ProcessNotFound,
                ErrorInfo = new()
                {
                    Message = string.Format(Localizable.Messages.PreviewProcessP0NotFound.Text, jobId)
                }
            };
        }

        return new()
        {
            ResponseType = CommandResponseType.Success
        };
    }

    private Response<JobMonitoringInfoBase> GetNonRunningProcess(TraceItemFilter filter)
    {
        var response = new Response<JobMonitoringInfoBase>();

        try
        {
            // The result starts with just the host, and LoadTraceItems fills in the trace items.
            response.Result = new JobMonitoringInfo{Host = Host};
            LoadTraceItems(response.Result, filter);
            response.ResponseType = CommandResponseType.Success;
            return response;
        }
        catch (TransferException ex)
        {
            response.ResponseType = CommandResponseType.Error;
            response.ErrorInfo = new ErrorInfo(ex);
            return response;
        }
    }
}

/// <summary>
/// Adds an AI communication service to the in-process manager, created when the manager is built
/// and shut down when it is disposed.
/// </summary>
internal class ServerComponentInProcJobManagerWithAiCommunication : ServerComponentInprocJobManager
{
    private readonly AiCommunicationService _aiCommunicationService;
    
    public ServerComponentInProcJobManagerWithAiCommunication(IServerComponentHost host) : base(host)
    {
        // Runs after the base constructor, so the dictionaries and ServerContext already exist
        // when the service receives this manager.
        _aiCommunicationService = new(Host, this);
        this._aiCommunicationService.InitializeAiCommunicationManager();
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The AI communication manager is shut down only on explicit disposal, before the base
            // cleanup runs.
            _aiCommunicationService?.DisposeAiCommunicationManager();
        }
        
        base.Dispose(disposing);
    }
}
