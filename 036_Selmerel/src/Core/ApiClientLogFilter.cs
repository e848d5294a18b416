using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Server;

namespace Selmerel.Core;

/// <summary>
/// Selects API log records (table ApiLogs): by id (paging forward from FromId or backward from
/// FromIdDescending), log type, a date range (FromDate and ToDate bound a custom range) and a
/// search text.
/// </summary>
[Serializable]
public class ApiClientLogFilter : PersistableFilterBase
{
    /// <summary>
    /// Records with a LogId above this one; 0 adds no condition.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "LogId", Operator = FilterOperator.GreaterThan)]
    public long FromId { get; set; }

    /// <summary>
    /// Records with a LogId below this one; 0 adds no condition.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "LogId", Operator = FilterOperator.LessThan)]
    public long FromIdDescending { get; set; }

    /// <summary>
    /// All adds no condition.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "LogType", Operator = FilterOperator.InList)]
    public ApiLogType LogType { get; set; } = ApiLogType.All;

    [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.DateRange)]
    public DateRangeType DataRange { get; set; }

    public DateTime? FromDate { get; set; }

    public DateTime? ToDate { get; set; }

    public string SearchText { get; set; }

    /// <summary>
    /// The filter as the query parameters of the GetApiLogs call; each ordering is sent as
    /// "FieldName|SortOrder".
    /// </summary>
    public Dictionary<string, object> BuildApiLogFilter()
    {
        return new Dictionary<string, object>
        {
            { "MaxItems", MaxItems },
            { "FromId", FromId },
            { "FromIdDescending", FromIdDescending },
            { "DataRange", DataRange },
            { "logType", LogType },
            { "StartAt", StartAt },
            { "OrderByList", OrderByList?.Select(item => $"{item.FieldName}|{item.SortOrder}").ToDelimitedString() },
            { "SearchText", SearchText },
            { "FromDate", FromDate },
            { "ToDate", ToDate }
        };
    }
}
