/*
 * Defines one persisted trace record, stored in the JobTrace table through the Persistable
 * attributes, along with three fixed-width text renderings of it and a mapping from trace severity
 * to message type. Every constructor except the parameterless one stamps CreateDtTm with the
 * current UTC time. The renderings fall back to the TraceEvent description when Message is blank.
 */
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.Serialization;
using Selmerel.DataContracts;

namespace Selmerel.Core;

[Serializable]
[PersistableTable("JobTrace")]
[DebuggerDisplay("{GetType().Name} {Message}")]
public class TraceItem
{
    /// <summary>
    /// Leaves CreateDtTm at DateTime.MinValue and every other member at its default, for code that
    /// fills the properties itself.
    /// </summary>
    public TraceItem()
    {
    }

    /// <summary>
    /// The chained constructor already sets Message, Severity and CreateDtTm; this one adds the
    /// action name and stamps the time again.
    /// </summary>
    public TraceItem(string text, string? action, TraceSeverity level = TraceSeverity.Info) : this(text, level)
    {
        ActionName = action;
        CreateDtTm = DateTime.UtcNow;
    }

    public TraceItem(string? text, TraceSeverity level = TraceSeverity.Info)
    {
        Message = text;
        CreateDtTm = DateTime.UtcNow;
        Severity = level;
    }

    /// <summary>
    /// Always tagged VerificationError; severity comes from the message type through
    /// AppMessage.GetTraceSeverity.
    /// </summary>
    public TraceItem(VerificationMessage message)
    {
        TraceEvent = Core.TraceEvent.VerificationError;
        Severity = AppMessage.GetTraceSeverity(message.MessageType);
        Message = message.Message;
        ActionName = message.Name;
        CreateDtTm = DateTime.UtcNow;
    }

    public TraceItem(TraceEvent traceEvent, string? message)
    {
        TraceEvent = traceEvent;
        Message = message;
        CreateDtTm = DateTime.UtcNow;
    }

    public TraceItem(TraceEvent traceEvent)
    {
        TraceEvent = traceEvent;
        CreateDtTm = DateTime.UtcNow;
    }

    [PersistableColumn(128)] public string? ActionName { get; set; }

    [PersistableColumn(ColumnName = "Message", DbType = CoreDbType.NText)]
    public string? Message { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    /// <summary>
    /// Stored as the enum's integer value, so renumbering TraceSeverity members changes how
    /// existing rows read.
    /// </summary>
    [PersistableColumn(EnumStorage = EnumStorage.Value, DbType = CoreDbType.Int32, ColumnName = "Severity")]
    public TraceSeverity Severity { get; set; }

    /// <summary>
    /// Gets or sets RequestId, which uniquely identities the lifecycle of a request on the server.
    /// It is used to trace a request along the entire execution path, from remote client to server-side DAL.
    /// </summary>
    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? RequestId { get; set; }

    [PersistableColumn(EnumStorage = EnumStorage.Value)]
    public FileTraceLevel Level { get; set; }

    [PersistableColumn] public long TraceSessionId { get; set; }

    [PersistableColumn] public long ParentJobId { get; set; }

    [PersistableColumn] public long SessionId { get; set; }

    [DataMember]
    [PersistableColumn]
    public long JobId { get; set; }

    /// <summary>
    /// SystemGenerated leaves the value for the store to assign; no constructor sets it, so a new
    /// item holds 0.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    [PersistableColumn] public long SubProcessId { get; set; }

    [PersistableColumn(256)]
    public string? Document { get; set; }

    /// <summary>
    /// Stored by name, unlike Severity, so renaming a TraceEvent member changes the stored text
    /// while renumbering does not.
    /// </summary>
    [PersistableColumn(EnumStorage = EnumStorage.Name)]
    public TraceEvent TraceEvent { get; set; }

    [PersistableColumnIgnore] public TraceContentType ContentType { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? SqlStatement { get; set; }

    [PersistableColumn(EnumStorage = EnumStorage.Name)]
    public AdditionalInfoType AdditionalInfoType { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? RestRequestBody { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? RecordText { get; set; }

    [PersistableColumn(DbType = CoreDbType.Text)]
    public string? ServerName { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml, DbType = CoreDbType.Text)]
    public ErrorInfo? ErrorInfo { get; set; }

    [PersistableColumnIgnore]
    public string TraceLine
    {
        get
        {
            // Example: a null Message with ActionName "Load" gives "Load: " followed by the
            // TraceEvent description.
            var strTraceEvent = string.IsNullOrWhiteSpace(Message) ? TraceEvent.GetDescription() : Message;

            if (!string.IsNullOrWhiteSpace(ActionName))
                strTraceEvent = $"{ActionName}: {strTraceEvent}";

            var format =
                "{4,-10} {3,-25} {0,-7}: {1,22}: {2} \r\n";

            // Columns in order: Id left-aligned in 10, ServerName in 25, JobId in 7 then a colon,
            // local time right-aligned in 22 then a colon, then the text and CRLF. ToLocalTime
            // treats Utc and Unspecified values as UTC, which matches the UtcNow the constructors
            // store.
            return string.Format(format, JobId, CreateDtTm.ToLocalTime(), strTraceEvent, ServerName, Id);
        }
    }

    [PersistableColumnIgnore]
    public string TraceLineWithSession
    {
        get
        {
            // Unlike TraceLine, this omits the action name and shows TraceSessionId where
            // TraceLine shows JobId, with Id padded to 7.
            var strTraceEvent = string.IsNullOrWhiteSpace(Message) ? TraceEvent.GetDescription() : Message;

            var format = "{4,-7} {3,-25} {0,-7}: {1,22}: {2} \r\n";
            return string.Format(format, TraceSessionId, CreateDtTm.ToLocalTime(), strTraceEvent, ServerName, Id);
        }
    }

    public string TraceLineWithRequestId
    {
        get
        {
            var strTraceEvent = string.IsNullOrWhiteSpace(Message) ? TraceEvent.GetDescription() : Message;

            var format = "{4,-8} {3,-24} {0,-45} {1,-30}{2} \r\n";
            // RequestId is padded to 45 and the local time left-aligned in 30, with no separator
            // before the text.
            return string.Format(format, RequestId, CreateDtTm.ToLocalTime(), strTraceEvent, ServerName, Id);
        }
    }
}

public static class TraceSeverityExtensionMethods
{
    public static MessageType GetMessageType(this TraceSeverity severity)
    {
        // Any severity not listed maps to Error.
        return severity switch
        {
            TraceSeverity.Info => MessageType.Information,
            TraceSeverity.Warning => MessageType.Warning,
            TraceSeverity.Error => MessageType.Error,
            TraceSeverity.HighlightedInfo => MessageType.HighlightedInfo,
            _ => MessageType.Error
        };
    }
}
