using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using MultitenantLandlordService.Services;

namespace Selmerel.Services.MetricsServices;

/// <summary>
/// Common service that all applications can use to track metrics and send them to Application Insights.
/// This service is designed to be used in all Selmerel applications, providing a consistent way to track metrics across applications.
/// </summary>
public class CommonApplicationInsightService
{
    /// <summary>
    /// Static, so every instance shares and overwrites the same gauge reference on each
    /// InitializeMetrics call.
    /// </summary>
    private static IGauge? OkToShutdownGauge;
    private readonly string PodName;
    private readonly IMetricsService _metricsService;
    private readonly object _syncLock = new();
    private readonly HashSet<string> _runningJobIds = new();
    private IGauge? QueueOldestMessageAgeGauge;
    private IGauge? JobQueueMessageCountGauge;
    private ICounter? JobStatusTotal;
    private ICounter? JobsRunPerTenant;
    private IGauge? JobDurationSeconds;
    private IGauge? ActiveJobs;
    private IGauge? JobsInQueue;
    private ICounter? JobsFailedTotal;
    private IGauge? ExceptionsBySourceTotal;
    private ICounter? TotalRecordsProcessed;
    private IHistogram? MemoryUsagePerJob;
    private IGauge? PendingCountGauge;
    private IGauge? RunningProcessesGauge;
    private IGauge? ActiveDbConnections;
    /// <summary>
    /// Last reported values, kept so UpdateOkToShutdown can combine both whichever event arrives.
    /// </summary>
    private int PendingCount;
    private int RunningProcesses;

    /// <summary>
    /// Initializes a new instance of the <see cref="CommonApplicationInsightService"/> class.
    /// </summary>
    /// <param name="metricsService"></param>
    public CommonApplicationInsightService(IMetricsService metricsService)
    {
        _metricsService = metricsService;
        // Every gauge is labelled with this pod name, falling back to "unknown_pod" when POD_NAME
        // is unset.
        PodName = Environment.GetEnvironmentVariable("POD_NAME") ?? "unknown_pod";
        InitializeMetrics();
    }

    /// <summary>
    /// Every metric with an "app" label is fed PodName as its value by the handlers below.
    /// </summary>
    public void InitializeMetrics()
    {
        OkToShutdownGauge = _metricsService.CreateGauge(
            "worker_ok_to_shutdown",
            description: "Indicates if the worker is okay to shut down (1 = true, -1 = false)",
            labelNames: new[] { "pod" }
        );

        QueueOldestMessageAgeGauge = _metricsService.CreateGauge(
            "queue_oldest_message_age_seconds",
            description: "Age in seconds of the oldest message in the queue",
            labelNames: new[] { "pod" }
        );

        JobQueueMessageCountGauge = _metricsService.CreateGauge(
            "job_queue_message_count",
            description: "Indicates the current number of messages in the job queue.",
            labelNames: new[] { "pod" }
        );

        PendingCountGauge = _metricsService.CreateGauge(
            "worker_pending_count",
            description: "Indicates the current number of pending jobs for the worker.",
            labelNames: new[] { "pod" }
        );

        RunningProcessesGauge = _metricsService.CreateGauge(
            "worker_running_processes",
            description: "Indicates the current number of running processes for the worker.",
            labelNames: new[] { "pod" }
        );

        JobStatusTotal = _metricsService.CreateCounter(
            "job_status_total",
            description: "Counts the total number of jobs categorized by their current status.",
            labelNames: new[] { "status", "job_type", "priority", "app" }
        );

        // The metric is named per user but its only label is the tenant.
        JobsRunPerTenant = _metricsService.CreateCounter(
            "jobs_run_per_user",
            description: "Counts the total number of jobs grouped by the tenant.",
            labelNames: new[] { "tenant" }
        );

        JobDurationSeconds = _metricsService.CreateGauge(
            "job_duration_seconds",
            description: "Duration of the last completed run of this job-id.",
            labelNames: new[] { "job_id", "tenant" }  // Only track per-job and per-tenant
        );
        ActiveJobs = _metricsService.CreateGauge(
            "active_jobs",
            description: "Indicates the current number of active (running) jobs.",
            labelNames: new[] { "job_type", "priority", "app" }
        );

        JobsInQueue = _metricsService.CreateGauge(
            "jobs_in_queue",
            description: "Represents the current number of jobs waiting in the queue.",
            labelNames: new[] { "job_type", "priority", "app" }
        );

        JobsFailedTotal = _metricsService.CreateCounter(
            "jobs_failed_total",
            description: "Counts the total number of jobs that failed to start or were terminated due to errors.",
            labelNames: new[] { "job_type", "priority", "error_message", "app" }
        );

        // A gauge, not a counter, because HandleExceptionEvent decrements it again, so it shows
        // exceptions from the last ten seconds.
        ExceptionsBySourceTotal = _metricsService.CreateGauge(
            "exceptions_by_source_total",
            description: "Counts the number of exceptions originating from each source or component.",
            labelNames: new[] { "exceptionMessage", "source", "exception_type", "app" }
        );


        TotalRecordsProcessed = _metricsService.CreateCounter(
            "total_records_processed",
            description: "Counts the total number of records processed by the worker.",
            labelNames: new[] { "tenantName", "user", "app" });

        MemoryUsagePerJob = _metricsService.CreateHistogram(
            "memory_usage_per_job",
            description: "Indicates the memory usage per job."
            , labelNames: new[] { "job_id", "job_type", "status", "priority", "app" });

        ActiveDbConnections = _metricsService.CreateGauge(
            "active_db_connections",
            description: "Indicates the current number of active database connections.",
            labelNames: new[] { "app"});
    }

