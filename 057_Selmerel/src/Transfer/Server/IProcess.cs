/*
 * Task processor describing a server process: identifiers, status, error info, host, monitoring
 * info and job info writer, and a status change event.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
    public interface IProcess : ITaskProcessor
    {
        long Id { get; set; }

        JobStatus Status { get; set; }

        long ParentId { get; set; }

        long SessionId { get; set; }

        /// <summary>
        /// ScheduledJobId, RunningSubjobsCount and Job are get-only here, unlike the settable ids
        /// above.
        /// </summary>
        long ScheduledJobId { get; }

        string ServerName { get; set; }

        ErrorInfo ErrorInfo { get; set; }

        int RunningSubjobsCount { get; }

        IServerComponentHost Host { get; set; }

        IJobMonitoringInfo MonitoringInfo { get; set; }
        JobInfoWriterBase JobInfoWriter { get; set; }

        IJobMonitoringInfo GetMonitoringInfoCopy(MonitoringRequestInfo filter);

        Job Job { get; }

        event EventHandler<StatusChangeEventArgs> StatusChanged;
        void CreateMonitoringInfo();
    }
}
