/*
 * Extends task monitoring with job-specific state: the owning server and user, processor and
 * process type, priority, group, queue time, notification status and options. Trace items are
 * exposed together with a start index and a MoreTraceItems flag. The object can save itself to a
 * file path, append start and end trace entries, and be cloned from a chosen trace start index.
 */
namespace Selmerel.Core;

public interface IJobMonitoringInfo : ITaskMonitoringInfo
{
    string ServerName { get; }
    UserInfo UserInfo { get; set; }

    bool IsProcessRunning { get; }
    string NotificationStatus { get; set; }

    string Processor { get; set; }
    string ProcessType { get; set; }

    int StartTraceItemIndex { get; set; }
    long ScheduledJobId { get; set; }
    JobPriority Priority { get; set; }
    string JobGroup { get; set; }

    bool MoreTraceItems { get; }
    TraceItemList TraceItems { get; }
    DateTime QueuedTime { get; set; }

    bool ServerWithoutClusterRepository { get; }
    JobOptions JobOptions { get; set; }
    EventSubscriber Subscriber { get; }
    long ScheduledTaskId { get; }
    string DroppedFilePath { get; }
    ResourceLeakTracker ResourceLeakTracker { get; }

    void Save(string filePath);
    void AddStartTraceEntry();
    void AddEndTraceEntry(JobStatus status);

    IJobMonitoringInfo Clone(int traceStartIndex);
}
