/*
 * Starts a queued job on the worker that receives its start message and holds that message until
 * the job finishes. Consume checks the job id, resolves the tenant host, loads the queue item and
 * attaches a TaskCompletionSource to the job. It then records this worker in the job cache, hands
 * the job to the host and awaits that source. Progress is logged as job-management events tagged
 * with the message id. Exceptions escape to MassTransit, so its retry and redelivery apply.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Events.ServerEvents;
using Selmerel.Oql;
using Selmerel.Transfer;
using MassTransit;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.WorkerServer.Services;

public class JobConsumer(IProvidesHost tenantService) : IConsumer<StartJobQueueMessage>
{
    public async Task Consume(ConsumeContext<StartJobQueueMessage> context)
    {
        var msg = context.Message;

        var correlation = context.MessageId?.ToString();
        // Uses the Azure Service Bus delivery count when the message came through Service Bus,
        // otherwise MassTransit's redelivery count.
        var redelivery = context.TryGetPayload<ServiceBusMessageContext>(out var sbContext) ? sbContext.DeliveryCount : context.GetRedeliveryCount();
        PublishEvent(correlation, msg.JobId, $"Received job message. Retry attempt: {context.GetRetryAttempt()}. Redelivery count: {redelivery}");

        if (msg.JobId == 0)
        {
            JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(0, "Job ID is not set in the message.")
            {
                MessageId = correlation,
                Verbosity = EventVerbosity.Critical
            });

            throw new JobAbortException("Job ID is not set in the message.");
        }

        var host = tenantService.GetHost(msg.TenantName);
        PublishEvent(correlation, msg.JobId, $"Getting host for tenant {msg.TenantName}");

        var job = LoadJob(msg.JobId, host);

        // LoadJob returns null only when the queue item is already marked Taken. Returning
        // normally then completes the message without starting the job.
        if (job is null)
        {
            return;
        }
        
        PublishEvent(correlation, msg.JobId, $"Loaded job message for host {host.Name}");
        var tcs = new TaskCompletionSource<bool>();
        job.TaskCompletionSourceObject = tcs;

        var jobCacheService = new RedisJobCacheService(JaldaLinContext.CacheService);
        jobCacheService.SetWorker(new JobId(msg.JobId, host.Name), JaldaLinContext.ServiceName);

        var runningJobsCacheKey = TenantContext.RunningJobsCacheKey;
        var maxConcurrentJobs = host.LicenseManager.MaxConcurrentJobs;
        // The running count and the license maximum are only written into the event message below.
        var runningJobsCount = await JaldaLinContext.CacheService.GetCounterValueAsync(runningJobsCacheKey);
        PublishEvent(correlation, msg.JobId, $"[{DateTime.UtcNow:O}] Job {job.Id}: Running jobs count is now {runningJobsCount}/{maxConcurrentJobs}");

        try
        {
            job.Host = host;
            PublishEvent(job.JobGroup, job.Id, $"Starting job {job.Id} via queue message");
            host.StartJobViaQueueMessage(job);

            // Wait for the job to complete by awaiting the task completion source.
            PublishEvent(job.JobGroup, job.Id, $"Waiting for job {job.Id} to complete");
            // For the Communicate product the consumer returns right after starting the job. For
            // other products it stays inside Consume until the task source is completed or
            // faulted.
            if (JaldaLinContext.ProductType != ProductType.Communicate)
            {
                await tcs.Task;
            }
        }
        catch (Exception ex)
        {
            PublishEvent(job.JobGroup, job.Id, $"Error starting job {job.Id}: {ex.Message}");
            // Faults the task source before rethrowing, so anything waiting on it sees the same
            // error.
            tcs.TrySetException(ex);
            throw;
        }
    }
    
    private Job? LoadJob(
        long jobId,
        IServerComponentHost host
    )
    {
        var dbInfo = host.DbInfo;

        var persister = new JobQueuePersister(host);

        using var cn = dbInfo.CreateAndOpenConnection();
        var jobQueueItem = persister.Load(jobId, cn);

        if (jobQueueItem is null)
        {
            throw new TransferException("Job queue item not found at the consumer.");
        }

        if (jobQueueItem.Taken)
        {
            PublishEvent(string.Empty, jobId, $"Job {jobId} is already being processed by another worker.");
            return null;
        }

        var job = jobQueueItem.Job;
        
        // Queued time and job group are copied from the queue item onto the job it carries.
        job.QueuedTime = jobQueueItem.QueuedTime;
        job.JobGroup = jobQueueItem.JobGroup;

        return job;
    }

    private static JobStatus GetJobStatusEnumFromDescription(string description)
    {
        return Enum.GetValues(typeof(JobStatus))
            .Cast<JobStatus>()
            .FirstOrDefault(v => v.GetDescription() == description);
    }

    private void PublishEvent(string? correlation, long jobId, string message)
    {
        JaldaLinContext.EventManager.RaiseEvent(new JobManagementEvent(jobId, message)
        {
            MessageId = correlation
        });
    }
}
