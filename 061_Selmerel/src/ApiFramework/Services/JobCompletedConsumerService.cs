/*
 * Handles a job-completed message for a tenant by finding that tenant's host and server and
 * reporting progress as job management events. It then releases the finished job's worker entry
 * and job slot in the cache, and checks the persisted queue for the oldest untaken job. If one
 * exists, it publishes a start-queue message on the bus. Any exception is reported as an event and
 * then rethrown.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Selmerel.DataTransfer.MessageQueue;
using MassTransit;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework.Services
{
    public class JobCompletedConsumerService : IConsumer<JobCompletedMessage>
    {
        private IProvidesHost _provider;

        public JobCompletedConsumerService(IProvidesHost tenantService) 
        {
            _provider = tenantService;
        }

        public async Task Consume(ConsumeContext<JobCompletedMessage> context)
        {
            JobCompletedMessage message = context.Message;
            try
            {
                var tenantName = message.TenantName;
                IServerComponentHost host = JaldaLinContext.GetInstance(tenantName);
                TransferServer server = (TransferServer)_provider.GetHost(tenantName);
                var s = message.jobStatus;
                // A missing server ends handling here, before the worker entry or job slot is
                // released and before the queue is checked.
                if (server == null)
                {
                    // Handle missing server
                    PublishEvent(message.jobId, "Unable to find server for Tenant: " + tenantName);
                    return;
                }
                else
                {
                    PublishEvent(message.jobId, $"Job {s}.");
                }

                var persister = new JobQueuePersister(host);

                // Decrement job count
                var key = TenantContext.RunningJobsCacheKey;

                var cacheServices = new RedisJobCacheService(JaldaLinContext.CacheService);

                cacheServices.RemoveWorker(new Transfer.JobId(message.jobId, tenantName));
                // The worker entry and slot are both keyed by the completed job's id; the slot
                // sits under the tenant context's running-jobs key.
                await cacheServices.ReleaseJobSlotAsync(key, message.jobId);

                // Read after the release, so the event reports the counter as it stands once this
                // job's slot is freed.
                var currentCount = await JaldaLinContext.CacheService.GetCounterValueAsync(key);

                PublishEvent(message.jobId, $"Decremented job count for '{tenantName}' to {currentCount}");

                // Fetch untaken job
                var nextJob = persister.GetOldestUnTakenJob();
                // With no untaken job, nothing is published.
                if (nextJob == null)
                {
                    PublishEvent(message.jobId, $"No untaken job found for tenant '{tenantName}'");
                    return;
                }

                PublishEvent(message.jobId, $"Fetched job: ID = {nextJob.Id}, Group = {nextJob.JobGroup}");

                // Prepare and publish start message
                var startMessage = new StartJobQueueMessage(
                    message.jobId, host.Name,
                    TenantContext.AuthToken,
                    TenantContext.User
                );

                await JaldaLinContext.MassTransitBus.Publish(startMessage);
            }
            catch (Exception ex)
            {
                PublishEvent(message.jobId, "Exception while processing JobCompletedMessage: " + ex.Message);
                // Rethrowing after the event lets MassTransit see this consume as failed.
                throw;
            }
        }

        /// <summary>
        /// Every progress and error report in Consume goes through here, tagged with the completed
        /// job's id.
        /// </summary>
        private void PublishEvent(long jobId, string message)
        {
            JobManagementEvent jobManagementEvent = new JobManagementEvent(jobId, message);
            JaldaLinContext.EventManager.RaiseEvent(jobManagementEvent);
        }
    }

}