    /// <summary>
    /// Now handle the QueueOldestMessageAgeEvent, which provides:
    /// - QueueName
    /// - OldestMessageCreatedAt
    /// - TotalCount
    /// </summary>
    public void HandleQueueEvent(QueueOldestMessageAgeEvent queueEvent)
    {
        // The age is measured against UtcNow, so OldestMessageCreatedAt must be UTC; a future
        // timestamp yields a negative age.
        var messageAge = (DateTime.UtcNow - queueEvent.OldestMessageCreatedAt).TotalSeconds;

        QueueOldestMessageAgeGauge?.Set(
            messageAge,
            PodName
        );
    }

    public void HandleQueueEvent(JobQueueMessageCountEvent countEvent)
    {
        JobQueueMessageCountGauge?.Set(countEvent.Count, PodName);
    }

    // A job event can have different statuses: to track running jobs.
    public void HandleJobManagementEvent(JobManagementEvent jobEvent)
    {
        lock (_syncLock)
        {
            // Null fields map to "Unknown" so a label value is never null.
            var status = jobEvent.Status?.ToString() ?? "Unknown";
            var jobType = jobEvent.JobType?.ToString() ?? "Unknown";
            var priority = jobEvent.Priority?.ToString() ?? "Unknown";

            JobStatusTotal?.Inc(1, status, jobType, priority, PodName);

            //
            // Track the number of jobs run per tenant
            //
            if (!string.IsNullOrEmpty(jobEvent.TenantName))
            {
                JobsRunPerTenant?.Inc(1, jobEvent.TenantName);
            }

            //
            // Track job duration
            //
            if (jobEvent.Started != null && jobEvent.Ended != null && (DateTime)jobEvent.Ended != default)
            {
                ObserveJobDuration(jobEvent);
                ObserveJobMemoryUsage(jobEvent, jobType, status, priority);
            }

            //
            // Track active jobs and queue changes
            //
            if (jobEvent.Status == JobStatus.Running)
            {
                // Active jobs are counted purely from events: a Running event adds one for a job
                // not yet counted and a terminal status removes one only for a job counted as
                // running, so a missed event leaves the gauge off by one.
                if (_runningJobIds.Add($"{jobEvent.TenantName}/{jobEvent.JobId}"))
                {
                    ActiveJobs?.Inc(1, jobType, priority, PodName);
                }
            }
            else if (IsTerminalJobStatus(jobEvent.Status))
            {
                if (_runningJobIds.Remove($"{jobEvent.TenantName}/{jobEvent.JobId}"))
                {
                    ActiveJobs?.Dec(1, jobType, priority, PodName);
                }
            }

            //
            // Queue the job
            //
            if (jobEvent.Status == JobStatus.Queued)
            {
                // Queue depth rises on Queued status and falls on DequeueStart or Terminating
                // actions, so both must be raised once per job to keep it balanced.
                JobsInQueue?.Inc(1, jobType, priority, PodName);
            }
            // Job dequeued
            else if (jobEvent.Action == JobManagementAction.DequeueStart ||
                     jobEvent.Action == JobManagementAction.Terminating)
            {
                JobsInQueue?.Dec(1, jobType, priority, PodName);
            }

            //
            // Track failed jobs
            //
            if (jobEvent.Status == JobStatus.FailedToStart || jobEvent.Status == JobStatus.TerminatedDueToError)
            {
                // The raw error message becomes a label value, so each distinct message creates
                // its own series.
                var errorMessage = jobEvent.ErrorInfo?.Message ?? "UnknownError";
                JobsFailedTotal?.Inc(1, jobType, priority, errorMessage, PodName);
            }
        }
    }

    /// <summary>
    /// Memory is observed only when both before and after readings exist; the difference may be
    /// negative if memory was freed.
    /// </summary>
    private void ObserveJobMemoryUsage(JobManagementEvent jobEvent, string jobType, string status, string priority)
    {
        // Track Memory usage: Use this to record memory usage before and after a job run.
        if (jobEvent.MemoryAfter is null || jobEvent.MemoryBefore is null)
            return;

        long? memoryUsage = jobEvent.MemoryAfter - jobEvent.MemoryBefore;
        
        MemoryUsagePerJob?.Observe(
            memoryUsage ?? 0,
            jobEvent.JobId.ToString(),
            jobType,
            status,
            priority,
            PodName
        
        );
    }

