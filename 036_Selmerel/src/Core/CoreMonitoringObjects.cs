/*
 * Holds the monitoring data for jobs and tasks, plus the layout, persistence and queue-message
 * types that go with it. TaskMonitoringInfo keeps a task's status, its timing, its error and a
 * trace writer. JobMonitoringInfoBase extends it with job-level fields and writes the start, end
 * and restore entries through that writer. The JobStatus extension methods sort status values into
 * the groups those classes rely on: IsRunning drives IsProcessRunning, and HasRun decides whether
 * Ended may overwrite a status. The copy constructors chain from derived to base, so task-level
 * state is copied before job-level fields and the trace path.
 */
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.Core;

#region JobMonitoringInfoBase

/// <summary>
/// The XmlInclude and KnownType attributes let the XML and data-contract serializers handle the
/// three listed subclasses through a base-typed member, such as PreviewJobInfo.MonitoringInfo,
/// which is persisted as an XML column. JSON goes through the project's own converter instead.
/// </summary>
[Serializable]
[SuppressMessage("ReSharper", "InconsistentNaming")]
[XmlInclude(typeof(JobMonitoringInfo))]
[XmlInclude(typeof(DataflowMonitoringInfo))]
[XmlInclude(typeof(QueuedJobMonitoringInfo))]
[KnownType(typeof(JobMonitoringInfo))]
[KnownType(typeof(DataflowMonitoringInfo))]
[KnownType(typeof(QueuedJobMonitoringInfo))]
[JsonConverter(typeof(SelmerelJsonSerializer<JobMonitoringInfoBase>))]
public abstract class JobMonitoringInfoBase : TaskMonitoringInfo, IJobMonitoringInfo
{
    public string ServerName { get; set; }
    public string ProcessType { get; set; }
    public long ScheduledJobId { get; set; }
    public JobPriority Priority { get; set; }
    public string JobGroup { get; set; }
    public bool IsPushdown { get; set; }

    public UserInfo UserInfo { get; set; }
    public bool MoreTraceItems { get; set; }
    /// <summary>
    /// True for Hibernated, Scheduled, NotYetScheduled, Running and Terminating, per
    /// JobStatusExtensionMethods.IsRunning.
    /// </summary>
    public bool IsProcessRunning => Status.IsRunning();
    public string NotificationStatus { get; set; }
    public string Processor { get; set; }

    public virtual void AddStartTraceEntry()
    {
        string pushdownNotification = IsPushdown ? Strings.InPushdownMode : string.Empty;
        string jobIdMessage = GetJobIdMessage();
        // A name equal to the localized "unknown" text is dropped from the message rather than
        // printed.
        string fileName = Name != Strings.Unknown ? Name : string.Empty;
        string message;

        // On-premises runs name the server and, for pushdown jobs, the pushdown note. Cloud runs
        // use the shorter format with only the name and the job id text.
        if (!JaldaLinContext.IsCloudDeployment)
        {
            message = string.Format(Strings.JobStartedOnServer, 
                args: [
                    fileName,
                    jobIdMessage,
                    ServerName,
                    pushdownNotification
                ]
            );
        }
        else
        {
            message = string.Format(Strings.JobStarted, fileName, jobIdMessage);
        }

        // The entry is terminated with a CRLF line break before it is written.
        message += "\r\n";
        TraceWriter.WriteJobTrace(TraceEvent.JobStarted, message);
    }

