/*
 * Describes a unit of work for the server. It carries its archive and config paths, parameter and
 * transfer XML payloads, scheduling, priority and regression settings, tracing options, and the
 * user and server involved. A TaskCompletionSource<bool> lets outside code await a boolean outcome
 * for the job. RaiseTraceItemEvent forwards trace items from a sender, and Verify checks the job
 * against a VerificationContext.
 */
namespace Selmerel.Core;

public interface IJob
{
    string ArchivePath { get; set; }
    string ConfigFilePath { get; set; }
    IFileDropScheduleItem FileDrop { get; }
    FilePath FilePathResolved { get; set; }
    string FlowDocumentParametersXml { get; set; }
    bool HasLocalSourceFiles { get; }
    long Id { get; set; }
    bool IsPreview { get; set; }
    TaskCompletionSource<bool> TaskCompletionSourceObject { get; set; }
    JobPriority JobPriority { get; set; }
    NotificationEmail NotificationEmail { get; set; }
    long ParentId { get; set; }
    DataPreviewSettings PreviewSettings { get; set; }
    RegressionProperties RegressionProperties { get; set; }
    RegressionType RegressionType { get; set; }
    long ScheduledJobId { get; set; }
    IScheduledJob ScheduleItem { get; set; }
    string ServerName { get; set; }
    EventSubscriber Subscriber { get; set; }
    string Title { get; }
    string TraceFilePath { get; set; }
    FileTraceLevel TraceLevel { get; set; }
    TraceWriter TraceWriter { get; set; }
    ScheduledJobTransfer TransferItem { get; set; }
    ServerJobType TransferJobType { get; set; }
    string TransferObjectXml { get; set; }
    UserInfo UserInfo { get; set; }
    WorkflowRunOptions WorkflowStartOptions { get; set; }
    IServerComponentHost Host { get; }
    void RaiseTraceItemEvent(object sender, TraceItemEventArgs args);
    void Verify(VerificationContext context);
}
