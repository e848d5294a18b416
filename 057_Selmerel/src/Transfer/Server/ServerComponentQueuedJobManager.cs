using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Workflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Abstract base class for managing queued job processes in a server component with concurrent execution limits.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class extends <see cref="ServerComponentJobManagerBase"/> to provide queue-based job management capabilities,
    /// including job queueing, concurrent process tracking, and automatic job startup when capacity is available.
    /// </para>
    /// <para>
    /// Thread-safety: Uses <see cref="ConcurrentDictionary"/> for process tracking and <see cref="Interlocked"/> operations
    /// for thread-safe counter management across multiple threads.
    /// </para>
    /// <para>
    /// Job Lifecycle: Jobs are queued via <see cref="JobQueue"/>, persisted via <see cref="JobInfoPersister"/>,
    /// and executed when concurrent capacity allows, with support for nested child jobs.
    /// </para>
    /// </remarks>
    internal abstract class ServerComponentQueuedJobManager : ServerComponentJobManagerBase
    {
        /// <summary>Provides persistence operations for job information storage and retrieval.</summary>
        protected readonly JobInfoPersister JobInfoPersister;

        /// <summary>
        /// Tracks the number of jobs currently transitioning from queued to running state.
        /// This counter prevents race conditions where job counts might be temporarily inconsistent during process startup.
        /// Incremented before entering process startup and decremented after completion to maintain accurate process counts.
        /// </summary>
        protected int PendingCount;

        /// <summary>Provides cached access to job information for performance optimization during frequent status queries.</summary>
        internal JobInfoShortCache JobInfoShortCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerComponentQueuedJobManager"/> class.
        /// </summary>
        /// <param name="host">The server component host that owns this job manager.</param>
        /// <param name="errorInfo">Optional error information for initialization failures.</param>
        /// <remarks>
        /// Creates the job queue system, concurrent process tracking, and job persistence infrastructure.
        /// The job manager is immediately ready to accept job submissions upon successful construction.
        /// </remarks>
        protected ServerComponentQueuedJobManager(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo)
        {
            JobQueue = new JobQueue(host);
            RunningProcesses = new ConcurrentProcessDictionary(Host);
            JobInfoPersister  = new JobInfoPersister(host);
            JobDataPersister =  new JobDataPersister(host.DbInfo);
        }
        
        protected JobDataPersister JobDataPersister { get; set; }
        
        /// <summary>
        /// Creates a process instance from a job queue item.
        /// </summary>
        /// <param name="item">The job queue item to convert to a process.</param>
        /// <returns>
        /// An <see cref="IProcess"/> instance ready for execution with all job metadata populated.
        /// </returns>
        /// <remarks>
        /// This unified method handles all job types by delegating
        /// to the type-specific <see cref="CreateProcess(IHost, Job)"/> method. The method:
        /// <list type="number">
        /// <item>Converts file paths to server paths if this is a root job (ParentId == 0)</item>
        /// <item>Populates the job object with all queue item metadata</item>
        /// <item>Delegates to CreateProcess to instantiate the correct process type based on ServerJobType</item>
        /// <item>Configures a bulk job info writer for the process</item>
        /// </list>
        /// </remarks>
        private IProcess CreateProcess(JobQueueItem item)
        {
            // Loads the job body into the item if it is not there yet; item.Job is used directly
            // afterwards.
            JobQueue.EnsureJobLoaded(item);

            var job = item.Job;
            job.Name = item.Name;

            // An empty Guid means a normal run; a non-empty Guid points at the saved state of the
            // job being resumed.
            if (item.JobResumeId != Guid.Empty)
            {
                LoadResumeInfo(job, item.JobResumeId);
            }

            // Convert to server paths only for main jobs
            if (job.ParentId == 0)
            {
                job.FilePathResolved.ToServer(Host);
                job.ArchivePath = FilePath.ToServer(Host, job.ArchivePath);
                // Host is set again below for all jobs; setting it here as well keeps it available
                // right after the path conversion for root jobs.
                job.Host = Host;
            }
            
            job.ServerName = ServerName;
            job.Id = item.Id;
            job.JobId = item.JobSubmissionId;
            job.JobPriority = item.Priority;
            job.ParentId = item.ParentId;
            job.QueuedTime = item.QueuedTime;
            job.CreateDtTm = item.CreateDtTm;
            // A zero session id means none was assigned on the queue item, so it is looked up by
            // job id from persistence.
            job.SessionId = item.SessionId == 0 ? JobInfoPersister.GetSessionId(item.Id) : item.SessionId;
            job.Host = Host;

            job.UserInfo = item.UserInfo;

            IProcess process;
            
            //Add job id to the Trace File Name
            if (!string.IsNullOrEmpty(job.TraceFilePath) && job.ParentId == 0)
            {
                var fileName = FilePath.GetFileNameWithoutExtension(job.TraceFilePath);

                fileName = $"{fileName}_{job.Id}";

                var extension = FilePath.GetExtension(job.TraceFilePath);

                job.TraceFilePath = FilePath.Combine(FilePath.GetDirectoryName(job.TraceFilePath, true), fileName + extension);
            }            
            
            process = CreateProcess(Host, job);
            
            // The cast yields null when the process does not derive from ProcessBase; the writer
            // then receives null.
            process.JobInfoWriter =  new JobInfoWriterForBulkWrite(process as ProcessBase);
            return process;
        }

        private void LoadResumeInfo(Job job, Guid resumeJobId)
        {
            JobStateBase state = JobDataPersister.LoadResumeInfo(resumeJobId );
            job.PriorJobState = state;
        }

        /// <summary>
        /// Cloud deployments identify the server by host name; otherwise the resolved name with
        /// port is used.
        /// </summary>
        private string ServerName => JaldaLinContext.IsCloudDeployment ? Host.Name : ServerNameResolver.ServerNameWithPort;


        /// <summary>Tracks currently running processes in a thread-safe manner for concurrent job execution control.</summary>
        protected virtual ConcurrentProcessDictionary RunningProcesses { get; }

        /// <summary>Manages the job queue for prioritized job execution with support for hierarchical parent-child relationships.</summary>
        protected JobQueue JobQueue { get; }
        

        /// <summary>
        /// Gets the count of jobs currently waiting in the queue for execution.
        /// </summary>
        public override int QueuedCount => JobQueue.GetCount();
        
        /// <summary>
        /// Gets the combined count of jobs currently running plus jobs that are starting execution.
        /// </summary>
        /// <remarks>
        /// This includes both jobs in <see cref="RunningProcesses"/> and jobs tracked by <see cref="PendingCount"/>
        /// that are transitioning from queued to running state, preventing race conditions during concurrent job startup.
        /// </remarks>
        public override int RunningCount => RunningProcesses.Count + PendingCount;
        
        /// <summary>
        /// Gets the count of running jobs excluding AI processes, for concurrency control.
        /// </summary>
        /// <remarks>
        /// Excludes <see cref="AiFlowServerProcess"/> instances so they do not block regular data integration jobs.
        /// Includes <see cref="PendingCount"/> for jobs transitioning from queued to running state.
        /// </remarks>
        public override int NonAiRunningCount => 
            RunningProcesses.Values.Count(item => item is not AiFlowServerProcess) + PendingCount;

        /// <summary>
        /// Gets whether the maximum number of concurrent processes has been reached.
        /// </summary>
        /// <remarks>
        /// Respects the "UseOnlyLeafJobsForMaxConcurrentCount" configuration setting, which determines
        /// whether only leaf jobs (jobs with no child jobs) count toward the concurrency limit, or if
        /// all running processes including parent jobs should be counted. When true, only running jobs
        /// with RunningSubjobsCount == 0 are counted toward <see cref="IServerComponentHost.MaxRunningProcesses"/>.
        /// </remarks>
        protected virtual bool IsMaxProcessCountReached =>
            (Host.ConnectProperties.ConfigParameters.UseOnlyLeafJobsForMaxConcurrentCount
                ? RunningProcesses.Values.Count(item => item.RunningSubjobsCount == 0)
                : RunningCount) >= Host.MaxRunningProcesses;

        /// <summary>
        /// Starts a process from the job queue, handling creation, configuration, execution, and error scenarios.
        /// </summary>
        /// <param name="info">The job queue item to process and start.</param>
        /// <remarks>
        /// This method coordinates the complete job startup sequence:
        /// 1. Validates queue item status and terminates cancelled/invalid jobs
        /// 2. Creates and configures the appropriate process type using unified CreateProcess
        /// 3. Tracks the process in running jobs and raises job started event
        /// 4. Handles exceptions by logging to event manager and UI, then updating process state via TerminateQueuedProcess
        /// </remarks>
        protected virtual void StartQueuedProcess(JobQueueItem info)
        {
            if (info == null)
                return;

            var item = info;

            IProcess process = null;
            bool added = false;

            try
            {
                // If the job has an error status, terminate it immediately instead of starting it
                if (!string.IsNullOrWhiteSpace(item.Status))
                {
                    TerminateQueuedProcess(item, new Exception(item.Status));
                    return;
                }

                process = CreateProcess(item);
                // added records whether this call already released its pending slot; the finally
                // block uses it so PendingCount is decremented exactly once per started item. If
                // TryAdd returns false because the Id is already tracked, the slot is released
                // again in finally, and DecrementPendingCount clamps at zero rather than going
                // negative.
                added = RunningProcesses.TryAdd(process.Id, process);
                // TryAdd runs before DecrementPendingCount so RunningCount never dips between the
                // two: the job stays counted by PendingCount until it is visible in
                // RunningProcesses. Swapping the order would let a concurrent capacity check see
                // one free slot too many.
                DecrementPendingCount();
                
                StartProcess(process);
                RaiseJobEvent(process.Id, process.Name, ServerEventType.JobStarted);
            }
            catch (Exception exception)
            {
                var message = $"Job {item.Id} failed to start. Error: {exception.Message}";
                 
                var eventData =
                    new JobManagementEvent(process?.Id ?? 0, message);

                //log message on event manager and on the UI
                JaldaLinContext.EventManager.RaiseEvent(eventData);
                // JobStarted is raised even on failure so listeners see the start attempt. The
                // termination call below then raises JobFailed for queued items, or the error path
                // runs for a created process.
                RaiseJobEvent(item.Id, item.Name, ServerEventType.JobStarted);
                 
                // Once a process object exists, failure is routed through the process's own error
                // termination; before that, only the queued record exists and is closed directly.
                if (process != null)
                {
                    TerminatedDueToError(process, exception);
                }
                else
                {
                    TerminateQueuedProcess(item, exception);
                }
            }
            finally
            {
                // Covers every exit that did not reach the decrement in the try block: the early
                // return for an error status, a CreateProcess failure, or a rejected TryAdd.
                // Without it a failed start would hold a pending slot forever and the queue would
                // stall once PendingCount reached the limit.
                if (!added)
                {
                    DecrementPendingCount();
                }
            }
        }

        private void ShowJobQueuedTraceItem(JobQueueItem item)
        {
            // Writing the queued trace is best effort; any failure is swallowed so it cannot block
            // queueing.
            try
            {
                var jobInfo = BuildJobInfo(item);
                AddJobQueuedTraceItem(item, jobInfo);
            }
            catch
            {
                // ignore
            }
        }

        private JobInfo BuildJobInfo(JobQueueItem item)
        {
            var monitoringInfo = CreateMonitoringInfo(item);
            var jobInfo = new JobInfo(monitoringInfo)
            {
                Id = monitoringInfo.Id,
                JobSubmissionId = item.JobSubmissionId,
                ParentId = monitoringInfo.ParentId,
                SessionId = monitoringInfo.SessionId == 0
                    ? monitoringInfo.ParentId == 0
                        ? monitoringInfo.Id
                        : monitoringInfo.ParentId
                    : monitoringInfo.SessionId,
                IsNewRecord = true,
                Priority = item.Priority,
                JobGroup = item.JobGroup,
                ServerName = item.ServerName,
                ScheduleItemId = item.ScheduleItemId,
                QueuedTime = item.QueuedTime
            };
            return jobInfo;
        }
        
        private static void AddJobQueuedTraceItem(JobQueueItem item, JobInfo info)
        {
            using (var repository = new TraceWriterRepository(item.Job))
            {
                // For a scheduled item, its name is used instead of the job name; the name is only
                // appended for DataFlow jobs.
                var jobName = string.IsNullOrWhiteSpace(item.Job.ScheduleItem?.Name)
                    ? item.Job.Name
                    : item.Job.ScheduleItem.Name;
                
                var message = string.Format(Messages.JobP0Queued_JobIdP1.Text,
                    FilePath.ToClient(item.Job.Host, item.Job.FilePathResolved.UncPath) +
                    (item.Job.TransferJobType == ServerJobType.Dataflow ? " : " + jobName : ""),
                    item.Id);
                var itemToWrite = new TraceItem
                {
                    Message = message,
                    CreateDtTm = item.QueuedTime,
                    Severity = TraceSeverity.Normal,
                    TraceEvent = TraceEvent.JobQueued
                };
                
                repository.Write(itemToWrite);
                repository.WriteTraceWithFilePath(TraceEvent.JobQueued, Messages.JobTraceFilePath.Text,
                                                  info.MonitoringInfo.TraceWriter.FilePath);
            }
        }

        /// <summary>
        /// Creates monitoring information from a job queue item for tracking and display purposes.
        /// </summary>
        /// <param name="item">The job queue item to extract monitoring information from.</param>
        /// <returns>
        /// A <see cref="QueuedJobMonitoringInfo"/> instance containing job metadata suitable for monitoring,
        /// including job name, ID, status, user info, process type, queue time, and trace information.
        /// </returns>
        /// <remarks>
        /// Uses the job name from the job object if available, otherwise uses the job file name.
        /// This monitoring info object is used for populating job lists, establishing trace files for queued jobs,
        /// and ongoing job monitoring before the process actually starts execution.
        /// </remarks>
        public static QueuedJobMonitoringInfo CreateMonitoringInfo(JobQueueItem item)
        {
            return new QueuedJobMonitoringInfo
            {
                Name = item.Job.Name ?? FilePath.GetFileName(item.Job.FilePathResolved.UncPath),
                Id = item.Id,
                ParentId = item.ParentId,
                SessionId = item.SessionId,
                Status = JobStatus.Queued,
                UserInfo = item.UserInfo,
                ProcessType = item.ProcessType.ToString(),
                QueuedTime = item.QueuedTime,
                TraceFilePath = item.Job?.TraceFilePath,
                JobGroup = item.JobGroup,
                TraceWriter = item.Job?.TraceWriter
            };
        }

        /// <summary>
        /// Terminates a job process by process ID, handling both immediate queue removal and running process termination.
        /// </summary>
        /// <param name="processId">The unique identifier of the process to terminate.</param>
        /// <param name="userInfo">User information for authorization checks. If null, attempts to use current user info.</param>
        /// <returns>
        /// A <see cref="Response{long}"/> containing the process ID with a <see cref="CommandResponseType.Success"/> response
        /// on success, or error information if termination fails due to authorization, missing process, or other errors.
        /// </returns>
        /// <remarks>
        /// First checks authorization through <see cref="VerifyTerminationPermission"/>, then attempts immediate removal
        /// from the job queue. If not found in queue, adds a server termination request for the running job.
        /// Raises termination events upon successful termination for monitoring purposes.
        /// </remarks>
        public override Response<long> TerminateProcess(long processId, UserInfo userInfo)
        {
            var serverResponse = new Response<long> { Result = processId };
            try
            {
                // With no caller supplied, the current user is used for both the permission checks
                // and the message.
                userInfo ??= UserInfo.CurrentUser;
                // The permission check runs first; a SecurityException stops the termination
                // before the queue is touched.
                VerifyTerminationPermission(processId, userInfo);
                TerminateProcess2(processId, userInfo);

                serverResponse.ResponseType = CommandResponseType.Success;
                var message = $"Job {processId} terminated by user {userInfo.FullUserName}.";
                RaiseEvent(new ServerEvent { Message = message, Severity = ServerEventSeverity.Info });
                return serverResponse;
            }
            catch (Exception exception)
            {
                // On failure this raises the event with the JobHistoryDeleted message text and the
                // exception details.
                RaiseEventWithMessage(string.Format(Strings.JobHistoryDeleted_ByUserP0, userInfo?.UserName),
                    new ErrorInfo(exception));
                ServerCommandResponseMethods.SetError(serverResponse, exception);
                return serverResponse;
            }
        }

        /// <summary>
        /// Raises job-related events with appropriate message formatting and severity.
        /// </summary>
        /// <param name="jobId">The unique identifier of the job for the event.</param>
        /// <param name="name">The name of the job for the event message.</param>
        /// <param name="eventType">The type of server event being raised (Started, Completed, Failed, etc.).</param>
        /// <param name="errorInfo">Optional error information for failed/terminated events.</param>
        /// <remarks>
        /// Formats event messages with job ID and name, sets appropriate severity level based on error presence,
        /// and sets detailed verbosity for error events. These events are used throughout the job lifecycle
        /// for monitoring, logging, and UI notifications.
        /// </remarks>
        protected void RaiseJobEvent(long jobId, string name, ServerEventType eventType, ErrorInfo errorInfo = null)
        {
            // Job id 0 means no job id is available, as on submission failure, so the message then
            // carries the name only.
            var idMessage = jobId == 0 ? string.Empty : string.Format(Strings.JobP0, jobId);
            var evt = new ServerEvent
            {
                Severity = errorInfo == null ? ServerEventSeverity.Info : ServerEventSeverity.Error,
                Message = $"{idMessage}{name} - {EnumProcessor.GetDescription(eventType)}",
                ErrorInfo = errorInfo,
                Verbosity = errorInfo != null ? EventVerbosity.Error : EventVerbosity.Information
            };
            RaiseEvent(evt);
        }

        /// <summary>
        /// Verifies that the user has permission to terminate the specified job process.
        /// </summary>
        /// <param name="processId">The ID of the process to check termination permissions for.</param>
        /// <param name="userInfo">User information for authorization checking.</param>
        /// <remarks>
        /// Checks the server's security settings to determine if job termination is allowed and if the user
        /// has the necessary authorization level. Supports both "None" (no termination allowed) and
        /// "Creator" (only job creator can terminate) authorization types.
        /// </remarks>
        private void VerifyTerminationPermission(long processId, UserInfo userInfo)
        {
            var securitySettings = Host.ClusterSettings.GetPermission(userInfo);
            // Cancellation is refused outright when the authorization type is None.
            ServerComponentJobManager.ThrowSecurityExceptionIf(securitySettings.CancelJobAuthorization == AuthorizationType.None, securitySettings);

            var response = GetJobMonitoringInfo(
                new MonitoringRequestInfo
                {
                    ProcessId = processId,
                    TraceFilter = new TraceItemFilter { StartAt = -1, MaxItems = 0 },
                    UserInfo = userInfo
                });

            var jobMonitoringInfo = response.Result;
            // In SelfOnly mode only the user who submitted the job may cancel it. If no monitoring
            // info is found, its user is null, so the comparison fails and access is refused.
            ServerComponentJobManager.ThrowSecurityExceptionIf(
                securitySettings.CancelJobAuthorization == AuthorizationType.SelfOnly &&
                !Equals(jobMonitoringInfo?.UserInfo, userInfo),
                securitySettings);
        }

        /// <summary>
        /// Handles the actual termination process, attempting queue removal first, then remote cancellation.
        /// </summary>
        /// <param name="processId">The ID of the process to terminate.</param>
        /// <param name="userInfo">User information for authorization and cancellation tracking.</param>
        /// <remarks>
        /// This method first attempts to remove the job from the queue if it hasn't started yet.
        /// If the job is already running, it adds a server termination request to be processed
        /// by the appropriate remote server or execution context, enabling distributed job cancellation.
        /// </remarks>
        private void TerminateProcess2(long processId, UserInfo userInfo)
        {
            // First, try to remove from queue if it hasn't started yet
            if (!TerminateQueuedProcess(processId))
            {
                // Job is already running, add server termination request
                AddServerTerminationRequest(processId, userInfo);
            }
        }

        /// <summary>
        /// Attempts to terminate a job that is still in the queue and hasn't started execution.
        /// </summary>
        /// <param name="processId">The ID of the process to find in the queue and terminate.</param>
        /// <param name="error">Optional exception that caused the termination, stored in job error information.</param>
        /// <returns>
        /// <c>true</c> if the job was found and terminated in the queue; <c>false</c> if the job is not in the queue
        /// (either not found or already running and requires running process termination).
        /// </returns>
        /// <remarks>
        /// This method handles queue-level job management by attempting to dequeue and set the job status to Terminated or Failed.
        /// Jobs can be removed from the queue at any point before execution begins, preventing them from
        /// ever starting execution. Returns false to indicate the job requires different termination handling.
        /// </remarks>
        private bool TerminateQueuedProcess(long processId, Exception error = null)
        {
            try
            {
                //remove the item from queue
                return JobQueue.TryDequeue(processId, out JobQueueItem queuedItem) &&
                       TerminateQueuedProcess(queuedItem, error);
            }
            catch (Exception exception)
            {
                RaiseErrorEvent(exception);
            }

            // An exception while dequeuing or terminating is reported and then counted as handled
            // (true). The caller therefore does not go on to send a cancel request for a job whose
            // queue state is unknown.
            return true;
        }

        /// <summary>
        /// Adds a server termination request for a job that is currently running on a remote or different server instance.
        /// </summary>
        /// <param name="processId">The ID of the running process to terminate.</param>
        /// <param name="userInfo">User information for audit tracking of termination requests.</param>
        /// <remarks>
        /// This method enables distributed termination by creating a server request that will be picked up
        /// by the target server or execution context. This is necessary when jobs are running on different
        /// server instances or in distributed execution scenarios where direct process access is not possible.
        /// </remarks>
        private void AddServerTerminationRequest(long processId, UserInfo userInfo)
        {
            try
            {
                // The persisted record supplies the session and the server the job runs on, so the
                // cancel request reaches that server.
                var jobInfo = JobInfoPersister.Load(processId);
                Host.AddServerRequest(
                    new ServerRequest
                    {
                        JobId = processId,
                        SessionId = jobInfo.SessionId,
                        UserId = userInfo.FullUserName,
                        ServerName = jobInfo.ServerName,
                        RequestType = ServerRequestType.JobTermination
                    });
            }
            catch (CPObjectNotFoundException)
            {
                //fails silently.
            }
            catch (Exception exception)
            {
                RaiseErrorEvent(exception);
            }
        }

        /// <summary>
        /// Safely decrements the PendingCount counter using atomic compare-and-swap operations.
        /// </summary>
        /// <remarks>
        /// Uses Interlocked.CompareExchange for thread-safe counter manipulation to prevent race conditions
        /// when multiple jobs complete simultaneously. The counter tracks jobs currently starting execution,
        /// and this method ensures accurate accounting when jobs transition from pending to running state
        /// or when job startup fails. PendingCount represents jobs that have been retrieved from the queue
        /// and are in the process of creating and starting their execution processes.
        /// </remarks>
        protected void DecrementPendingCount()
        {
            while (true)
            {
                // Compare-and-swap loop: read, compute, and retry if another thread changed
                // PendingCount in between. Math.Max keeps the counter at zero or above, so a
                // surplus decrement, for example from 0, leaves it at 0 instead of -1.
                var initial = PendingCount;
                var newValue = Math.Max(0, initial - 1);
                if (Interlocked.CompareExchange(ref PendingCount, newValue, initial) == initial)
                    break;
            }
            // The value reported is read after the swap and may already include other threads'
            // changes; it is a snapshot for monitoring only.
            JaldaLinContext.EventManager.RaiseEvent(new PendingCountUpdatedEvent(PendingCount, Host.Name));
        }

        /// <summary>
        /// Terminates a job in the queue and persists the terminated information for completed termination tracking.
        /// </summary>
        /// <param name="queuedItem">The job queue item to terminate and persist.</param>
        /// <param name="error">Optional exception that caused the termination for error tracking and audit purposes.</param>
        /// <returns>Always returns <c>true</c> to indicate the termination process completed.</returns>
        /// <remarks>
        /// Converts the queued item to a monitoring info object, marks it as terminated, and persists it to the database.
        /// Sets the job status to Terminated or Failed. Raises appropriate lifecycle events and enables
        /// monitoring systems to track terminated jobs even after they're removed from the active execution context.
        /// </remarks>
        protected bool TerminateQueuedProcess(JobQueueItem queuedItem, Exception error = null)
        {
            try
            {
                // Completes the job's waiter, if any, before persisting, so anything awaiting this
                // job is released even if the database write below throws.
                queuedItem.Job?.TaskCompletionSourceObject?.TrySetResult(true);
                
                var monitoring = JobQueue.CreateMonitoringInfo(queuedItem);
                // The end trace entry is written with the status the item had before it is
                // overwritten on the next line; swapping the two lines would log Terminated/Failed
                // instead.
                monitoring.AddEndTraceEntry(monitoring.Status);
                monitoring.Status = error == null ? JobStatus.AbortedByUser : JobStatus.TerminatedDueToError;
                if (error != null)
                {
                    monitoring.ErrorInfo = new ErrorInfo(error);
                }
                // A separate persister and an explicit connection and transaction are used so the
                // save is committed on its own. If Save throws, the transaction is disposed
                // without commit and the error is reported through RaiseErrorEvent.
                var jobInfoPersister = new JobInfoPersister(Host);

                using (var conn = jobInfoPersister.DbInfo.CreateAndOpenConnection())
                {
                    using (var tran = jobInfoPersister.Provider.BeginTransaction(
                        conn, "TerminateQueuedProcess", System.Data.IsolationLevel.Unspecified))
                    {
                        var jobInfo = new JobInfo(monitoring) {Id = monitoring.Id};

                        jobInfoPersister.Save(jobInfo, conn, tran);
                        jobInfoPersister.Provider.CommitTransaction(tran, "TerminateQueuedProcess");
                    }
                }

                ServerEventType eventType = error == null
                    ? ServerEventType.JobTerminatedByUser
                    : ServerEventType.JobTerminatedDueToError;
                    
                RaiseJobEvent(queuedItem.Id, queuedItem.Name, eventType);
            }
            catch (Exception exception)
            {
                RaiseErrorEvent(exception);
            }
            // Returns true even when persistence failed, because the item has already left the
            // queue and cannot be terminated again through it.
            return true;
        }

        /// <summary>
        /// Submits a job for execution by adding it to the queue for later processing.
        /// </summary>
        /// <param name="job">The job to start or queue for execution.</param>
        /// <param name="userInfo">User information for authorization checking and job tracking.</param>
        /// <returns>
        /// A <see cref="Response{long}"/> containing the assigned job ID with a <see cref="CommandResponseType.Success"/>
        /// response on success, or error information if the job submission failed due to licensing, authorization, or other errors.
        /// </returns>
        /// <remarks>
        /// This method performs complete job submission workflow including licensing validation, permission verification,
        /// job type determination, and queue addition. Scheduled jobs whose prior instance is already running or queued,
        /// and file drop items with errors, are prevented from submission. Raises job submission and tracking events.
        /// </remarks>
        public override async Task<Response<long>> StartJobAsync(Job job, UserInfo userInfo)
        {
            // Licensing and repository readiness are checked outside the try block, so their
            // exceptions reach the caller instead of becoming a failure response.
            Host.CheckLicensing(userInfo);
            Host.WaitForRepository();

            // The job type is set before the permission check and before queueing, since queue and
            // events read it.
            SetJobType(job);

            var response = new Response<long>();

            try
            {
                var permission = Host.ClusterSettings.GetPermission(userInfo);
                ServerComponentJobManager.ThrowSecurityExceptionIf(!permission.CanSubmitJobs, permission);
               

               // Do not submit the job if the prior instance is currently running or queued 
                if (job is {ScheduleItem: not null} && job.SkipIfRunning && IsQueuedOrRunning(job.ScheduleItem))
                {
                    var errorInfo = job.ScheduleItem.ErrorMessage = String.Format(
                                              Messages.JobP0IsCurrentlyRunningOrQueued_CannotStartThisJob.Text,
                                              job.FilePathResolved.UncPath);

                    response.ErrorInfo = new ErrorInfo(errorInfo);
                    return response;
                }
                
                // A file drop item that carries an error fails through ProcessException, so it is
                // reported as a handled TransferException.
                if (job.ScheduleItem is IFileDropScheduleItem { ErrorInfo: not null } fileDropScheduleItem)
                {
                    throw new TransferException(fileDropScheduleItem.ErrorInfo);
                }

                var jobId = await JobQueue.AddJobAsync(job, userInfo);
                
                // A job id of 0 from the queue means nothing was queued; the response goes back
                // without Success or an error.
                if (jobId == 0)
                    return response;

                response.ResponseType = CommandResponseType.Success;
                response.Result = jobId;
                if (job.ScheduleItem != null)
                {
                    job.ScheduleItem.Started = DateTime.UtcNow;                    
                }
                
                RaiseJobEvent(jobId, job.FilePathResolved.UncPath, ServerEventType.JobQueued);
                var managementEvent = new JobManagementEvent(Host.Name, this, job, JobManagementAction.Start);
                RaiseJobEvent(managementEvent);
                // Both timestamps are updated so anything that reads LastUpdateDates notices the
                // new queue entry and job info.
                Host.LastUpdateDates.JobQueue = DateTime.UtcNow;
                Host.LastUpdateDates.JobInfo = DateTime.UtcNow;
            }
            catch (Exception exception)
            {
                response = ProcessException(exception, job, response);
            }

            return response;
        }

        /// <summary>
        /// Initiates job execution by adding it to the queue, handling licensing, authorization, and queue operations.
        /// </summary>
        /// <param name="job">The job to start or queue for execution.</param>
        /// <param name="userInfo">User information for licensing validation and job tracking.</param>
        /// <returns>
        /// A <see cref="Response{T}"/> containing the assigned job ID with appropriate success or error information.
        /// Successful responses include <see cref="CommandResponseType.Success"/>, while failures include specific
        /// error information through <see cref="ErrorInfo"/> and <see cref="CommandResponseType"/> indicators.
        /// </returns>
        /// <remarks>
        /// This method delegates to the async implementation to ensure a single code path for job submission.
        /// Blocking here avoids divergent behavior for callers that rely on the legacy synchronous API.
        /// </remarks>
        public override Response<long> StartJob(Job job, UserInfo userInfo)
        {
            // Blocks on the async path; a caller holding a single-threaded synchronization context
            // can deadlock if the awaited code resumes on it.
            return StartJobAsync(job, userInfo).GetAwaiter().GetResult();
        }
        

        /// <summary>
        /// Handles exceptions during job submission by constructing appropriate error responses and event notifications.
        /// </summary>
        /// <param name="ex">The exception that occurred during job submission or processing.</param>
        /// <param name="job">The job for which the exception occurred, used for error context and notifications.</param>
        /// <param name="response">The response object to populate with error information and response type.</param>
        /// <returns>
        /// The populated <see cref="Response{long}"/> with error information and appropriate response type.
        /// Transfer exceptions are treated as handled errors, while other exceptions are marked as unhandled for monitoring.
        /// </returns>
        /// <remarks>
        /// Also raises a <see cref="ServerEventType.JobFailedToStart"/> event for monitoring and audit purposes with the error details.
        /// Differentiates between transfer exceptions (handled errors) and unexpected runtime exceptions
        /// (unhandled errors) to support appropriate error handling and system monitoring workflows.
        /// </remarks>
        protected Response<long> ProcessException(Exception ex, Job job, Response<long> response)
        {
            var internalError = new ErrorInfo(ex);
            var externalError = new ErrorInfo(string.Format(Messages.FailedToStartJob_P01.Text, internalError.Message))
                { InnerErrorInfo = internalError };
            RaiseJobEvent(0, job.FilePathResolved.UncPath, ServerEventType.JobFailedToStart, externalError);
            response.ResponseType = CommandResponseType.Error;
            // Only TransferException counts as a handled error; anything else is flagged as
            // unhandled.
            externalError.IsUnhandledException = ex is not TransferException;

            response.ErrorInfo = externalError;
            return response;
        }
        
        /// <summary>
        /// Generic handler for job management events that performs job operations like submit, resume, rerun, terminate, and completion management.
        /// </summary>
        /// <param name="e">Job management event arguments containing job details, operation type, and user context.</param>
        /// <remarks>
        /// Processes various job management actions including:
        /// - <see cref="JobManagementAction.Start"/>: Submits new jobs for execution
        /// - <see cref="JobManagementAction.Resume"/>: Resumes interrupted or paused jobs
        /// - <see cref="JobManagementAction.Rerun"/>: Re-executes completed jobs
        /// - <see cref="JobManagementAction.StartIfNotRunning"/>: Starts jobs only if not currently running
        /// - <see cref="JobManagementAction.Restart"/>: Force starts jobs by terminating any running instances first
        /// - <see cref="JobManagementAction.Terminate"/>: Terminates running jobs
        /// - <see cref="JobManagementAction.SaveMonitoringInfo"/>: Saves the final job information of a running job
        /// Handles cross-component event processing and ensures consistent job management across the server infrastructure.
        /// </remarks>
        public override void ManageJob(JobManagementEventArgs e)
        {
            var managementEvent = 
                new JobManagementEvent(Host.Name, this, e.Job, e.Action)
                {
                    UserInfo = e.UserInfo, Path = e.Job.FilePath, Started = e.Job.Started.DateTime, Priority = e.Job.Priority
                };
            
            try
            {
                switch (e.Action)
                {
                    case JobManagementAction.Start:
                        var response = StartJob(e, managementEvent);
                        // The private StartJob also sets e.JobId; this assignment repeats it with
                        // the same value.
                        e.JobId = response.Result;
                        break;
                    case JobManagementAction.Resume:
                        ResumeJob(e.JobId, e.ParentId, e.UserInfo);
                        break;
                    case JobManagementAction.Rerun:
                        RerunJob(e.JobId, e.ParentId, e.UserInfo);
                        break;
                    case JobManagementAction.StartIfNotRunning:
                        // The flag is set on the event's job before the check and is carried into
                        // the Job built by StartJob.
                        e.Job.SkipIfRunning = true;
                        if (!IsQueuedOrRunning(e.Job))
                        {
                            StartJob(e, managementEvent);
                        }

                        break;
                    case JobManagementAction.Restart:
                        // Restart cancels any running or queued instance through the public
                        // path, with permission checks under the current user, and then submits
                        // the new one without waiting for the old one to end.
                        var jobId = FindRunningOrQueueProcess(e.Job);
                        if (jobId != 0)
                        {
                            TerminateProcess(jobId, null);
                        }
                        StartJob(e, managementEvent);
                        break;
                    case JobManagementAction.Terminate:
                        TerminateProcessAsync(e.JobId);
                        break;
                    case JobManagementAction.SaveMonitoringInfo:
                        var process = GetRunningProcess(e.JobId);
                        // SaveMonitoringInfo only saves job info for a process still tracked on this server;
                        // otherwise it does nothing.
                        process?.JobInfoWriter.SaveJobInfo();
                        break;
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        private async Task<Response<long>> StartJobAsync(JobManagementEventArgs e)
        {
            var job = new Job(e.Job, Host);
            var response = await StartJobAsync(job, e.Job.UserInfo);
            e.JobId = response.Result;
            return response;
        }

        /// <inheritdoc />
        public override async Task ManageJobAsync(JobManagementEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case JobManagementAction.Start:
                        var response = await StartJobAsync(e);
                        e.JobId = response.Result;
                        break;

                    case JobManagementAction.StartIfNotRunning:
                        e.Job.SkipIfRunning = true;

                        if (!IsQueuedOrRunning(e.Job))
                        {
                            await StartJobAsync(e);
                        }

                        break;

                    // Actions other than submission have no async variant and run synchronously.
                    default:
                        ManageJob(e);
                        break;
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        private void RaiseJobEvent(JobManagementEvent managementEvent)
        {
            JaldaLinContext.EventManager.RaiseEvent(managementEvent);
        }
        
        
        /// <summary>
        /// Checks whether a job is already queued or currently running for a given scheduled item to prevent duplicate submissions.
        /// </summary>
        /// <param name="scheduledJob">The scheduled job item to check for queued or running instances.</param>
        /// <returns><c>true</c> if a job is already queued or running for the scheduled item; <c>false</c> otherwise.</returns>
        /// <remarks>
        /// This method is essential for preventing duplicate job submissions, particularly for scheduled jobs that have
        /// <see cref="IScheduledJob.SkipIfRunning"/> enabled. Checks both currently running processes and queued jobs.
        /// </remarks>
        public override bool IsQueuedOrRunning(IScheduledJob scheduledJob)
        {
            return FindRunningOrQueueProcess(scheduledJob) > 0;
        }
        
        /// <summary>
        /// Finds the ID of any job related to a scheduled item that is either currently running or queued for execution.
        /// </summary>
        /// <param name="job">The scheduled job item to search for related queued or running jobs.</param>
        /// <returns>
        /// The process ID (>0) if a job is found, preferring running processes over queued jobs,
        /// or 0 if no related jobs are found.
        /// </returns>
        /// <remarks>
        /// Searches in order of preference: currently running processes first, then queued jobs, and finally
        /// running jobs recorded in persistence. Used to prevent duplicate submissions of
        /// scheduled items with <see cref="IScheduledJob.SkipIfRunning"/> enabled.
        /// </remarks>
        public override long FindRunningOrQueueProcess(IScheduledJob job)
        {
            // The search order is: in-memory running processes first, then the queue, then jobs
            // recorded as running in persistence, which can include other servers. Zero means none
            // found, so callers test for > 0.
            var runningJob = RunningProcesses.Values.FirstOrDefault(item => item.ScheduledJobId == job.Id);
            if (runningJob != null)
                return runningJob.Id;

            var queuedJob = JobQueue.FindJobForScheduledItem(job.Id);
            if (queuedJob != null)
                return queuedJob.Id;
            
            var runningJobInfo = JobInfoPersister.GetRunningJobsForScheduledItem(job.Id).FirstOrDefault();
            return runningJobInfo?.Id ?? 0;
        }

        /// <summary>
        /// Finds the ID of a job for a scheduled item ID that is either running or queued for execution.
        /// </summary>
        /// <param name="jobId">The scheduled item ID to search for.</param>
        /// <returns>
        /// The process ID (>0) if a job is found, preferring running processes over queued jobs,
        /// or 0 if no related jobs are found.
        /// </returns>
        /// <remarks>
        /// Searches currently running processes first, then queued jobs, and finally running jobs recorded in persistence.
        /// </remarks>
        protected long FindRunningOrQueueProcess(long jobId)
        {
            // First check if the job is already running
            var runningJob = RunningProcesses.Values.FirstOrDefault(item => item.ScheduledJobId == jobId);
            if (runningJob != null)
                return runningJob.Id;

            var queuedJob = JobQueue.FindJobForScheduledItem(jobId);
            if (queuedJob != null)
                return queuedJob.Id;

            var existingJobs = JobInfoPersister.GetRunningJobsForScheduledItem(jobId);
            var existingJob = existingJobs.FirstOrDefault();
            return existingJob?.Id ?? 0;
        }

        /// <summary>
        /// Creates a new job instance based on an existing job, marking it as a rerun requiring full re-execution.
        /// </summary>
        /// <param name="jobId">The ID of the job to rerun (source job for copying configuration).</param>
        /// <param name="parentId">The parent job ID if this is part of a hierarchical job execution chain.</param>
        /// <param name="userInfo">User information for authorization and job tracking.</param>
        /// <returns>
        /// A <see cref="Response{long}"/> containing the new job ID with a <see cref="CommandResponseType.Success"/>
        /// response on success, or error information if the rerun operation failed.
        /// </returns>
        /// <remarks>
        /// Creates a new job instance with a fresh submission ID (treats it as a completely new job submission),
        /// marks it as not taken for processing, updates service identifiers, and adds it to the queue. Preserves
        /// job parameters and configuration while ensuring complete re-execution rather than resuming from previous state.
        /// </remarks>
        public override Response<long> RerunJob(long jobId, long parentId, UserInfo userInfo)
        {
            try
            {
                Host.CheckLicensing(userInfo);
                var item = JobQueue.Load(jobId);
                // Clearing Id and the submission Guid makes the queue assign a new identity, so
                // the rerun is a separate job. The resume id is cleared so it starts from scratch.
                item.Id = 0;
                item.JobSubmissionId = Guid.Empty;
                // This reset is overwritten by the parentId argument below.
                item.ParentId = 0;
                item.JobResumeId = Guid.Empty;
                item.Taken = false;
                item.UserInfo = userInfo;
                item.ParentId = parentId;
                item.ServerName = null;
                item.ScheduleItemId = 0;
                var newJobId = JobQueue.AddJob(item);
                
                RaiseEvent(ServerEventType.RerunJobQueued, userInfo);
                return new Response<long> { Result = newJobId, ResponseType = CommandResponseType.Success };
            }
            catch (Exception e)
            {
                return new Response<long>
                {
                    ErrorInfo = new ErrorInfo(e),
                    ResponseType = CommandResponseType.Error
                };
            }
        }

        /// <summary>
        /// Creates a new job instance based on an existing job, setting it up for resume capability rather than full rerun.
        /// </summary>
        /// <param name="jobId">The ID of the original job to resume from (source for loading original job data).</param>
        /// <param name="parentId">The parent job ID if this is part of a hierarchical job execution chain.</param>
        /// <param name="userInfo">User information for authorization and job tracking.</param>
        /// <returns>
        /// A <see cref="Response{long}"/> containing the new job ID with a <see cref="CommandResponseType.Success"/>
        /// response on success, or error information if the resume operation failed.
        /// </returns>
        /// <remarks>
        /// Sets the new job's <see cref="Job.JobResumeId"/> to the original job's submission ID, creates a new
        /// job instance, and marks it as not taken for processing. The actual resume data loading happens during
        /// queue execution. Ensures that the new job instance can resume processing from where the original job
        /// left off rather than starting from the beginning. Raises job resume event tracking.
        /// </remarks>
        public override Response<long> ResumeJob(long jobId, long parentId, UserInfo userInfo)
        {
            try
            {
                Host.CheckLicensing(userInfo);
                var item = JobQueue.Load(jobId);
                // The old submission id is copied before it is cleared below; after that order is
                // reversed, the resume id would be empty.
                item.JobResumeId = item.JobSubmissionId;
                item.UserInfo = userInfo;
                item.Taken = false;
                item.Id = 0;
                item.JobSubmissionId = Guid.Empty;
                item.ParentId = parentId;
                item.ServerName = null;
                item.ScheduleItemId = 0;
                var newJobId = JobQueue.AddJob(item);

                RaiseJobEvent(newJobId, item.Name, ServerEventType.ResumeJobQueued);
                return new Response<long> { Result = newJobId, ResponseType = CommandResponseType.Success };
            }
            catch (Exception e)
            {
                return new Response<long>
                {
                    ErrorInfo = new ErrorInfo(e),
                    ResponseType = CommandResponseType.Error
                };
            }
        }

        /// <summary>
        /// Executes job submission by delegating to the synchronous start method and updating event data.
        /// </summary>
        /// <param name="e">Job management event arguments containing job details and context.</param>
        /// <param name="managementEvent">Event object to populate with job metadata for tracking and auditing.</param>
        /// <returns>Response containing the job ID and submission status information from the queue manager.</returns>
        /// <remarks>
        /// This method serves as a bridge between the event-driven job submission system and the main job manager.
        /// It creates a full Job instance from the event arguments, submits it to the queue system, and populates
        /// the management event with essential job metadata including queue time, job type, preview status, and parent ID.
        /// The populated event data is used for job tracking, audit logging, and UI updates throughout the lifecycle.
        /// </remarks>
        private Response<long> StartJob(JobManagementEventArgs e, JobManagementEvent managementEvent)
        {
            var job = new Job(e.Job, Host);
            var response = StartJob(job, e.Job.UserInfo);
            SetEventData(managementEvent, job);
            return response;
        }

        /// <summary>
        /// Populates job management event with essential job metadata for comprehensive event tracking and audit logging.
        /// </summary>
        /// <param name="managementEvent">The event object to populate with job metadata and context information.</param>
        /// <param name="job">The job instance containing properties to extract and populate in the event.</param>
        /// <remarks>
        /// Transfers critical job properties to the management event including queue time, job type, preview status,
        /// and parent ID relationships. This metadata is essential for event processing, UI updates, job tracking,
        /// audit logging, and performance monitoring throughout the job lifecycle.
        /// </remarks>
        private static void SetEventData(JobManagementEvent managementEvent, Job job)
        {
            managementEvent.QueuedTime = job.QueuedTime;
            managementEvent.JobType = job.TransferJobType;
            managementEvent.IsPreview = job.IsPreview;
            managementEvent.ParentId = job.ParentId;
        }

        /// <summary>
        /// Finds a running process by its ID from the concurrent process collection.
        /// </summary>
        /// <param name="processId">The unique identifier of the process to find.</param>
        /// <returns>
        /// The matching <see cref="IProcess"/> if found, or null if no process with the specified ID is currently running.
        /// </returns>
        /// <remarks>
        /// Uses thread-safe concurrent collection access for reliable process discovery and works with any running
        /// process types, including main jobs, child jobs, sub jobs, and background processes.
        /// </remarks>
        protected override IProcess GetRunningProcess(long processId)
        {
            if (!RunningProcesses.TryGetValue(processId, out IProcess value))
                return null;
            return value;
        }

        /// <summary>
        /// Gets the status of a job by its process ID, retrieving cached status information for optimal performance.
        /// </summary>
        /// <param name="processId">The unique identifier of the process whose status is needed.</param>
        /// <returns>The current <see cref="JobStatus"/> of the specified process.</returns>
        /// <remarks>
        /// Uses the <see cref="JobInfoShortCache"/> for optimal performance when checking job status.
        /// </remarks>
        public override JobStatus GetJobStatus(long processId)
        {
            return JobInfoShortCache.GetJobStatus(processId);
        }

        /// <summary>
        /// Retrieves comprehensive error information for a specific job process.
        /// </summary>
        /// <param name="processId">The unique identifier of the process whose error information is needed.</param>
        /// <returns>
        /// An <see cref="ErrorInfo"/> object containing detailed error information, stack traces, and exception details
        /// for the specified process, or null if no error information is available.
        /// </returns>
        /// <remarks>
        /// Used for troubleshooting failed jobs, providing diagnostic information for support teams,
        /// and detailed error analysis. Queries the persistence layer for stored error details collected during execution.
        /// Return value may be null for jobs that completed successfully or have not yet encountered errors.
        /// </remarks>
        public override ErrorInfo GetJobErrorInfo(long processId)
        {
            return JobInfoPersister.GetJobErrorInfo(processId);
        }

        /// <summary>
        /// Retrieves optimized job information for multiple jobs using cached data for maximum performance.
        /// </summary>
        /// <param name="processIds">Array of unique identifiers for the jobs whose information is needed.</param>
        /// <returns>
        /// Array of <see cref="JobInfoShort"/> objects containing condensed job information for each requested process.
        /// The array order and length correspond to the input array parameter.
        /// </returns>
        /// <remarks>
        /// Uses the job info cache for significantly improved performance compared to individual queries.
        /// Array indices correspond to the input array parameter order.
        /// </remarks>
        public override JobInfoShort[] GetJobInfosShort(long[] processIds)
        {
            return JobInfoShortCache.Get(processIds);
        }

        /// <summary>
        /// Retrieves visual monitoring information for a specific job process, including visual state and layout data.
        /// </summary>
        /// <param name="processId">The unique identifier of the process whose visual monitoring information is needed.</param>
        /// <returns>
        /// A <see cref="Response{T}"/> containing <see cref="VisualMonitorDocumentInfo"/> with the visual monitoring data,
        /// or error information if the job is not found or loading fails.
        /// </returns>
        /// <remarks>
        /// Loads visual monitoring information from the database, including visual state data, layout information,
        /// and execution metadata for the specified job. Returns null result if the job is not found or no visual
        /// information is available for the process.
        /// </remarks>
        public override Response<VisualMonitorDocumentInfo> GetJobVisualMonitoringInfo(long processId)
        {
            try
            {
                var result = JobInfoPersister.LoadVisualMonitorDocumentInfo(processId);
                return new Response<VisualMonitorDocumentInfo>{ Result = result };
            }
            catch (Exception exception)
            {
                return new Response<VisualMonitorDocumentInfo>{ ErrorInfo = new ErrorInfo(exception) };
            }
        }

        /// <summary>
        /// Retrieves detailed monitoring information for a specific job process and returns it in the standard response format.
        /// </summary>
        /// <param name="requestInfo">The monitoring request containing process ID and filter criteria.</param>
        /// <returns>
        /// A <see cref="Response{JobMonitoringInfoBase}"/> containing <see cref="JobMonitoringInfoBase"/> with detailed job information,
        /// or error information if the job is not found or monitoring fails.
        /// </returns>
        /// <remarks>
        /// For running processes, GetLocalMonitoringInfo updates the monitoring info with the latest progress information.
        /// For non-running processes, loads monitoring information directly from persistence storage.
        /// </remarks>
        public override Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            var response = new Response<JobMonitoringInfoBase>();
            try
            {
                //If processId is a valid number then check if it is running
                if (RunningProcesses.TryGetValue(requestInfo.ProcessId, out var process) &&
                    process.Status == JobStatus.Running)
                {
                    // If the job is running on this server, return the monitoring info of the running process
                    return GetLocalMonitoringInfo(requestInfo, process);
                }

                if (requestInfo.ProcessId > 0)
                {
                    // Check if the job is running on any other server
                    var jobInfo = JobInfoPersister.Load(requestInfo.ProcessId);
                    // When the job runs elsewhere, a monitoring request is posted for its server;
                    // this call still returns the persisted data.
                    if (jobInfo.Status == JobStatus.Running.ToString())
                    {
                        Host.AddServerRequest(
                            new ServerRequest
                            {
                                JobId = requestInfo.ProcessId,
                                SessionId = requestInfo.SessionId,
                                UserId = requestInfo.UserInfo?.FullUserName,
                                ServerName = jobInfo.ServerName,
                                RequestType = ServerRequestType.MonitoringInfo
                            });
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
        /// Retrieves and formats monitoring information for a job that is currently running locally on this server.
        /// </summary>
        /// <param name="request">The monitoring request containing filter criteria and user permissions.</param>
        /// <param name="process">The currently running process object to retrieve information from.</param>
        /// <returns>
        /// A <see cref="Response{JobMonitoringInfoBase}"/> containing the processed monitoring information with trace data,
        /// or error information if processing fails.
        /// </returns>
        /// <remarks>
        /// Updates the monitoring information data before retrieval, loads associated trace items according to the filter
        /// criteria, and returns a response containing both the job details and associated trace history for display.
        /// </remarks>
        private Response<JobMonitoringInfoBase> GetLocalMonitoringInfo(MonitoringRequestInfo request, IProcess process)
        {
            var response = new Response<JobMonitoringInfoBase>();
            try
            {
                process.UpdateMonitoringInfo(false);

                var monitoring = (JobMonitoringInfoBase)process.GetMonitoringInfoCopy(request);
                response.Result = monitoring;
                LoadTraceItems(monitoring, request.TraceFilter);
                response.ResponseType = CommandResponseType.Success;
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
                response.ResponseType = CommandResponseType.Error;
            }
            return response;
        }

        /// <summary>
        /// Loads monitoring information from the database for jobs that are no longer running.
        /// </summary>
        /// <param name="processId">The unique identifier of the process to load monitoring information for.</param>
        /// <returns>The <see cref="JobMonitoringInfoBase"/> containing historical job details and execution information.</returns>
        /// <remarks>
        /// Performs retry logic (up to 5 attempts) to handle transient database access issues.
        /// Updates the monitoring info status from persisted string format to enum format for consistency.
        /// Used for completed jobs, failed jobs, or any job not currently in memory.
        /// </remarks>
        private JobMonitoringInfoBase LoadMonitoringInfo(long processId)
        {
            JobInfo jobInfo = null;
            try
            {
                // Up to 5 tries, 50 ms apart, so a missing record costs about 250 ms of blocking
                // before it fails.
                for (int i = 0; i < 5 && jobInfo == null; i++) // Retry loop to handle possible transient access issues.
                {
                    jobInfo = JobInfoPersister.Load(processId, false);
                    if (jobInfo != null) break; // Break when loaded
                    System.Threading.Thread.Sleep(50);
                }
                // A record that is still missing becomes a TransferException, so
                // GetNonRunningProcess returns it as a failure response.
                if (jobInfo == null) throw new TransferException(string.Format(Messages.JobInfoP0NotFound.Text, processId));
                // The status is persisted as a description string and is mapped back to the enum
                // here.
                jobInfo.MonitoringInfo.Status = (JobStatus)EnumProcessor.GetValueForDescription(typeof(JobStatus), jobInfo.Status);
                return jobInfo.MonitoringInfo;
            }
            catch (CPException cpException)
            {
                throw new TransferException(cpException.Message, cpException);
            }
        }
        
        /// <summary>
        /// Retrieves monitoring information for a job that is not currently running, either by loading from persistence or creating a default response.
        /// </summary>
        /// <param name="processId">The unique identifier of the process to retrieve information for.</param>
        /// <param name="filter">The trace item filter to apply when loading associated trace items.</param>
        /// <returns>A <see cref="Response{JobMonitoringInfoBase}"/> with monitoring information and trace data.</returns>
        /// <remarks>
        /// Serves as the final fallback for monitoring requests when jobs are not running locally.
        /// Handles TransferException instances by setting them as failure responses with error details.
        /// Returns default monitoring information when processId is not positive.
        /// </remarks>
        protected Response<JobMonitoringInfoBase> GetNonRunningProcess(long processId, TraceItemFilter filter )
        {
            var response = new Response<JobMonitoringInfoBase>();
            try
            {
                // An id of 0 or less returns an empty monitoring object bound to this host rather
                // than an error.
                if (processId > 0)
                {
                    response.Result = LoadMonitoringInfo(processId);
                    if (response.Result == null)
                    {
                        throw new TransferException(string.Format(Messages.JobP0NotFound.Text, processId));
                    }
                }
                else
                {
                    response.Result = new JobMonitoringInfo
                    {
                        Host = Host
                    };
                }

                LoadTraceItems(response.Result, filter);
                response.ResponseType = CommandResponseType.Success;
                
                return response;
            }
            catch (TransferException exception)
            {
                response.ResponseType = CommandResponseType.Error;
                response.ErrorInfo = new ErrorInfo(exception);
                return response;
            }            
        }

        /// <summary>
        /// Handles server component termination by safely stopping all running processes.
        /// </summary>
        /// <remarks>
        /// Iterates through all currently running processes and terminates them individually with error handling
        /// that prevents termination failures from stopping the overall termination sequence. Raises a running process count
        /// update event after each process is handled, and ensures all running jobs are stopped during
        /// server shutdown.
        /// </remarks>
        protected override void OnTerminate()
        {
            // The keys are copied to an array so removal during the loop does not change the
            // enumerated collection.
            foreach (var item in RunningProcesses.Keys.ToArray())
            {
                try
                {
                    // Each process is removed before it is terminated, so a failure on one neither
                    // keeps it tracked nor stops the rest.
                    RunningProcesses.TryRemove(item, out var process);
                    TerminateProcess(process);
                }
                catch (Exception)
                {
                    // ignore
                }
                finally
                {
                    JaldaLinContext.EventManager.RaiseEvent(new RunningProcessesUpdatedEvent(RunningProcesses.Count, Host.Name));
                }
            }
        }
            
        /// <summary>Unsubscribes from job management events defined in the <see cref="IJobManagement"/> interface.</summary>
        protected virtual void UnSubJobManagement()
        {
            Host.ManageJob -= host_ManageJob;
            Host.ManageJobAsync -= host_ManageJobAsync;
        }

        /// <summary>Handles proper disposal of resources during server component shutdown.</summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing) return;

            UnSubJobManagement();
            
            base.Dispose(true);
        }
        
        private async Task host_ManageJobAsync(object sender, JobManagementEventArgs e)
        {
            await ManageJobAsync(e);
        }
        
        private void host_ManageJob(object sender, JobManagementEventArgs e)
        {
            ManageJob(e);
        }
        
        /// <summary>
        /// Subscribes to job management events defined in the <see cref="IJobManagement"/> interface.
        /// </summary>
        /// <remarks>
        /// Sets up event subscriptions to coordinate job lifecycle management across server component hosts,
        /// enabling cross-component job management and coordination through event-driven communication patterns.
        /// This allows for centralized job management while maintaining decoupled components.
        /// </remarks>
        protected virtual void SubscribeJobManagement()
        {
            Host.ManageJob += host_ManageJob;
            Host.ManageJobAsync += host_ManageJobAsync;
        }

        #region ServerComponent Members

        /// <summary>
        /// Returns comprehensive status information including current job counts for running and queued processes.
        /// </summary>
        /// <returns>
        /// A <see cref="ServerComponentStatusInfo"/> containing status information, process counts,
        /// component health, and operational metrics suitable for monitoring.
        /// </returns>
        /// <remarks>
        /// Values include RunningCount for active processes and QueuedCount for waiting jobs.
        /// Used by monitoring systems to track performance and health.
        /// </remarks>
        public override ServerComponentStatusInfo GetStatusInfo()
        {
            var st = base.GetStatusInfo();
            st.AddValue("RunningCount", RunningCount, DataType.Integer);
            st.AddValue("QueuedCount", QueuedCount, DataType.Integer);
            return st;
        }
        #endregion
        
        /// <summary>
        /// Stops a job process by process ID from either the queue or running processes.
        /// </summary>
        /// <param name="processId">The unique identifier of the process to stop.</param>
        /// <param name="userInfo">User information for authorization checks. May be null for system operations.</param>
        /// <returns>
        /// A <see cref="Response{long}"/> containing the process ID with a <see cref="CommandResponseType.Success"/> response
        /// on success, or error information if the stop operation failed due to a missing process or other errors.
        /// </returns>
        /// <remarks>
        /// First attempts to remove the job from the queue if it hasn't started yet. If not found in the queue,
        /// checks whether the job is currently running and reports an error if it is neither queued nor running.
        /// </remarks>
        public override Response<long> StopProcess(long processId, UserInfo userInfo)
        {
            var response = new Response<long>();
            try
            {
                //need special handling while removing the jobs
                if (!JobQueue.TryDequeue(processId, out JobQueueItem queuedItem))
                {
                    var runningProcess = GetRunningProcess(processId);
                    if (runningProcess == null)
                    {
                        throw new ProcessNotFoundException(
                            string.Format(Messages.JobP0IsNotCurrentlyRunningOrQueued.Text, processId));
                    }
                    TerminateProcess(runningProcess);
                }
                else
                {
                    TerminateQueuedProcess(queuedItem);
                }
                
                response.ResponseType = CommandResponseType.Success;
            }
            catch (Exception exception)
            {
                ServerCommandResponseMethods.SetError(response, exception);
            }
            return response;
        }

        /// <summary>
        /// Changes the execution priority of a queued job.
        /// </summary>
        /// <param name="jobId">The unique identifier of the job whose priority should be changed.</param>
        /// <param name="newPriority">The new priority level for the job.</param>
        /// <returns>
        /// A <see cref="Response{int}"/> containing the number of jobs affected by the priority change,
        /// or error information if the operation failed.
        /// </returns>
        /// <remarks>
        /// Changes the priority of queued jobs that have not yet started execution. Jobs move to their new
        /// position in the queue based on their updated priority level. Only affects jobs in the queue;
        /// running jobs are not impacted by priority changes.
        /// </remarks>
        public override Response<int> ChangeJobPriority(long jobId, JobPriority newPriority)
        {
            var response = new Response<int>();

            try
            {
                // The result is the number of queued jobs changed. ResponseType is not set to
                // Success on this path.
                int result = JobQueue.ChangeJobPriority(new long[] { jobId },
                                                             newPriority);
                response.Result = result;
            }
            catch (Exception ex)
            {
                response.ErrorInfo = new ErrorInfo(ex);
                response.ResponseType = CommandResponseType.Error;
            }

            return response;
        }

        protected virtual void StartProcessAsync(JobQueueItem item)
        {
            // The start runs on the thread pool and observes the master cancellation token. If the
            // token is already cancelled, the delegate never runs and the pending slot taken by
            // the caller is not released by StartQueuedProcess.
            Task.Run(() =>
            {
                StartQueuedProcess(item);
            }, JaldaLinContext.MasterCancellationToken.Token);
        }
        
        /// <summary>
        /// Starts the next queued child job if one is available.
        /// </summary>
        /// <remarks>
        /// This method is called when a job completes to potentially start queued child jobs, implementing
        /// the job queue's hierarchical execution continuation mechanism. Increments the pending count and
        /// starts the child job asynchronously.
        /// </remarks>
        protected virtual void StartChildrenOfRunningProcesses()
        {
            //Do not use IsMaxProcessCountReached. It uses ReadOnlyCollection<string, IProcess> -
            //this.runningJobs.Keys for count, and locking is needed to get correct value
            JobQueueItem info = JobQueue.GetQueueChild();
            if (info != null)
            {
                // The pending slot is taken here, before the asynchronous start, so concurrency
                // checks count this child while it is being created. StartQueuedProcess must
                // release it on every path.
                Interlocked.Increment(ref PendingCount);
                JaldaLinContext.EventManager.RaiseEvent(new PendingCountUpdatedEvent(PendingCount, Host.Name));
                StartProcessAsync(info);
            }
        }

        /// <summary>
        /// Thread-safe dictionary for tracking running job processes with concurrent access operations.
        /// </summary>
        /// <remarks>
        /// Extends <see cref="ConcurrentDictionary{long, IProcess}"/> to provide thread-safe job process management.
        /// Automatically raises running process count update events when processes are added or removed,
        /// enabling real-time monitoring of system activity and job load without manual event handling.
        /// </remarks>
        protected class ConcurrentProcessDictionary : ConcurrentDictionary<long, IProcess>
        {
            private readonly IServerComponentHost host;

            public ConcurrentProcessDictionary(IServerComponentHost host)
            {
                this.host = host;
            }
            /// <summary>
            /// These members hide the base members with new, so the count event fires only when
            /// they are called through this type; calls through a ConcurrentDictionary or
            /// IDictionary reference skip it.
            /// </summary>
            public new bool TryAdd(long key, IProcess value)
            {
                var isAdded = base.TryAdd(key, value);
                if (isAdded)
                {
                    RaiseCountChangedEvent();
                }

                return isAdded;
            }

            public new bool TryRemove(long key, out IProcess value)
            {
                var isRemoved = base.TryRemove(key, out value);
                if (isRemoved)
                {
                    RaiseCountChangedEvent();
                }

                return isRemoved;
            }
            public new IProcess AddOrUpdate(long key, IProcess addValue, Func<long, IProcess, IProcess> updateValueFactory)
            {
                var result = base.AddOrUpdate(key, addValue, updateValueFactory);
                RaiseCountChangedEvent();
                return result;
            }
            public new IProcess GetOrAdd(long key, IProcess value)
            {
                // The event fires even when GetOrAdd returns an existing entry and the count is
                // unchanged.
                var result = base.GetOrAdd(key, value);
                RaiseCountChangedEvent();
                return result;
            }

            public new IProcess this[long key]
            {
                get => base[key];
                set
                {
                    base[key] = value;
                    RaiseCountChangedEvent();
                }
            }

            public new void Clear()
            {
                base.Clear();
                RaiseCountChangedEvent();
            }
            private void RaiseCountChangedEvent()
            {
                JaldaLinContext.EventManager.RaiseEvent(new RunningProcessesUpdatedEvent(Count, host.Name));
            }
        }

    }
}