    /// <summary>
    /// Writes one entry per output variable, then exactly one status-specific entry, except when
    /// the status is TerminatedDueToError with no ErrorInfo. In that case only the variable entries
    /// are written.
    /// </summary>
    public virtual void AddEndTraceEntry(JobStatus status)
    {
        // Without a writer nothing is traced at all, not even the variable entries.
        if (TraceWriter == null)
        {
            return;
        }
        string jobIdMessage = GetJobIdMessage();
        foreach (NameValue variable in OutputVariables)
        {
            string output = string.Format(Messages.VariableP0_ValueP1.Text, variable.Name, variable.Value);
            // Long entries are cut to 400 characters plus "...". A 1000-character entry becomes
            // 403 characters.
            output = output.Length > 400 ? output[..400] + "..." : output;
            TraceWriter.WriteJobTrace(output, TraceSeverity.Info, TraceEvent.JobGeneral);
        }
        if (status == JobStatus.AbortedByUser)
        {
            string additionalInfo = ParentId > 0 ? " or the parent workflow" : string.Empty;
            TraceWriter.WriteJobTrace($"{Name} : {jobIdMessage} Job terminated by user{additionalInfo}. ", TraceSeverity.Error, TraceEvent.JobTerminated);
        }
        else if (status == JobStatus.Hibernated)
        {
            TraceWriter.WriteJobTrace(Name + " : " + jobIdMessage + " Session hibernated. It can still receive messages.", 
                TraceSeverity.Info, TraceEvent.JobTerminationRequested);
        }
        else if (status == JobStatus.TerminatedDueToError)
        {
            if (ErrorInfo == null)
            {
                return;
            }
            // A multi-line error message becomes one trace item per line. Empty lines are removed,
            // and repeated lines are written once.
            string[] errorMessages = ErrorInfo.Message.Split(['\n'], StringSplitOptions.RemoveEmptyEntries);
            errorMessages = errorMessages.Distinct().ToArray();
            foreach (string errorMessage in errorMessages)
            {
                string output = string.Format(Strings.JobTerminatedDueToError, Name, jobIdMessage, ErrorInfo == null ? Strings.UnknownError : errorMessage);
                // This is to prevent twice occurrences of "." because CreateErrorInfo might already add it
                output = output.Replace("..", ".");
                // Every per-line item carries the whole ErrorInfo, not only its own line.
                var traceItem = new TraceItem{Message = output, Severity = TraceSeverity.Error, TraceEvent = TraceEvent.JobTerminated, ErrorInfo = ErrorInfo};
                TraceWriter.Write(traceItem);
            }
        }
        else if (status == JobStatus.JobExpired)
        {
            WriteTraceForJobExpired(jobIdMessage);
        }
        else
        {
            // Every status without its own branch, including Completed, ends up here and reports
            // EndTime minus StartTime as the elapsed time.
            string output = string.Format(Strings.JobEndedElapsedTime, Name, jobIdMessage, EndTime.Subtract(StartTime).GetDisplayString());
            TraceWriter.WriteJobTrace(TraceEvent.JobCompleted, output);
        }
    }

    public virtual void AddRestoreTraceEntry()
    {
        string jobIdMessage = GetJobIdMessage();
        TraceWriter.WriteJobTrace(Name + " : " + jobIdMessage + " Session restored from hibernation. ", 
            TraceSeverity.Info, TraceEvent.JobStarted, null, Name);
    }
    
    private void WriteTraceForJobExpired(string jobId)
    {
        string output = string.Format(Strings.JobSurpassedTheTimeLimit, Name, jobId, EndTime.Subtract(StartTime).GetDisplayString());
        TraceWriter.WriteJobTrace(output, TraceSeverity.Error, TraceEvent.JobTerminated); 
    }

    public virtual void Save(string filePath)
    {
    }

    public TaskMonitoringInfoList TasksStarted { get; } = [];
    public string TypeName { get; set; }
    public bool IsRealTime { get; set; }
    public string LogDirectory { get; set; }
    public Guid JobSubmissionId { get; set; }
    /// <summary>
    /// The subscriber is kept out of binary serialization by this attribute and out of XML and JSON
    /// by the property attributes below, so a deserialized instance has none.
    /// </summary>
    [NonSerialized] private EventSubscriber _subscriber;
    public JobOptions JobOptions { get; set; } = new();
    [XmlIgnore][JsonIgnore] public EventSubscriber Subscriber
    {
        get => _subscriber;
        set => _subscriber = value;
    }
    public bool ServerWithoutClusterRepository { get; set; }
    public long ScheduledTaskId { get; set; }
    public string DroppedFilePath { get; set; } 

