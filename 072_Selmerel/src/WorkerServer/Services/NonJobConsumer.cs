/*
 * Consumes queue messages that start a non-job on a worker. Each message names a tenant and a job
 * id. The consumer loads the queue item from the tenant's database, records this worker for the
 * job in the Redis job cache and starts the job on the tenant host. It then waits on a completion
 * source attached to the job, so the message stays in flight until that source completes.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.MessageQueue;
using MassTransit;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;

namespace Selmerel.WorkerServer.Services
{
    public class NonJobConsumer : IConsumer<StartNonJobQueueMessage>
    {
        IProvidesHost tenantService;
        public NonJobConsumer(IProvidesHost tenantService)
        {
            this.tenantService = tenantService;
        }

        public async Task Consume(ConsumeContext<StartNonJobQueueMessage> context)
        {
            var msg = context.Message;
            var correlation = context.MessageId?.ToString();
            // Uses the Service Bus delivery count when that transport's context is present, and
            // otherwise MassTransit's redelivery count; the value is only logged.
            var deliveryCount = context.TryGetPayload<ServiceBusMessageContext>(out var sbContext)
                ? sbContext.DeliveryCount
                : context.GetRedeliveryCount();
            PublishEvent(correlation, msg.JobId, $"Received non-job message. Retry attempt: {context.GetRetryAttempt()}. Redelivery count: {deliveryCount}");

            // A zero job id is reported as an error event and aborts the message by throwing.
            if (msg.JobId == 0)
            {
                JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(0, "Job ID is not set in the non-job message."){ MessageId = correlation, Verbosity = EventVerbosity.Error });
                throw new JobAbortException("Job ID is not set in the non-job message.");
            }

            var host = tenantService.GetHost(msg.TenantName);
            PublishEvent(correlation, msg.JobId, $"Getting host for tenant {msg.TenantName}");
            var job = LoadJob(msg.JobId, host);
            // A job already taken by another worker is acknowledged without running; a missing
            // queue item throws inside LoadJob instead.
            if (job == null)
            {
                return;
            }

            PublishEvent(correlation, msg.JobId, $"Loaded job message for host {host.Name}");
            // Consume awaits this source below, so it returns only once something completes,
            // faults or cancels it.
            var tcs = new TaskCompletionSource<bool>();
            job.TaskCompletionSourceObject = tcs;

            var jobRedisCache = new RedisJobCacheService(JaldaLinContext.CacheService);
            jobRedisCache.SetWorker(new Selmerel.Transfer.JobId(msg.JobId, host.Name), JaldaLinContext.ServiceName);

            var key = TenantContext.RunningJobsCacheKey;
            var runningJobsCountLimit = host.LicenseManager.MaxConcurrentJobs;

            // The running-jobs counter is read and logged against the license limit; neither value
            // is used beyond this event.
            var currRunningJobs = await JaldaLinContext.CacheService.GetCounterValueAsync(key);
            var currRunningJobsCount = currRunningJobs;
            PublishEvent(correlation, msg.JobId, $"[{DateTime.UtcNow:O}] Non-Job {job.Id}: Running jobs count is now {currRunningJobsCount}/{runningJobsCountLimit}");

            try
            {
                job.Host = host;

                PublishEvent(job.JobGroup, job.Id, $"Starting non-job {job.Id} via queue message");
                host.StartJobViaQueueMessage(job);
                PublishEvent(job.JobGroup, job.Id, $"Waiting for non-job {job.Id} to complete");
                await tcs.Task;
            }
            catch (Exception ex)
            {
                PublishEvent(job.JobGroup, job.Id, $"Error starting job {job.Id}: {ex.Message}");
                // Faulting the source has no effect if it already completed; the rethrow makes the
                // message consumption fail.
                tcs.TrySetException(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the queue item on a connection that is closed when this returns, and copies the
        /// item's queued time and job group onto the inner job.
        /// </summary>
        Job LoadJob(long jobId, IServerComponentHost host)
        {
            var dbInfo = host.DbInfo;
            var persister = new JobQueuePersister(host);
            using (var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None))
            {
                var job = persister.Load(jobId, conn);
                if (job == null)
                {
                    throw new TransferException("Job queue item not found at the consumer.");
                }

                // A taken item yields null rather than an exception, so the caller can finish
                // quietly.
                if (job.Taken)
                {
                    PublishEvent(string.Empty, jobId, $"Job {jobId} is already being processed by another worker.");
                    return null;
                }
                job.Job.QueuedTime = job.QueuedTime;
                job.Job.JobGroup = job.JobGroup;
                return job.Job;
            }
        }

        private void PublishEvent(string correlation, long jobId, string message)
        {
            JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(jobId, message){ MessageId = correlation });
        }
    }
}
