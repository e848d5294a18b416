/*
 * Contract for a runnable background job. It carries its identity, descriptive text, status,
 * start, end and last-monitored times, error and result data, server name and progress text.
 * StartTask and Cancel drive it, and the Completed, Progress and UnhandledException events let
 * callers follow its lifecycle.
 */
using System;

namespace Selmerel.Core
{
    public interface IBackgroundTask
    {
        long Id { get; set; }

        string TaskName { get; set; }

        string Description { get; set; }

        string TaskInfo { get; set; }

        JobStatus Status { get; set; }

        DateTime? StartTime { get; set; }

        DateTime? EndTime { get; set; }

        string ResultXml { get; set; }

        DateTime? LastMonitoredTime { get; set; }

        ErrorInfo ErrorInfo { get; set; }

        string ServerName { get; set; }

        string ProgressMessage { get; set; }

        IJobMonitoringInfo MonitoringInfo { get; set; }

        bool InvokeJobMonitoring { get; set; }

        void StartTask();

        void Cancel();

        event EventHandler<BackgroundTaskEventArgs> Completed;

        event EventHandler<ProgressEventArgs> Progress;

        event EventHandler<UnhandledErrorEventArgs> UnhandledException;

        bool IsLoop { get; set; }
    }
}