    [XmlIgnore][JsonIgnore][field: NonSerialized]
    public ResourceLeakTracker ResourceLeakTracker { get; } = new();

    public DateTime CreateDtTm { get; set; }
    public DateTime QueuedTime { get; set; }
    public TraceItemList TraceItems { get; set; } = [];    
    public NameValue[] OutputVariables = [];
    public NameValue[] InputVariables = [];
    /// <summary>
    /// Kept as a raw string and carried over unchanged by the copy constructor.
    /// </summary>
    public string RawInputOutputVariablesJson = string.Empty;

    protected JobMonitoringInfoBase()
    {
        // Records the runtime type's full name, so a subclass reports its own name rather than the
        // base class name.
        TypeName = GetType().FullName;
    }

    /// <summary>
    /// The base constructor runs first and copies the task-level state. The lines below then add
    /// the job-level fields.
    /// </summary>
    protected JobMonitoringInfoBase(JobMonitoringInfoBase other) : base(other)
    {
        // The copy gets its own UserInfo built from the source's, instead of sharing the same
        // object.
        UserInfo = new UserInfo(other.UserInfo);
        JobSubmissionId = other.JobSubmissionId;
        ServerName = other.ServerName;
        NotificationStatus = other.NotificationStatus;
        Processor = other.Processor;
        ProcessType = other.ProcessType;
        QueuedTime = other.QueuedTime;
        // ToArray takes a snapshot of the source list. The two lists are separate afterwards, but
        // the task items in them are shared.
        TasksStarted.AddRange(other.TasksStarted.ToArray());
        ScheduledTaskId = other.ScheduledTaskId;
        LogDirectory = other.LogDirectory;
        Priority = other.Priority;
        // The subscriber reference is shared with the source, not copied.
        Subscriber = other.Subscriber;
        CreateDtTm = other.CreateDtTm;
        RawInputOutputVariablesJson = other.RawInputOutputVariablesJson;
        // A fresh trace path is built only when the base copy left TraceFilePath blank.
        if (string.IsNullOrWhiteSpace(TraceFilePath))
        {
            TraceFilePath = BuildFilePath("trace");
        }
        TypeName = GetType().FullName;
    }

    public virtual IJobMonitoringInfo Clone(int startTraceIndex)
    {
        return null;
    }

    protected string GetLogDirectory()
    {
        // An explicit LogDirectory wins. Otherwise the directory is derived from the user and the
        // host.
        return !string.IsNullOrWhiteSpace(LogDirectory) ? LogDirectory : JaldaLinContext.Paths.GetLogDirectory(UserInfo, Host);
    }

    /// <summary>
    /// Combines the stem of Name with the given extension. Without an explicit LogDirectory the Id
    /// is appended to keep default-directory files apart: a stem Orders with Id 42 and extension
    /// trace gives Orders_42.trace, while with LogDirectory set it gives Orders.trace inside that
    /// directory.
    /// </summary>
    protected string BuildFilePath(string extension)
    {
        string normalFileNameNoExt = FilePath.GetFileNameWithoutExtension(Name);
        if (string.IsNullOrWhiteSpace(LogDirectory))
        {
            normalFileNameNoExt = $"{normalFileNameNoExt}_{Id}";
        }

        string logFile = normalFileNameNoExt + "." + extension;
        return FilePath.Combine(GetLogDirectory(), logFile);
    }

    /// <summary>
    /// Builds the job id text from Id and appends the parent id text only when ParentId is
    /// non-zero.
    /// </summary>
    private string GetJobIdMessage()
    {
        string jobIdMessage = string.Format(Messages.JobIdP0.Text, Id);
        if (ParentId != 0)
        {
            jobIdMessage += string.Format(Messages.ParentJobIdP0.Text, ParentId);
        }
        return jobIdMessage;
    }

    public virtual object Clone()
    {
        return new object();
    }
}

