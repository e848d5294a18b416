/*
 * Runs server jobs for one component host: it queues, starts, stops, terminates, reruns and
 * resumes jobs, and answers status and monitoring queries. Periodic pulses drive the work.
 * JobPulse moves items from JobQueue into running processes until the process limit is reached,
 * and Pulse flushes publishing and API logs; both return at once unless the product type is
 * MonolithServer. RunningProcesses, PendingCount and JobQueue come from the base class and are
 * shared across calls, while JobInfoPersister and JobInfoShortCache serve stored and cached job
 * history. Client-facing methods return Response objects carrying the error instead of throwing,
 * and GetInstance chooses the concrete manager type from the product type.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.Server;

internal class ServerComponentJobManager : ServerComponentQueuedJobManager
{
    /// <summary>
    /// Loads job payloads into queue items that are read back without them, so rerun can reach the
    /// Job and its archive bytes.
    /// </summary>
    private readonly JobQueuePersister _JobQueuePersister;

    #region Construction & Destruction

    /// <summary>
    /// Only subclasses and GetInstance create managers, because the constructor is protected.
    /// </summary>
    protected ServerComponentJobManager(IServerComponentHost host) : base(host)
    {
        _JobQueuePersister = new JobQueuePersister(Host);

        //this is very important.Without pulseCount 1 the pulse method will be called only once
        PulseCount = 1;

        JobInfoShortCache = new JobInfoShortCache(Host, 30000);
    }

    #endregion

    #region ServerComponent Methods

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.JobManager;

    public override int QueuedCount => JobQueue.GetCount();

    /// <summary>
    /// Counts pending starts as running, so OkToShutdown stays false between the moment PollJobs
    /// claims a job and the moment its process is registered.
    /// </summary>
    public override int RunningCount => RunningProcesses.Count + PendingCount;

    public override int NonAiRunningCount =>
        RunningProcesses.Values.Count(p => p is not AiFlowServerProcess);

    public override bool OkToShutdown => RunningCount == 0;

    /// <summary>
    /// Returns the later of the two table update dates, so a change to either the queue or the job
    /// history counts as a change.
    /// </summary>
    protected override DateTime TableLastModified =>
        (Host.LastUpdateDates.JobQueue > Host.LastUpdateDates.JobInfo)
            ? Host.LastUpdateDates.JobQueue
            : Host.LastUpdateDates.JobInfo;

    /// <summary>
    /// Subscribes first, then marks every job still recorded as running as terminated, since no
    /// process of this instance can own those jobs at start.
    /// </summary>
    protected override void OnStart()
    {
        SubscribeJobManagement();
        ChangeRunningToTerminated();
    }

    /// <summary>
    /// Skips log flushing while a safe-shutdown warning is active.
    /// </summary>
    protected override void Pulse()
    {
        if (JaldaLinContext.ProductType != ProductType.MonolithServer)
            return;

        if (SafeShutdownWarning) return;

        SavePublishingLogs();
        SaveApiLogs();
    }


    /// <summary>
    /// Tags the current tenant with the host's name, or null when the host is not INamed, before
    /// any job starts, so processes started from this pulse run under that tenant.
    /// </summary>
    public override void JobPulse()
    {
        if (JaldaLinContext.ProductType != ProductType.MonolithServer)
            return;

        TenantContext.TenantName = (Host as INamed)?.Name;

        PollJobs();
        // When no new job can start, the remaining capacity check is left to children of processes
        // that are already running.
        if (IsMaxProcessCountReached)
            StartChildrenOfRunningProcesses();
    }

    public override void ShortJobInfoCachePulse()
    {
        JobInfoShortCache.Pulse();
    }

    /// <summary>
    /// Takes jobs one at a time until the process limit is reached or the queue returns null. With
    /// a limit of 4 and 2 running processes, at most 2 items are taken in one call.
    /// </summary>
    protected virtual void PollJobs()
    {
        while (true)
        {
            if (IsMaxProcessCountReached)
                break;

            var item = GetNextJob();
            if (item == null) break;

            // Increments the pending count before the asynchronous start, so
            // IsMaxProcessCountReached and RunningCount already include this job on the next loop
            // pass.
            IncrementPendingCount();
            StartProcessAsync(item);
        }
    }

    protected virtual JobQueueItem GetNextJob()
        => JobQueue.GetNextJob();

    public override ServerComponentStatusInfo GetStatusInfo()
    {
        var info = base.GetStatusInfo();

        return info;
    }

    /// <summary>
    /// Blocks on the asynchronous version; GetAwaiter().GetResult() rethrows the original exception
    /// instead of an AggregateException.
    /// </summary>
    public override Response<long> StartJob(Job job, UserInfo userInfo)
    {
        return this.StartJobAsync(job, userInfo).GetAwaiter().GetResult();
    }

    public override async Task<Response<long>> StartJobAsync(
        Job job,
        UserInfo userInfo)
    {
        // Jobs that are not GenericJob go through the base queued-manager logic; only generic jobs
        // take the direct path below.
        if (job.TransferJobType != ServerJobType.GenericJob)
            // delegate ratiionale to ServerComponentQueueManager's version of the method
            // whenever possible
            return await base.StartJobAsync(job, userInfo);

        SetJobType(job);

        var response = new Response<long>();

        try
        {
            var permission = Host.ClusterSettings.GetPermission(userInfo);
            ThrowSecurityExceptionIf(!permission.CanSubmitJobs, permission);

            // The item is written to the queue through InsertTaken and started at once, without
            // waiting for a JobPulse, and PendingCount is not incremented for it.
            var item = JobQueue.InsertTaken(job, userInfo);

            // StartProcessAsync is not awaited, so the response returns the queue id while the
            // process may still be starting.
            StartProcessAsync(item);

            response.Result = item.Id;
            return response;
        }
        catch (Exception ex)
        {
            // Permission failures and queue errors both become an error response built by
            // ProcessException.
            return ProcessException(ex, job, response);
        }
    }

    protected void IncrementPendingCount()
    {
        // Interlocked keeps the increment correct when pulses and API calls start jobs
        // concurrently.
        Interlocked.Increment(ref PendingCount);
        JaldaLinContext.EventManager.RaiseEvent(
            new PendingCountUpdatedEvent(PendingCount, Host.Name));
    }

    #endregion

    #region Item Operations

    /// <summary>
    /// Deletes job history that matches the filter. Non-admin users whose view right is SelfOnly
    /// have the filter narrowed to their own jobs, so they cannot purge other users' history.
    /// </summary>
    public override Response<JobInfo[]> DeleteJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        var response = new Response<JobInfo[]>();
        try
        {
            var permission = Host.ClusterSettings.GetPermission(userInfo);
            ThrowSecurityExceptionIf(!permission.CanDeleteServerLog, permission);
            if (permission.ViewJobAuthorization == AuthorizationType.SelfOnly && !permission.IsServerAdmin)
                filter.FilterUser = userInfo;
            PurgeJobInfo(filter);
            // An event is raised on success and on failure; the failure event carries the error
            // info.
            RaiseEventWithMessage($"Job history deleted by user {userInfo?.UserName}", null);
        }
        catch (Exception e)
        {
            response.ErrorInfo = new ErrorInfo(e);
            RaiseEventWithMessage($"Job history deleted by user {userInfo?.UserName}", new ErrorInfo(e));
        }
        return response;
    }

    /// <summary>
    /// Deletes in chunks of the configured size with the configured command timeout, and reports
    /// progress or problems as server events through the callback.
    /// </summary>
    private void PurgeJobInfo(JobListFilter filter)
    {
        var purge = new JobInfoPurge(
            Host.DbInfo,
            Host.ConnectProperties.ConfigParameters.PurgeChunkSize,
            Host.ConnectProperties.ConfigParameters.PurgeCommandTimeoutSeconds,
            (severity, message) => { RaiseEvent(new ServerEvent{Severity = severity, Message = message}); });
        purge.DeleteJobInfos(filter);
    }

    #endregion

    #region Job Operations

    /// <summary>
    /// Callers need any view right other than None, unless they are server admins. Failures are
    /// returned as an Error response rather than thrown.
    /// </summary>
    public override Response<JobInfo[]> GetJobInfos(JobListFilter filter, UserInfo userInfo)
    {
        try
        {
            var permission = Host.ClusterSettings.GetPermission(userInfo);
            ThrowSecurityExceptionIf(permission.ViewJobAuthorization == AuthorizationType.None, permission);

            var result = JobInfoPersister.GetJobInfoList(filter);
            return new Response<JobInfo[]>
            {
                ResponseType = CommandResponseType.Success,
                Result = result.ToArray()
            };
        }
        catch (Exception ex)
        {
            return new Response<JobInfo[]>
            {
                ResponseType = CommandResponseType.Error,
                ErrorInfo = new ErrorInfo(ex)
            };
        }
    }

    /// <summary>
    /// Reports the count as a warning only when at least one job was changed. Errors are raised as
    /// events, not thrown, so OnStart continues.
    /// </summary>
    protected void ChangeRunningToTerminated()
    {
        try
        {
            var count = JobInfoPersister.ChangeRunningToTerminated();
            var message = $"{count} jobs terminated due to server shutdown.";
            if (count > 0)
                RaiseEvent(new ServerEvent {Message = message, Severity = ServerEventSeverity.Warning});
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    /// <summary>
    /// Terminates the process and then its parent, if it has one. A null user falls back to the
    /// current user before the permission check.
    /// </summary>
    public override Response<long> TerminateProcess(long processId, UserInfo userInfo)
    {
        var response = new Response<long> {Result = processId};

        try
        {
            userInfo ??= UserInfo.CurrentUser;
            VerifyTerminationPermission(processId, userInfo);
            // The parent id is read from RunningProcesses before termination starts, while the
            // process is still registered there.
            var parentId = GetRunningProcess(processId)?.ParentId;
            TerminateProcess2(processId, userInfo);
            if (parentId != null)
                TerminateProcess2(parentId.Value, userInfo);
            response.ResponseType = CommandResponseType.Success;
            return response;
        }
        catch (Exception ex)
        {
            RaiseEventWithMessage($"Job history deleted by user {userInfo?.UserName}", new ErrorInfo(ex));
            response.SetError(ex);
            return response;
        }
    }

    //Also used from Server.cs
    public override void Stop()
    {
        // Gives the queue up to 30 seconds to complete pending writes. A failure is reported but
        // does not stop the shutdown that follows.
        try
        {
            JobQueue?.CompleteAsync().Wait(TimeSpan.FromSeconds(30));
        }
        catch (Exception ex)
        {
            Host.RaiseErrorEvent(new ErrorInfo("Error flushing bulk writer during shutdown", ex), null);
        }
        // Unsubscribes before Terminate so no new management actions start jobs while running
        // processes are being torn down.
        UnSubJobManagement();
        Terminate();
        base.Stop();
    }

    public override Response<VisualMonitorDocumentInfo> GetJobVisualMonitoringInfo(long processId)
    {
        try
        {
            var info = JobInfoPersister.LoadVisualMonitorDocumentInfo(processId);
            return new Response<VisualMonitorDocumentInfo> {Result = info};
        }
        catch (Exception ex)
        {
            return new Response<VisualMonitorDocumentInfo> {ErrorInfo = new ErrorInfo(ex)};
        }
    }

    /// <summary>
    /// Status comes from the short-lived cache, not a fresh database read.
    /// </summary>
    public override JobStatus GetJobStatus(long processId)
    {
        return JobInfoShortCache.GetJobStatus(processId);
    }

    public override ErrorInfo GetJobErrorInfo(long processId)
    {
        return JobInfoPersister.GetJobErrorInfo(processId);
    }

    public override JobInfoShort[] GetJobInfosShort(long[] processIds)
    {
        return JobInfoShortCache.Get(processIds);
    }

    /// <summary>
    /// For a positive process id it looks up the stored job info, and if the job is marked Lost it
    /// asks the server that owned it for monitoring data. Every path then returns the result of
    /// GetNonRunningProcess.
    /// </summary>
    public override Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
    {
        var response = new Response<JobMonitoringInfoBase>();
        try
        {
            if (requestInfo.ProcessId > 0)
            {
                // Defensive: Job rows are saved via AddOrReplice (delete-by-scheduled-item then insert),
                // so a row can briefly not exist between two saves of the same logical job. Retry a few
                // times with small backoff before falling through to GetNonRunningProcess, which would
                // otherwise return an empty monitoring info and make the UI monitor jump to 0,0,0.
                JobInfo? jobInfo = null;
                // Makes up to 5 load attempts with a 100 ms pause between them, so a missing row
                // costs at most about 400 ms before giving up.
                for (var attempt = 0; attempt < 5; attempt++)
                {
                    jobInfo = JobInfoPersister.Load(requestInfo.ProcessId);
                    if (jobInfo != null)
                        break;
                    if (attempt < 4)
                        Thread.Sleep(100);
                }

                if (jobInfo != null)
                {
                    // Status is stored as a string, so it is compared with the enum's name.
                    if (jobInfo.Status == JobStatus.Lost.ToString())
                    {
                        Host.AddServerRequest(new ServerRequest
                        {
                            JobId = requestInfo.ProcessId,
                            SessionId = requestInfo.SessionId,
                            UserId = requestInfo.UserInfo?.FullUserName,
                            ServerName = jobInfo.ServerName,
                            RequestType = ServerRequestType.MonitoringInfo
                        });
                    }
                }
            }

            return GetNonRunningProcess(requestInfo.ProcessId, requestInfo.TraceFilter);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex) { IsUnhandledException = true };
            return response;
        }
    }

    /// <summary>
    /// Tries the queue first; only when the id is not queued does it look among this instance's
    /// running processes. An id found in neither place becomes a ProcessNotFoundException, reported
    /// in the response.
    /// </summary>
    public override Response<long> StopProcess(long processId, UserInfo userInfo)
    {
        var response = new Response<long>();
        try
        {
            if (!JobQueue.TryDequeue(processId, out var queued))
            {
                var process = GetRunningProcess(processId);
                if (process == null)
                    throw new ProcessNotFoundException(string.Format(Localizable.Messages.JobP0IsNotCurrentlyRunningOrQueued.Text, processId));
                TerminateProcess(process);
            }
            else
            {
                TerminateQueuedProcess(queued);
            }
            response.ResponseType = CommandResponseType.Success;
        }
        catch (Exception ex)
        {
            response.SetError(ex);
        }
        return response;
    }

    #endregion

    #region IProcessManager Members

    /// <summary>
    /// This manager does not handle objects sent to a process and returns null for any input.
    /// </summary>
    public override Response<long>? ProcessObject(long processId, params object[] objectData) => null;

    /// <summary>
    /// Returns the id of the first running process whose name matches, ignoring case, or -1 when
    /// none matches.
    /// </summary>
    public override long FindRunningProcess(string name)
    {
        foreach (var process in RunningProcesses.Values)
        {
            if (string.Compare(process.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                return process.Id;
        }
        return -1;
    }

    /// <summary>
    /// Works on a snapshot of the keys so entries can be removed during the loop. Each process is
    /// removed before it is terminated.
    /// </summary>
    protected override void OnTerminate()
    {
        if (RunningProcesses == null) return;

        foreach (var processId in RunningProcesses.Keys?.ToArray() ?? [])
        {
            try
            {
                RunningProcesses.TryRemove(processId, out var process);
                TerminateProcess(process);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // The updated count is published after each process, including ones that failed.
                JaldaLinContext.EventManager.RaiseEvent(new RunningProcessesUpdatedEvent(RunningProcesses.Count, Host.Name));
            }
        }
    }

    #endregion

    #region Dispose Pattern

    /// <summary>
    /// Cleanup runs only on the explicit Dispose path; the finalizer path does nothing here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposing) return;

        UnSubJobManagement();

        base.Dispose(true);
    }

    #endregion

    #region IJobManager Members

    /// <summary>
    /// Dispatches a job management event to the matching operation and writes the resulting job id
    /// back into the event for Start. Any exception is raised as an error event instead of reaching
    /// the sender.
    /// </summary>
    public override void ManageJob(JobManagementEventArgs e)
    {
        try
        {
            switch (e.Action)
            {
                case JobManagementAction.Start:
                    var response = StartJob(e);
                    e.JobId = response!.Result;
                    break;
                case JobManagementAction.Resume:
                    ResumeJob(e.JobId, e.ParentId, e.UserInfo);
                    break;
                case JobManagementAction.Rerun:
                    RerunJob(e.JobId, e.ParentId, e.UserInfo);
                    break;
                case JobManagementAction.StartIfNotRunning:
                    // The job is marked SkipIfRunning before the check, and a new job is started
                    // only when nothing running, queued or recorded as running is linked to this
                    // scheduled item.
                    e.Job.SkipIfRunning = true;
                    if (!IsQueuedOrRunning(e.Job))
                        StartJob(e);
                    break;
                case JobManagementAction.Terminate:
                    // The termination task is not awaited, so this case returns before termination
                    // finishes.
                    TerminateProcessAsync(e.JobId);
                    break;
                case JobManagementAction.Restart:
                    // Restart stops the existing run, if there is one, using a null user (which
                    // TerminateProcess replaces with the current user), then starts a new job.
                    var processId = this.FindRunningOrQueueProcess(e.Job);
                    if (processId != 0)
                        TerminateProcess(processId, null);
                    StartJob(e);
                    break;
                case JobManagementAction.SaveMonitoringInfo:
                    // Saves monitoring info only when the process runs on this instance; other ids
                    // are ignored.
                    var process = GetRunningProcess(e.JobId);
                    process?.JobInfoWriter.SaveJobInfo(true);
                    break;
            }
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    public override bool IsQueuedOrRunning(IScheduledJob scheduledJob)
        => this.FindRunningOrQueueProcess(scheduledJob) > 0;

    /// <summary>
    /// Looks in this order: running processes, the queue, then persisted job info marked as
    /// running. It returns 0 when all three come up empty, so callers treat any positive id as a
    /// match.
    /// </summary>
    public override long FindRunningOrQueueProcess(IScheduledJob job)
    {
        //If there is a process running for this scheduled item, return it
        var runningProcess = RunningProcesses.Values.FirstOrDefault(item => item.ScheduledJobId == job.Id);
        if (runningProcess != null)
            return runningProcess.Id;

        var queuedJob = JobQueue.FindJobForScheduledItem(job.Id);
        if (queuedJob != null)
            return queuedJob.Id;

        var infoList = JobInfoPersister.GetRunningJobsForScheduledItem(job.Id);
        return infoList.FirstOrDefault()?.Id ?? 0;
    }

    /// <summary>
    /// Checks licensing, builds a fresh queue item from the old one, and queues it as a new job.
    /// The returned id is the new queue id, not jobId.
    /// </summary>
    public override Response<long> RerunJob(long jobId, long parentId, UserInfo userInfo)
    {
        try
        {
            Host.CheckLicensing(userInfo);
            // BuildJobItemForRerun throws when the job or its data cannot be found; the catch
            // turns that into an error response.
            var rerunItem = BuildJobItemForRerun(jobId, parentId, userInfo);
            var processId = JobQueue.AddJob(rerunItem);
            RaiseEvent(ServerEventType.RerunJobQueued, userInfo);
            return new Response<long> { Result = processId, ResponseType = CommandResponseType.Success };
        }
        catch (Exception ex)
        {
            return new Response<long> { ErrorInfo = new ErrorInfo(ex), ResponseType = CommandResponseType.Error };
        }
    }
    
    protected JobQueueItem BuildJobItemForRerun(long jobId, long parentId, UserInfo userInfo)
    {
        //1. Load the job from the queue
        var queued = JobQueue.Load(jobId);
        if (queued == null)
            throw new TransferException($"Cannot rerun job {jobId}: Job not found in queue or job history.");

        //2. Check if the job is loaded (at this point it may not be)
        _JobQueuePersister.EnsureJobLoaded(queued);

        if (queued.Job == null)
            throw new TransferException(
                $"Cannot rerun job {jobId}: Job execution data not found. " +
                "The job data may have been purged.");
        
        // The original submission's ArchiveBytes may have been stripped before
        // serialization. Once the stripped blob round-trips through the database
        // it comes back with ArchiveBytes = null while ArchivePath may still point
        // at the persisted temp file. Before we reset the job for the rerun, make
        // sure the project can still be rebuilt from that file or from an ancestor.
        RecoverOrphanedArchiveBytesFromAncestor(queued);
        
        //3. Reset the job for reprocessing
        queued.Id = 0;
        queued.Job.Id = 0;
        queued.JobSubmissionId = Guid.Empty;
        queued.ParentId = 0;  // Clear child - rerun is a new independent job
        queued.JobResumeId = Guid.Empty;
        queued.Taken = false;  // CRITICAL: Must be false to be picked up by queue
        queued.UserInfo = userInfo;
        queued.ParentId = parentId;

        // Clear execution environment fields - queue should determine these fresh
        queued.ServerName = null;          // Will be selected from active servers
        queued.ScheduleItemId = 0;         // This is a rerun, not a scheduled execution

        return queued;
    }

    /// <summary>
    /// For Rerun of a project whose archive lived as a server-side temp file
    /// (ArchivePath under Temp_Car): the submitted job may have had its
    /// ArchiveBytes stripped. If the temp file is gone, walk the ancestor chain
    /// looking for any stored copy of the bytes; if found, restore them so the
    /// deserializer can rebuild the full project. Otherwise the rerun is refused.
    /// </summary>
    private void RecoverOrphanedArchiveBytesFromAncestor(JobQueueItem queued)
    {
        var job = queued?.Job;
        if (job == null) return;
        var raw = job.ArchiveBytes;
        if (raw != null && raw.Length > 0) return;   // not orphaned

        var carPath = job.ArchivePath;
        if (string.IsNullOrWhiteSpace(carPath)) return;

        // Only temp-file-backed projects need recovery.
        var isCarPath =
            carPath.Contains("Temp_Car", StringComparison.OrdinalIgnoreCase);
        if (!isCarPath) return;

        // If the temp .tmp file is still present on disk, the rerun's own
        // deserializer read will recover the bytes — no ancestor walk needed.
        try
        {
            var tmpServerPath = FilePath.ToServer(Host, carPath);
            if (FilePath.FileExists(tmpServerPath)) return;
        }
        catch
        {
            // Path probe can throw on malformed configurations — just fall through
            // to the ancestor walk below.
        }

        // Walk parent chain to find an ancestor with non-null ArchiveBytes, so
        // reruns of a child whose own copy was stripped can inherit the project
        // bytes from there.
        var visited = new System.Collections.Generic.HashSet<long>();
        var ancestorId = queued.ParentId;
        while (ancestorId > 0 && visited.Add(ancestorId))
        {
            JobQueueItem ancestor;
            // A load failure or a missing ancestor ends the walk, which then falls through to the
            // exception.
            try { ancestor = JobQueue.Load(ancestorId); }
            catch { break; }
            if (ancestor == null) break;

            try
            {
                _JobQueuePersister.EnsureJobLoaded(ancestor);
            }
            catch
            {
                // Ancestor row might be missing data — try the next.
                ancestorId = ancestor.ParentId;
                continue;
            }

            var ancestorBytes = ancestor.Job?.ArchiveBytes;
            if (ancestorBytes != null && ancestorBytes.Length > 0)
            {
                // Only the first ancestor with non-empty bytes is used; the child takes them by
                // reference.
                job.ArchiveBytes = ancestorBytes;
                // Drop the paths on the child so the deserializer doesn't also
                // need to find the project file — it has bytes to parse from now.
                job.ArchivePath = null;
                job.ConfigFilePath = null;
                return;
            }

            ancestorId = ancestor.ParentId;
        }

        // Neither the .tmp file nor any ancestor bytes — there's nothing for the
        // re-run deserializer to rebuild from. Surface a clear actionable error
        // so the UI doesn't silently start an empty/designer-fallback run.
        throw new TransferException(
            "Job " + queued.Id + " cannot be rerun because the temporary project file is no " +
            "longer available. Run the flow again from the project's file instead of using Rerun.");
    }

    /// <summary>
    /// Re-queues the old job as a new one and links it to the earlier run through JobResumeId.
    /// </summary>
    public override Response<long> ResumeJob(long jobId, long parentId, UserInfo userInfo)
    {
        try
        {
            Host.CheckLicensing(userInfo);
            var queued = JobQueue.Load(jobId);
            // JobResumeId must be set before JobSubmissionId is cleared, because it copies the old
            // submission id.
            queued.JobResumeId = queued.JobSubmissionId;
            queued.UserInfo = userInfo;
            queued.Taken = false;
            queued.Id = 0;
            queued.JobSubmissionId = Guid.Empty;
            queued.ParentId = parentId;
            queued.ServerName = null;  // Clear server assignment for new job
            queued.ScheduleItemId = 0; // Clear schedule reference for new job
            var processId = JobQueue.AddJob(queued);
            RaiseJobEvent(processId, queued.Name, ServerEventType.ResumeJobQueued);
            return new Response<long> { Result = processId, ResponseType = CommandResponseType.Success };
        }
        catch (Exception ex)
        {
            return new Response<long> { ErrorInfo = new ErrorInfo(ex), ResponseType = CommandResponseType.Error };
        }
    }

    public override Response<int> ChangeJobPriority(long jobId, JobPriority newPriority)
    {
        var response = new Response<int>();
        try
        {
            // Returns how many queue rows changed priority; 0 means the job was not changed.
            var count = JobQueue.ChangeJobPriority(new[] { jobId }, newPriority);
            response.Result = count;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
            response.ResponseType = CommandResponseType.Error;
        }
        return response;
    }

    /// <summary>
    /// Wraps the scheduled job in a Job bound to this host and submits it under the scheduled job's
    /// user.
    /// </summary>
    private Response<long> StartJob(JobManagementEventArgs e)
    {
        var job = new Job(e.Job!, Host);
        var response = StartJob(job, e.Job!.UserInfo);
        e.JobId = response.Result;
        return response;
    }

    /// <summary>
    /// Server admins pass every check; everyone else gets a SecurityException when the condition is
    /// true.
    /// </summary>
    public static void ThrowSecurityExceptionIf(bool condition, ServerPermission permission)
    {
        if (condition && !permission.IsServerAdmin)
        {
            throw new SecurityException(Localizable.Messages.YouAreNotAuthorizedToPerformThisOperation.Text);
        }
    }

    /// <summary>
    /// Users with CancelJobAuthorization None are refused. Users with SelfOnly may only cancel jobs
    /// whose recorded owner equals them, which is read from monitoring info requested with MaxItems
    /// 0 so no trace items are loaded.
    /// </summary>
    protected void VerifyTerminationPermission(long processId, UserInfo? userInfo)
    {
        var permission = Host.ClusterSettings.GetPermission(userInfo);
        ThrowSecurityExceptionIf(permission.CancelJobAuthorization == AuthorizationType.None, permission);

        var response = GetJobMonitoringInfo(new()
        {
            ProcessId = processId,
            TraceFilter = new TraceItemFilter { StartAt = -1, MaxItems = 0 },
            UserInfo = userInfo
        });
        var info = response.Result;
        ThrowSecurityExceptionIf(permission.CancelJobAuthorization == AuthorizationType.SelfOnly && !Equals(info.UserInfo, userInfo), permission);
    }

    /// <summary>
    /// If the job cannot be removed from the queue, termination is asked of the server that runs it
    /// through a server request.
    /// </summary>
    private void TerminateProcess2(long processId, UserInfo userInfo)
    {
        if (!TerminateQueuedProcess(processId))
            AddServerTerminationRequest(processId, userInfo);
    }

    private bool TerminateQueuedProcess(long processId, Exception? error = null)
    {
        //operation is only successful if we are able to remove it from the queue
        try
        {
            // Succeeds only when the item was both dequeued and terminated by the base class.
            return JobQueue.TryDequeue(processId, out var queued) && base.TerminateQueuedProcess(queued, error);
        }
        catch (Exception ex)
        {
            // After an exception this returns true, so TerminateProcess2 sends no server
            // termination request.
            RaiseErrorEvent(ex);
        }
        return true;
    }

    /// <summary>
    /// Acts only when this call removed the process, so a second call for the same process does
    /// nothing. Preview jobs are removed from the map but skip the base disposal.
    /// </summary>
    protected override void RemoveAndDispose(IProcess process)
    {
        if (!RunningProcesses.TryRemove(process.Id, out _)) return;
        JaldaLinContext.EventManager.RaiseEvent(new RunningProcessesUpdatedEvent(RunningProcesses.Count, Host.Name));

        if (!process.Job!.IsPreview)
        {
            base.RemoveAndDispose(process);
        }
    }

    /// <summary>
    /// Looks up the job's session and owning server so the request reaches the right place. A job
    /// with no stored info is ignored.
    /// </summary>
    private void AddServerTerminationRequest(long processId, UserInfo userInfo)
    {
        try
        {
            var info = JobInfoPersister.Load(processId);
            Host.AddServerRequest(new ServerRequest
            {
                JobId = processId,
                SessionId = info.SessionId,
                UserId = userInfo?.FullUserName,
                ServerName = info.ServerName,
                RequestType = ServerRequestType.JobTermination
            });
        }
        catch (CPObjectNotFoundException)
        {
            //it's okay. Happens we might find the process here
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    protected override IProcess? GetRunningProcess(long processId)
    {
        return RunningProcesses.TryGetValue(processId, out var process) ? process : null;
    }

    /// <summary>
    /// Returns a snapshot array, so callers can iterate while processes are added or removed.
    /// </summary>
    internal IProcess[] GetRunningProcesses()
    {
        return RunningProcesses.Values.ToArray();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Creates a writer only when queued publishing logs exist; Pulse calls this on each cycle.
    /// </summary>
    public override void SavePublishingLogs()
    {
        var publishingLogsQueue = PublishingLogsFactory.CreateQueue();
        if (publishingLogsQueue.Count() == 0) return;
        var writer = PublishingLogWriterFactory.Create(Host);
        writer.Write();
    }

    /// <summary>
    /// Same as SavePublishingLogs but for this host's API client logs.
    /// </summary>
    private void SaveApiLogs()
    {
        var queue = ApiClientLogsFactory.CreateQueue(Host);
        if (queue.Count() == 0) return;
        var writer = ApiLogWriterFactory.Create(Host);
        writer.Write();
    }

    /// <summary>
    /// Retrieves the API response from the job queue with the specified ID.
    /// </summary>
    /// <param name="id">Id of the job to be searched in the queue.</param>
    /// <returns>It returns a Response object containing the output endpoint result of the job.</returns>
    public override Response<AsyncEndpointResult> GetAsyncJobOutput(long id)
    {
        var response = new Response<AsyncEndpointResult>();
        try
        {
            // Any failure in the queue lookup becomes an Error response instead of an exception.
            response.Result = JobQueue.GetAsyncJobResponse(id);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new(ex);
            response.ResponseType = CommandResponseType.Error;
        }
        return response;
    }

    #endregion

    /// <summary>
    /// Worker-only products get a worker manager with a completion hook, ServerAndWorker and
    /// Transform get the multitenant manager, and every other product type, including unknown ones,
    /// gets the AI process manager.
    /// </summary>
    public static IJobManager GetInstance(IServerComponentHost host)
    {
        IJobManager jobManager = JaldaLinContext.ProductType switch
        {
            ProductType.ServerWorkerOnly => GetJobManagerWorker(host),
            ProductType.ServerAndWorker or ProductType.Transform => new ServerComponentJobManagerMultitenant(host),
            ProductType.AiAgent   => new ServerComponentAiProcessManager(host),
            ProductType.MonolithServer or ProductType.Diagram => new ServerComponentAiProcessManager(host),
            _ => new ServerComponentAiProcessManager(host)
        };

        return jobManager;
    }
    
    private static IJobManager GetJobManagerWorker(IServerComponentHost host)
    {
        var jobManager = new ServerComponentJobManagerWorker(host);
        // When a worker's process reaches a status that counts as having run, the task completion
        // source on its job is completed. Code waiting on that job can then continue, and the
        // source is dropped from the worker's list, keyed by host name and process id.
        jobManager.JobStatusChanged += (_, args) =>
        {
            // Temporary fix to prevent workers from waiting forever
            IProcess? process = (IProcess) args.Process!;

            if (!process.Status.HasRun())
                return;

            //release the hold on the job
            var taskCompletionSourceObject = process.Job?.TaskCompletionSourceObject;
            // TrySetResult does nothing if the source was already completed, so repeated status
            // changes after the run are harmless.
            taskCompletionSourceObject?.TrySetResult(true);

            if (jobManager is IJobManagerWorker jobManagerWorker)
            {
                //remove current completion sources
                jobManagerWorker.TaskCompletionSourceList.Remove(process.Host.Name, process.Id);
            }
        };

        return jobManager;
    }
}
