/*
 * Filter for trace queries on the Tracer table. Severity matches rows at or above its value and
 * defaults to Info, JobId matches exactly, and SearchText is applied to the Message column.
 */
namespace Selmerel.Core;

[Serializable]
[PersistableTable("Tracer")]
public class TraceItemFilter : PersistableFilterBase
{
    public TraceItemFilter()
    {
        Severity = TraceSeverity.Info;
    }

    /// <summary>
    /// Copies the base state plus JobId, Orientation and Severity; the other properties start at
    /// their defaults.
    /// </summary>
    public TraceItemFilter(TraceItemFilter filter) : base(filter)
    {
        JobId = filter.JobId;
        Orientation = filter.Orientation;
        Severity = filter.Severity;
    }
    
    public long MinTraceId { get; set; }

    public long MaxTraceId { get; set; }

    public long SessionId { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.GreaterThanEqual)]
    public TraceSeverity Severity { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long JobId { get; set; }

    public long TraceSessionId { get; set; }

    public FilterOrientation Orientation { get; set; }

    [PersistableFilterColumn(ColumnName = "Message")]
    public string? SearchText { get; set; }
}