/// <summary>
/// Both Clone overloads build a copy through the copy constructor. The startTraceIndex argument is
/// not used here.
/// </summary>
[Serializable]
public class QueuedJobMonitoringInfo : JobMonitoringInfoBase
{
    public QueuedJobMonitoringInfo()
    {
    }
    public QueuedJobMonitoringInfo(QueuedJobMonitoringInfo info) : base(info)
    {
    }

    public override IJobMonitoringInfo Clone(int startTraceIndex)
    {
        return new QueuedJobMonitoringInfo(this);
    }

    public override object Clone()
    {
        return new QueuedJobMonitoringInfo(this);
    }
}
#endregion
#region Status
public static class JobStatusExtensionMethods
{
    public static bool IsSuccess(this JobStatus status)
    {
        return status == JobStatus.Completed;
    }

    /// <summary>
    /// Covers every end state, including the successful ones (Completed and Skipped) and
    /// JobLimitTermination. The in-progress states return false.
    /// </summary>
    public static bool HasRun(this JobStatus status)
    {
        return status switch
               {
                   JobStatus.Completed
                       or JobStatus.AbortedByUser
                       or JobStatus.TerminatedDueToError
                       or JobStatus.FailedToStart
                       or JobStatus.TerminatedServerShutdown
                       or JobStatus.Skipped
                       or JobStatus.JobExpired
                       or JobStatus.JobLimitTermination => true,
                   _ => false
               };
    }

    /// <summary>
    /// The same set of statuses as the "Error" group in GetGroup.
    /// </summary>
    public static bool HasTerminated(this JobStatus status)
    {
        return status is JobStatus.AbortedByUser
                    or JobStatus.TerminatedDueToError
                    or JobStatus.FailedToStart
                    or JobStatus.TerminatedServerShutdown
                    or JobStatus.JobExpired;
    }

    public static bool IsRunning(this JobStatus status)
    {
        return status is JobStatus.Hibernated
                    or JobStatus.Scheduled
                    or JobStatus.NotYetScheduled
                    or JobStatus.Running
                    or JobStatus.Terminating;
    }

    /// <summary>
    /// Looks up the display text for the status through the project's enum description helper.
    /// </summary>
    public static string GetDescription(this JobStatus status)
    {
        return EnumProcessor.GetDescription(typeof(JobStatus), status);
    }

    /// <summary>
    /// The groups are checked in a fixed order: error, then running, then done. Hibernated counts
    /// as running for IsRunning but gets its own group here. A status in none of the sets, such as
    /// JobLimitTermination, returns an empty string.
    /// </summary>
    public static string GetGroup(this JobStatus status)
    {
        if (IsStatusErrorGroup(status))
        {
            return "Error";
        }

        if (IsStatusRunningGroup(status))
        {
            return "Running";
        }

        if (IsStatusDoneGroup(status))
        {
            return "Done";
        }

        return status == JobStatus.Hibernated 
                          ? "Hibernated" 
                          : string.Empty;
    }

    private static bool IsStatusErrorGroup(JobStatus status)
    {
        return status is JobStatus.AbortedByUser 
                         or JobStatus.TerminatedDueToError 
                         or JobStatus.FailedToStart 
                         or JobStatus.TerminatedServerShutdown 
                         or JobStatus.JobExpired;
    }

    private static bool IsStatusRunningGroup(JobStatus status)
    {
        return status is JobStatus.Scheduled
                         or JobStatus.NotYetScheduled
                         or JobStatus.Running
                         or JobStatus.Terminating;
    }

    /// <summary>
    /// Unknown and NotStarted are grouped with the finished states, not with the running ones.
    /// </summary>
    private static bool IsStatusDoneGroup(JobStatus status)
    {
        return status is JobStatus.Unknown 
                         or JobStatus.NotStarted 
                         or JobStatus.Completed 
                         or JobStatus.Skipped;
    }
}
#endregion
#region JobTerminationQueueMessage

/// <summary>
/// The process id is stored in the inherited LongWrapper value, so the message serializes as that
/// value plus the host name.
/// </summary>
[Serializable]
public record JobTerminationQueueMessage(long ProcessId, string Hostname) : LongWrapper(ProcessId, Hostname)
{
    /// <summary>
    /// The parameterless form, with process id 0 and an empty host name, lets serializers create an
    /// empty instance.
    /// </summary>
    public JobTerminationQueueMessage() : this(0, string.Empty) {}
    
