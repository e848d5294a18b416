/*
 * Job manager for the multitenant data stack service type that sends jobs through a message bus
 * instead of polling the database. StartJob writes a queue row and then publishes a start message
 * on a background task. A publish failure or a 30-second timeout marks the job as failed, and also
 * terminates the parent when the queue item is a child. Termination goes through Terminate, which
 * handles three cases: hibernated AI jobs, jobs whose recorded worker is still alive, and jobs
 * with no live worker. Monitoring requests for running jobs are queued as server requests
 * addressed to the job's server.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events.ServerEvents;
using Selmerel.Oql;
using Selmerel.Persistence;
using static Selmerel.Core.JaldaLinContext;
using Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// This attribute ties the manager to the data stack product type; the worker subclass below
    /// declares the client type instead.
    /// </summary>
    [AllowedOnServiceType(new[] { Selmerel.Core.ProductType.SELMEREL_DATA_STACK })]
    internal class ServerComponentJobManagerMultitenant
        : ServerComponentJobManager
    {
        public ServerComponentJobManagerMultitenant(IServerComponentHost host) : base(host)
        {
        }

        // Returns false so the base pulse is not used for this manager; together with the empty
        // PollJobs, jobs reach workers only through published messages.
        protected override bool ShouldPulse => false;

        protected override void PollJobs()
        {
            // Multitenant uses message queue polling, not database polling
        }

        // A positive value from FindRunningOrQueueProcess counts as a hit; zero or a negative
        // value means the scheduled job is neither queued nor running.
        public override bool IsQueuedOrRunning(long scheduledId)
        {
            return FindRunningOrQueueProcess(scheduledId) > 0;
        }

        public override Response<long> StartJob(Job job, UserInfo userInfo)
        {
            JobQueueItem item = null;

            // A skipped start returns Result 0 and publishes nothing, so callers get 0 instead of
            // a job id.
            if (job.SkipIfRunning && IsQueuedOrRunning(job.ScheduledJobId))
            {
                return new Response<long> { Result = 0 };
            }

            // A database failure on insert is raised as a JobExceptionEvent and not rethrown, so
            // item stays null and the publish below still runs.
            try
            {
                item = JobQueue.InsertJobItem(job, userInfo);
                job.UserInfo = userInfo;
            }
            catch(DbProviderException ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new JobExceptionEvent(ex));
            }

            // If the insert returned an item with Id 42, 42 is published and returned; if the
            // insert failed, job.Id is used, and a 0 there later sends failures to a fault event
            // instead of a status update.
            var jobId = item?.Id ?? job.Id;
            
            // Fire-and-forget publish with exception handling, moving to different thread
            _ = Task.Run(() => PublishWithFailureHandling(jobId, item));
            
            // Return response after database operations
            return new Response<long> { Result = jobId };
        }

        // Publishes StartJobQueueMessage with the tenant's auth token and user, raises a success
        // event, and turns any exception into an ErrorInfo for HandleFailure.
        private async Task PublishWithFailureHandling(long jobId, JobQueueItem item = null)
        {
            try
            {
                // The pipe stamps TenantName and JobId headers onto the publish context, alongside
                // the same values carried in the message body.
                var sendContext = MassTransit.Pipe.Execute<MassTransit.PublishContext<StartJobQueueMessage>>(ctx =>
                {
                    ctx.Headers.Set("TenantName", Host.Name);
                    ctx.Headers.Set("JobId", jobId);
                });
                
                // The token cancels the publish after 30 seconds; that cancellation is caught
                // below as OperationCanceledException and gets its own timeout message.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var message = new StartJobQueueMessage(jobId, Host.Name, TenantContext.AuthToken, TenantContext.User);
                await MassTransitBus.Publish(message, sendContext, cts.Token);
                
                JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(jobId, "Message sent to queue successfully.")
                {
                    TenantName = Host.Name
                });
            }
            catch (Exception ex)
            {
                // A timeout becomes a plain message; any other exception keeps its details and is
                // flagged IsUnhandledException.
                var error = ex is OperationCanceledException 
                    ? new ErrorInfo("Could not send message to queue within 30 seconds.")
                    : new ErrorInfo(ex) { IsUnhandledException = true };
                    
                HandleFailure(jobId, error, item);
            }
        }

        // Same flow as PublishWithFailureHandling, but it publishes StartNonJobQueueMessage.
        private async Task PublishNonJobWithFailureHandling(long jobId, JobQueueItem item = null)
        {
            try
            {
                var sendContext = MassTransit.Pipe.Execute<MassTransit.PublishContext<StartNonJobQueueMessage>>(ctx =>
                {
                    ctx.Headers.Set("TenantName", Host.Name);
                    ctx.Headers.Set("JobId", jobId);
                });
                
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var message = new StartNonJobQueueMessage(jobId, Host.Name, TenantContext.AuthToken, TenantContext.User);
                await MassTransitBus.Publish(message, sendContext, cts.Token);
                
                JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(jobId, "Message sent to queue successfully.")
                {
                    TenantName = Host.Name
                });
            }
            catch (Exception ex)
            {
                var error = ex is OperationCanceledException 
                    ? new ErrorInfo("Could not send message to queue within 30 seconds.")
                    : new ErrorInfo(ex) { IsUnhandledException = true };
                    
                HandleFailure(jobId, error, item);
            }
        }

        // The base termination runs only when the process is found among running processes; a
        // child process then also brings its parent down with TerminatedDueToError status, using
        // the child's UserInfo.
        protected override void TerminateProcessAsync(long processId)
        {
            var process = GetRunningProcess(processId);
            if (process != null)
            {
                base.TerminateProcessAsync(processId);

                // if job is child, we have to terminate it with parent hence publishing message to its worker.
                if (process.ParentId > 0)
                {
                    TerminateProcessDueToError(process.ParentId, process.Job.UserInfo);
                }
            }
        }

        // The parent of a child item is terminated first. A positive jobId then gets a failed
        // status and returns. Only when there is no job id to update is a MassTransitFaultEvent
        // raised instead.
        private void HandleFailure(long jobId, ErrorInfo error, JobQueueItem item = null)
        {
            if (item?.ParentId > 0)
            {
                TerminateProcessDueToError(item.ParentId, item.UserInfo);
            }

            if (jobId > 0)
            {
                UpdateJobStatusToFailed(jobId, error);
                return;
            }

            JaldaLinContext.EventManager.RaiseEvent(new MassTransitFaultEvent(error));
        }

        // If no job info exists for the id, nothing is written. Otherwise the status, error and an
        // error trace item are set on the loaded record, and the record is saved through a newly
        // opened connection.
        private void UpdateJobStatusToFailed(long jobId, ErrorInfo errorInfo)
        {
            var jobPersister = new JobInfoPersister(Host);
            var jobInfo = jobPersister.GetJobInfoById(jobId);

            if (jobInfo == null) return;

            jobInfo.Status = JobStatus.TerminatedDueToError.GetDescription();
            jobInfo.ErrorInfo = errorInfo;

            var traceItem = new TraceItem(errorInfo.Message, TraceSeverity.Error);

            // The existing monitoring info is wrapped in a new JobMonitoringInfo so the trace item
            // can be appended before it is assigned back.
            var monitoringInfo = new JobMonitoringInfo(jobInfo.MonitoringInfo);
            monitoringInfo.TraceItems.Add(traceItem);

            jobInfo.MonitoringInfo = monitoringInfo;

            using var conn = Host.DbInfo.CreateAndOpenConnection();
            var persister = new JobInfoPersisterWithParams(Host.DbInfo);
            persister.Update(jobInfo, conn);
        }

        // Checks licensing, inserts a rerun queue item and publishes its start message. Any
        // exception, including a licensing failure, comes back as an Error response instead of
        // being thrown.
        [IsListenerServer]
        public override Response<long> RerunJob(long jobId, long parentId, UserInfo userInfo)
        {
            try
            {
                Host.CheckLicensing(userInfo);
                var jobQueueItem = BuildJobItemForRerun(jobId, parentId, userInfo);
                JobQueue.InsertJobItem(jobQueueItem);

                // The message carries the job's id (jobQueueItem.Job.Id), while the response
                // returns the queue item's id.
                var message = new StartJobQueueMessage(
                    jobQueueItem.Job.Id,
                    Host.Name,
                    TenantContext.AuthToken,
                    TenantContext.User);

                MassTransitBus.Publish(message);
                return new Response<long> { Result = jobQueueItem.Id };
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

        [IsListenerServer]
        public override Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
        {
            var result = new Response<JobMonitoringInfoBase>();

            try
            {
                // A ProcessId of 0 skips the lookup. For a running job, a MonitoringInfo server
                // request is queued for the server named on the job. In every case the stored data
                // from GetNonRunningProcess is returned.
                if (requestInfo.ProcessId > 0)
                {
                    var job = JobInfoPersister.Load(requestInfo.ProcessId);
                    if (job.Status == JobStatus.Running.ToString())
                    {
                        Host.AddServerRequest(new ServerRequest
                        {
                            JobId = requestInfo.ProcessId,
                            SessionId = requestInfo.SessionId,
                            UserId = requestInfo.UserInfo?.FullUserName,
                            ServerName = job.ServerName,
                            RequestType = ServerRequestType.MonitoringInfo
                        });
                        //take job with requested id and insert into serverrequest queue, where processId is job Id
                    }
                }

                return GetNonRunningProcess(requestInfo.ProcessId, requestInfo.TraceFilter);
            }
            catch (Exception ex)
            {
                result.ErrorInfo = new ErrorInfo(ex) { IsUnhandledException = true };
                return result;
            }
        }

        // User aborts go through the shared Terminate path with AbortedByUser status and a
        // user-termination message.
        public override Response<long> TerminateProcess(long processId, UserInfo userInfo)
        {
            return Terminate(processId, userInfo, JobStatus.AbortedByUser,
                "Job {0} terminated by user {1}.");
        }
        
        // Used when a child's failure must bring down its parent; it records TerminatedDueToError
        // status.
        private Response<long> TerminateProcessDueToError(long processId, UserInfo userInfo)
        {
            return Terminate(processId, userInfo, JobStatus.TerminatedDueToError,
                "Job {0} terminated due to error by user {1}.");
        }

        // Returns false and leaves the response untouched unless the job is Hibernated. A
        // hibernated job is always set to AbortedByUser in both the queue and the job info,
        // whichever status the caller asked for. A failed session delete is reported but does not
        // stop the termination.
        private bool TryTerminateHibernatedAiJob(long processId, UserInfo userInfo, Response<long> response)
        {
            var status = JobInfoPersister.GetJobStatus(processId);
            if (status != JobStatus.Hibernated)
                return false;

            JobQueue.UpdateJobStatus(processId, JobStatus.AbortedByUser);
            JobInfoPersister.UpdateStatus(processId, JobStatus.AbortedByUser);

            try
            {
                var persister = new AiHibernatedSessionPersister(Host);
                if (persister.SessionExists(processId))
                    persister.DeleteSession(processId);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }

            var jobInfo = new JobInfoPersister(Host).GetJobInfoById(processId);
            // A missing job info record makes the cast yield null, so the trace uses the name
            // "Unknown".
            var jobName = ((PersistableBase)jobInfo)?.Name ?? "Unknown";
            WriteTerminationTrace(processId, jobName);

            response.ResponseType = CommandResponseType.Success;
            RaiseEvent(new ServerEvent
            {
                Message = $"Hibernated AI job {processId} terminated by user {userInfo.FullUserName}.",
                Severity = ServerEventSeverity.Info
            });

            return true;
        }

        // Trace-write failures are reported as error events, so termination never fails because of
        // tracing.
        private void WriteTerminationTrace(long jobId, string jobName)
        {
            try
            {
                var message = $"{jobName} : Job Id {jobId} Job terminated by user.";
                var traceItem = new TraceItem(message, TraceSeverity.Error)
                {
                    TraceEvent = TraceEvent.Message_Job,
                    JobId = jobId,
                    ServerName = ServerNameResolver.MachineNameWithPort
                };
                Host.JobTraceWriter.Write(traceItem);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        // A null userInfo falls back to the current user, and Result is always processId. Success
        // is set only after every step completes. Any exception is raised as an error event and
        // copied into the response, so the method never throws.
        private Response<long> Terminate(long processId, UserInfo userInfo,
     JobStatus status, string messageTemplate)
        {
            userInfo ??= UserInfo.CurrentUser;
            var response = new Response<long> { Result = processId };
            
            try
            {
                VerifyTerminationPermission(processId, userInfo);

                if (TryTerminateHibernatedAiJob(processId, userInfo, response))
                    return response;

                // With a live worker, termination is sent to that worker and the queue moves on to
                // the next job. Without one, no worker will act, so the status is written here
                // directly and the running-job slot is released.
                if (IsJobWithAnAliveWorker(processId))
                {
                    HandleJobQueue(processId);
                    SendTerminateProcessMessage(processId);
                }
                else
                {
                    // The cache key is read before the status updates and then used for the slot
                    // release.
                    var runningJobsCacheKey = TenantContext.RunningJobsCacheKey;
                    JobQueue.UpdateJobStatus(processId, status);
                    JobInfoPersister.UpdateStatus(processId, status);

                    // Release job slot using CacheService directly
                    var cacheService = new RedisJobCacheService(CacheService);
                    cacheService.ReleaseJobSlotAsync(runningJobsCacheKey, processId);

                    PublishEvent(processId, $"Decremented job count for '{TenantContext.TenantName}' after job termination");
                }

                response.ResponseType = CommandResponseType.Success;
                // With processId 17, the user template produces "Job 17 terminated by user "
                // followed by the user's FullUserName.
                var message = string.Format(messageTemplate, processId, userInfo.FullUserName);
                RaiseEvent(new ServerEvent
                {
                    Message = message,
                    Severity = ServerEventSeverity.Info
                });
            }
            catch (Exception ex)
            {
                RaiseEventWithMessage($"Job history deleted by user {userInfo?.UserName}", new ErrorInfo(ex));
                ServerCommandResponseMethods.SetError(response, ex);
            }
            
            return response;
        }

        // An empty or null worker name on the job means no live worker. Otherwise the name is
        // matched case-insensitively against the alive workers listed in the tenant database.
        private bool IsJobWithAnAliveWorker(long processId)
        {
            var workerName = JobInfoPersister.GetJobWorkerName(processId);
            if (string.IsNullOrEmpty(workerName))
                return false;

            var serviceInfoPersister = new ServiceInfoPersister(MultitenantConfig.TenantDbInfo);
            var aliveWorkers = serviceInfoPersister.GetAliveWorkers();

            return aliveWorkers.Any(w =>
                w.Name.Equals(workerName, StringComparison.OrdinalIgnoreCase));
        }

        // Publishes a termination message for the job's worker, keyed by process id and host name.
        private void SendTerminateProcessMessage(long processId)
        {
            var message = new JobTerminationQueueMessage(processId, Host.Name);
            MassTransitBus.Publish(message);
        }

        // In a cloud deployment the terminated job's slot is released first, and the new count is
        // written to the console. The oldest untaken job is then published, so the freed capacity
        // goes to waiting work. An empty queue only raises an event.
        private void HandleJobQueue(long processId)
        {
            if (IsCloudDeployment)
            {
                var cacheService = new RedisJobCacheService(CacheService);
                cacheService.ReleaseJobSlotAsync(TenantContext.RunningJobsCacheKey, processId);
                var currentCount = CacheService.GetCounterValueAsync(TenantContext.RunningJobsCacheKey).GetAwaiter().GetResult();
                Console.WriteLine($"[{DateTime.UtcNow:O}] Job Terminated, Decremented job count for tenant '{TenantContext.TenantName}' to {currentCount}");
            }

            var jobQueuePersister = new JobQueuePersister(Host);
            var job = jobQueuePersister.GetOldestUnTakenJob();

            if (job == null)
            {
                PublishEvent(processId, $"No untaken job found for tenant '{TenantContext.TenantName}'");
                return;
            }

            // Log the fetched job
            PublishEvent(processId, $"Fetched job: ID = {job.Id}, Group = {job.JobGroup}");

            // Non-blocking message publish
            PublishWithFailureHandling(job.Id, job);
        }

        // Wraps the message in a JobManagementEvent for the given job id and raises it.
        private void PublishEvent(long jobId, string message, Selmerel.Events.EventVerbosity verbosity = Selmerel.Events.EventVerbosity.Debug)
        {
            var jobManagementEvent = new JobManagementEvent(jobId, message);
            JaldaLinContext.EventManager.RaiseEvent(jobManagementEvent);
        }
    }
}