    private void ObserveJobDuration(JobManagementEvent jobEvent)
    {
        // Only terminal jobs set a duration; the Started and Ended checks in the caller make the
        // forced unwraps below valid.
        if (!IsTerminalJobStatus(jobEvent.Status))
            return;

        // Example: Started 10:00:00 and Ended 10:01:30 give 90 seconds.
        var duration = (jobEvent.Ended!.Value - jobEvent.Started!.Value).TotalSeconds;
        
        // Update the gauge with the last completed job duration
        JobDurationSeconds?.Set(
            duration,
            jobEvent.JobId.ToString(),
            jobEvent.TenantName
        );
    }


    /// <summary>
    /// Called if we see an ExceptionEvent from Serilog (Error/Fatal).
    /// This method properly decrements the count after 10 seconds.
    /// </summary>
    public void HandleExceptionEvent(ExceptionEvent exceptionEvent)
    {
        lock (_syncLock) // Ensure thread safety
        {
            var source = !string.IsNullOrEmpty(exceptionEvent.Source) ? exceptionEvent.Source : "Unknown";
            var exceptionName = !string.IsNullOrEmpty(exceptionEvent.ExceptionName)
                ? exceptionEvent.ExceptionName
                : "UnknownException";
            // The message is cut to 512 characters to bound the label value length.
            string exceptionMessage =
                string.IsNullOrEmpty(exceptionEvent?.Exception?.Message)
                ? "Unknown Message"
                : exceptionEvent.Exception.Message[..Math.Min(512, exceptionEvent.Exception.Message.Length)];

            // 🔥 Track exceptions by source
            ExceptionsBySourceTotal?.Inc(1, exceptionMessage, source, exceptionName, PodName);

            // Decrement the count after 10 seconds 
            Task.Delay(TimeSpan.FromSeconds(10)).ContinueWith(_ =>
            {
                lock (_syncLock) // Ensure thread safety in case of concurrent updates
                {
                    ExceptionsBySourceTotal?.Dec(1, exceptionMessage, source, exceptionName, PodName);
                }
            });
        }
    }

    /// <summary>
    /// Pending count case.
    /// </summary>
    public void HandlePendingCountUpdatedEvent(PendingCountUpdatedEvent pcuEvent)
    {
        lock (_syncLock)
        {
            // Negative counts are clamped to zero before being stored.
            PendingCount = Math.Max(0, pcuEvent.UpdatedPendingCount);
            PendingCountGauge?.Set(PendingCount, PodName);
            // Reentering _syncLock here works because C# monitors are reentrant on the same
            // thread.
            UpdateOkToShutdown();
        }
    }

    /// <summary>
    /// Total records processed case.
    /// </summary>
    public void HandleRecordsCountEvent(RecordsCountEvent recordsCountEvent)
    {
        lock (_syncLock)
        {
            var user = recordsCountEvent.UserInfo?.UserName ?? "Unknown";
            TotalRecordsProcessed?.Inc(recordsCountEvent.UpdatedRecordsCount, recordsCountEvent.TenantName, user, PodName);
        }
    }

    /// <summary>
    /// Total Active DB Connections case.
    /// </summary>
    public void HandleActiveConnectionsCountEvent(ActiveDbConnectionsEvent connectionsEvent)
    {
        lock (_syncLock)
        {
            ActiveDbConnections?.Set(connectionsEvent.UpdatedConnectionsCount, PodName);
        }
    }

    /// <summary>
    /// Running process case.
    /// </summary>
    public void HandleRunningProcessUpdatedEvent(RunningProcessesUpdatedEvent rpuEvent)
    {
        lock (_syncLock)
        {
            RunningProcesses = Math.Max(0, rpuEvent.UpdatedRunningProcesses);
            RunningProcessesGauge?.Set(RunningProcesses, PodName);
            UpdateOkToShutdown();
        }
    }

    /// <summary>
    /// Calculates and sets the okToShutdown gauge value.
    /// 1 = ok to shutdown, -1 = not ok
    /// </summary>
    public void UpdateOkToShutdown()
    {
        lock (_syncLock)
        {
            // Reports 1 only when both counts are zero; for example pending 0 and running 2 gives
            // -1.
            var okToShutdown = (PendingCount + RunningProcesses == 0) ? 1 : -1;
            OkToShutdownGauge?.Set(okToShutdown, PodName);
        }
    }


    #region Utility Methods

    /// <summary>
    /// Determines if the job status is a final (terminal) status
    /// so we cannot update any metric counters anymore.
    /// </summary>
    private bool IsTerminalJobStatus(JobStatus? status)
    {
        // A null status is treated as not terminal, so no duration is recorded and ActiveJobs is
        // not decremented.
        if (status == null)
        {
            return false;
        }
        return status == JobStatus.Completed
               || status == JobStatus.AbortedByUser
               || status == JobStatus.Skipped
               || status == JobStatus.TerminatedDueToError
               || status == JobStatus.TimedOut;
    }

    #endregion
}