    /// <summary>
    /// Hides the positional property and maps it onto the inherited Value. Both JSON libraries skip
    /// it, so the id is not written twice.
    /// </summary>
    [JsonIgnore][System.Text.Json.Serialization.JsonIgnore]
    public new long ProcessId { get => Value; init => Value = value; }
}
#endregion
#region ItemBounds
[Serializable]
public class ItemBounds
{
    public ItemBounds()
    {
    }
    /// <summary>
    /// Note the argument order: height comes before width.
    /// </summary>
    internal ItemBounds(float x, float y, float height, float width)
    {
        X = x;
        Y = y;
        Height = height;
        Width = width;
    }

    internal ItemBounds(ItemBounds other)
    {
        X = other.X;
        Y = other.Y;
        Height = other.Height;
        Width = other.Width;
    }
    [XmlIgnore]
    public float Bottom
    {
        get => Y + Height;
        set => Y += value - Bottom;
    }
    [XmlIgnore]
    public float Right
    {
        get => X + Width;
        set => X += value - Right;
    }
    public float Height;
    public float Width;    
    public float X;        
    public float Y;
}

[Serializable]
public class NodeBounds : ItemBounds
{
    [XmlIgnore]
    public static NodeBounds Default { get; } = new(0, 0, 200, 200);
    public NodeBounds()
    {
    }

    public NodeBounds(float x, float y, float height, float width, bool isExpanded) : base(x, y, height, width)
    {
        IsExpanded = isExpanded;
    }
    /// <summary>
    /// Unlike the parameterless constructor, which keeps the field default of true, this one marks
    /// the node collapsed.
    /// </summary>
    public NodeBounds(float x, float y, float height, float width) : base(x, y, height, width)
    {
        IsExpanded = false;
    }

    public NodeBounds(NodeBounds other) : base(other)
    {
        IsExpanded = other.IsExpanded;
        IsSorted = other.IsSorted;
    }

    /// <summary>
    /// This initializer applies to every constructor, but the four-argument, the five-argument and
    /// the copy constructors overwrite it.
    /// </summary>
    public bool IsExpanded = true;
    public double ActualExpandedHeight;
    public bool IsSorted = false;
}

public class NodeBoundsInfo
{
    [XmlIgnore]
    public static readonly NodeBoundsInfo Default = new NodeBoundsInfo(NodeBounds.Default);

    public NodeBoundsInfo()
    {
    }
    /// <summary>
    /// Copies the bounds deeply. When the source has no bounds, this instance has none either.
    /// </summary>
    public NodeBoundsInfo(NodeBoundsInfo nodeBoundsInfo)
    {
        if (nodeBoundsInfo.NormalBounds != null)
        {
            NormalBounds = new NodeBounds(nodeBoundsInfo.NormalBounds);
        }
    }

    public NodeBoundsInfo(NodeBounds normalNodeBounds)
    {
        if (normalNodeBounds != null)
        {
            NormalBounds = new NodeBounds(normalNodeBounds);
        }
    }

    public NodeBounds NormalBounds { get; set; }

    /// <summary>
    /// Does nothing while no bounds are set.
    /// </summary>
    public void AddToX(int x)
    {
        if (NormalBounds != null)
        {
            NormalBounds.X += x;
        }
    }

    public void AddToY(int y)
    {
        if (NormalBounds != null)
        {
            NormalBounds.Y += y;
        }
    }
}

public class ItemSize
{
    public ItemSize()
    {
    }
    public ItemSize(float height, float width)
    {
        Height = height;
        Width = width;
    }

    public ItemSize(ItemSize other)
    {
        Height = other.Height;
        Width = other.Width;
    }

    public float Height;
    public float Width;
}

public class NodeSizeInfo
{
    public const float StandardSingleTreeWidth = 150;
    public const float StandardDoubleTreeWidth = 180;
    
    public const float StandardExpandedHeight = 200;
    public const float StandardCollapsedHeight = 40;
    public const float StandardMaximumWidth = 1000;
    public const float StandardMinimumWidth = 50;
    public const float StandardMaximumHeight = 1000;
    public const float StandardMinimumHeight = 40;

    public ItemSize DefaultExpandedSize { get; set; }
    public ItemSize DefaultCollapsedSize { get; set; }
    public ItemSize MinExpandedSize { get; set; }
    public ItemSize MinCollapsedSize { get; set; }
    public ItemSize MaxExpandedSize { get; set; }
    public ItemSize MaxCollapsedSize { get; set; }
}

#endregion
#region PreviewJobInfo

[Serializable]
[PersistableTable(TableName="PreviewJobInfo")]
public class PreviewJobInfo : PersistableTableBase
{
    public PreviewJobInfo()
    { }
    
    public PreviewJobInfo(JobMonitoringInfoBase info)
    {
        // Falls back to the current user when the monitoring info carries no user. That user's
        // name becomes both the creator and the last updater.
        var userInfo = info.UserInfo ?? UserInfo.CurrentUser;
        
        // Keeps a reference to the monitoring object itself, which is stored as XML through the
        // column flag below.
        MonitoringInfo = info;
        Name = info.Name;
        EndTime = info.EndTime;
        CreatedBy = userInfo.UserName;
        UpdatedBy = userInfo.UserName;
        ServerName = info.ServerName;
    }
    
    public string ServerName { get; set; }
    public DateTime? EndTime { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public JobMonitoringInfoBase MonitoringInfo { get; set; }
    
    public DateTime? StartTime { get; set; }
    
    public PreviewColumnOptions PreviewColumnOptions { get; set; }
}
#endregion
#region QueueMessagePayload

[PersistableTable]
public class QueueMessagePayload : PersistableTableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public string Data { get; set; }
}
#endregion
#region RegressionInfo

[PersistableTable]
public class RegressionInfo : PersistableBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)] 
    public AObject OutputData { get; set; }
    
    public string FlowName { get; set; }
    public string SourceName { get; set; }
    public string Status { get; set; }
    public bool DataChanged { get; set; }
    public RegressionType RegressionType { get; set; }
    public string InputText { get; set; }
    public string ServerName { get; set; }
}
#endregion
#region RegressionInfoQueryFilter

[Serializable]
[PersistableTable(TableName = "RegressionInfo")]
public class RegressionInfoQueryFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)] public long Id { get; set; }
    
    [PersistableFilterColumn(Operator = FilterOperator.Equal)] public string FlowName { get; set; }
    
    [PersistableFilterColumn(Operator = FilterOperator.Equal)] public string SourceName { get; set; }
   
    [PersistableFilterColumn(Operator = FilterOperator.Equal)] public string Status { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public RegressionType RegressionType { get; set; }
}
#endregion
#region ServerRequestQueue

[Serializable]
[PersistableTable(TableName = "ServerRequestQueue")]
public class ServerRequest
{
    /// <summary>
    /// The database generates the key. It is a non-null 64-bit integer column.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull| 
                                     PersistableColumnFlags.PrimaryKey |
                                     PersistableColumnFlags.SystemGenerated, 
                        DbType = CoreDbType.Int64)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, DbType = CoreDbType.Int64)]
    public long JobId { get; set; }

    [PersistableColumn(DbType = CoreDbType.Int64)]
    public long SessionId { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, Length = 100, DbType = CoreDbType.NVarChar)]
    public string ServerName { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }
    
    /// <summary>
    /// The request type is stored as its enum name in a text column of up to 20 characters, not as
    /// a number.
    /// </summary>
    [PersistableColumn(EnumStorage = EnumStorage.Name, DbType = CoreDbType.NVarChar, Length = 20)]
    public ServerRequestType RequestType { get; set; }
   
    [PersistableColumn(Length = 100, DbType = CoreDbType.NVarChar)]
    public string UserId { get; set; }
}
#endregion
#region ServerRequestQueueMessage

/// <summary>
/// Holds a ServerRequest as JSON text in the inherited Value, so only that string goes over the
/// queue.
/// </summary>
[Serializable]
public class ServerRequestQueueMessage : StringWrapper
{
    private ServerRequest _request;

    [JsonIgnore]
    public ServerRequest Request
    {
        // Serializes the request into Value and drops the cached object. The next read then
        // deserializes the new text.
        set
        {
            Value = JsonConvert.SerializeObject(value);
            _request = null;
        }
        get
        {
            // Deserializes once and caches the result. Changes made to the returned object are not
            // written back into Value until Request is assigned again.
            _request ??= JsonConvert.DeserializeObject<ServerRequest>(Value);
            return _request;
        }
    }
}
#endregion
#region SummaryDataProfile

[Serializable]
public class SummaryDataProfile : ICloneable
{
    public SummaryDataProfile()
    {
    }
    /// <summary>
    /// The copy constructor copies the five record counters and leaves FieldErrors and RecordErrors
    /// at zero.
    /// </summary>
    public SummaryDataProfile(SummaryDataProfile other)
    {
        RecordsRead = other.RecordsRead;
        RecordsWritten = other.RecordsWritten;
        RecordsSkipped = other.RecordsSkipped;
        RecordsWithErrors = other.RecordsWithErrors;
        RecordsWithWarnings = other.RecordsWithWarnings;
    }
    
    public int FieldErrors;
    public int RecordErrors;
    public int RecordsRead;
    public int RecordsSkipped;
    public int RecordsWithErrors;
    public int RecordsWithWarnings;
    public int RecordsWritten;
    
    /// <summary>
    /// Returns 0 when nothing was read, which avoids dividing by zero. With 200 records read and 5
    /// with errors the result is 2.5. The ratio is computed as a float and then widened to double.
    /// </summary>
    public double PercentageRecordWithErrors => RecordsRead == 0 ? 0 : ((float)RecordsWithErrors / RecordsRead) * 100;
    public double PercentageRecordWithWarnings => RecordsRead == 0 ? 0 : ((float)RecordsWithWarnings / RecordsRead) * 100;
    
    /// <summary>
    /// Returns a new instance built through the copy constructor.
    /// </summary>
    public virtual object Clone()
    {
        return new SummaryDataProfile(this);
    }
}
#endregion
#region TaskMonitoringInfo

[Serializable]
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class TaskMonitoringInfo : ITaskMonitoringInfo
{
    private ErrorInfo _errorInfo;
    private JobStatus _Status;
    [NonSerialized] private TraceHelper _traceHelper;
    /// <summary>
    /// Starts as the null writer, so trace calls have a target before any writer is assigned. The
    /// field is excluded from binary serialization.
    /// </summary>
    [NonSerialized] private TraceWriter _TraceWriter = TraceWriter.Null;

    public TaskMonitoringInfo()
    {
    }

    /// <summary>
    /// TraceWriter is assigned before Host here. The TraceHelper created by that assignment
    /// therefore uses the Host value the object holds at that moment.
    /// </summary>
    public TaskMonitoringInfo(ITaskMonitoringInfo source)
    {
        Name = source.Name;
        Id = source.Id;
        ParentId = source.ParentId;
        SessionId = source.SessionId;
        TaskItemIndex = source.TaskItemIndex;
        NormalProgress = source.NormalProgress;
        ErrorProgress = source.ErrorProgress;
        Status = source.Status;
        ErrorInfo = source.ErrorInfo;
        StartTime = source.StartTime;
        EndTime = source.EndTime;
        TraceWriter = source.TraceWriter;
        CanProvidePercentage = source.CanProvidePercentage;
        TraceFilePath = source.TraceFilePath;
        Host = source.Host;
        TaskResult = source.TaskResult;
    }
    /// <summary>
    /// Copies only the id, the status and the two times. Everything else keeps its default.
    /// </summary>
    public TaskMonitoringInfo(ITaskMonitoringInfoBase source)
    {
        Id = source.Id;
        Status = source.Status;
        StartTime = source.StartTime;
        EndTime = source.EndTime;
    }

    public int StartTraceItemIndex { get; set; }
    public string TaskResult { get; set; }
    public bool IsInError => ErrorInfo != null;
    [XmlIgnore][JsonIgnore] public IServerComponentHost Host { get; set; }
    public string TraceFilePath { get; set; }

    /// <summary>
    /// Scales the elapsed time by the remaining fraction of work. With 10 minutes elapsed at 25
    /// percent, the result is 10 × (100/25 − 1) = 30 minutes. TimeSpan.MinValue means no estimate:
    /// the job is not Running, or the percentage rounds to 0 under Convert.ToInt32.
    /// </summary>
    public static TimeSpan EstimatedTimeLeft(DateTime startTime, double percentComplete, JobStatus status)
    {
        if (Convert.ToInt32(percentComplete) == 0 || status != JobStatus.Running)
        {
            return TimeSpan.MinValue;
        }

        return new TimeSpan((long)(ElapsedTime(startTime).Ticks * (100.0 / percentComplete - 1.0)));
    }
    
    public static TimeSpan ElapsedTime(DateTime startTime)
    {
        // Measured against UtcNow, so startTime is expected in UTC, as Started sets it.
        return DateTime.UtcNow - startTime;
    }

    public static TimeSpan ElapsedTime(DateTime startTime, DateTime endTime)
    {
        // An EndTime still at DateTime.MinValue is treated as "not ended" and measured up to now.
        return endTime == DateTime.MinValue ? DateTime.UtcNow - startTime : endTime - startTime;
    }

    /// <summary>
    /// Sets the start time and the Running status, but leaves EndTime untouched.
    /// </summary>
    public void Started()
    {
        StartTime = DateTime.UtcNow;
        Status = JobStatus.Running;
    }

    /// <summary>
    /// A status that HasRun already accepts, such as AbortedByUser or JobExpired, is kept. Any
    /// other status, for example Running or Hibernated, becomes TerminatedDueToError when an error
    /// is recorded, and Completed otherwise. EndTime is not set here.
    /// </summary>
    public void Ended()
    {
        if (!Status.HasRun())
        {
            Status = ErrorInfo != null ? JobStatus.TerminatedDueToError : JobStatus.Completed;
        }
    }

    [XmlIgnore][JsonIgnore] public TraceWriter TraceWriter
    {
        get => _TraceWriter;
        // A null value is replaced by the null writer. Each assignment also builds a new
        // TraceHelper from the current Host, so a Host set later is not seen until the writer is
        // assigned again.
        set
        {
            _TraceWriter = value ?? TraceWriter.Null;
            TraceHelper = new TraceHelper(Host) { TraceWriter = _TraceWriter };
        }
    }

    [XmlIgnore][JsonIgnore] public TraceHelper TraceHelper
    {
        get => _traceHelper;
        private set => _traceHelper = value;
    }

    /// <summary>
    /// An event handler that forwards each raised trace item to the current writer.
    /// </summary>
    public void TraceListener(object sender, TraceItemEventArgs args)
    {
        TraceWriter.Write(args.Item);
    }

    public TaskMonitoringInfoFlags Flag { get; set; } 
    public string Name { get; set; }
    public long Id { get; set; }
    public int TaskItemIndex { get; set; }
    public virtual string NormalProgress { get; set; }
    public virtual double PercentCompleted { get; set; }
    public virtual string ErrorProgress { get; set; }

    /// <summary>
    /// A plain wrapper over the backing field. Setting it has no side effects and does no checks.
    /// </summary>
    public JobStatus Status
    {
        get => _Status;
        set => _Status = value;
    }

    public long ParentId { get; set; }
    public long SessionId { get; set; }

    public ErrorInfo ErrorInfo
    {
        get => _errorInfo;
        set => _errorInfo = value;
    }

    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public bool CanProvidePercentage { get; set; }
}
#endregion
