using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Selects server events: by id (paging forward from FromId or backward from
    /// FromIdDescending), severity, creation date range, server names and a search text that is
    /// matched against the component and the message.
    /// </summary>
    [Serializable]
    public class ServerEventFilter : PersistableFilterBase
    {
        /// <summary>
        /// Events with an Id above this one; 0 adds no condition.
        /// </summary>
        [PersistableFilterColumn(ColumnName = "Id", Operator = FilterOperator.GreaterThan)]
        public long FromId { get; set; }

        /// <summary>
        /// Events with an Id below this one; 0 adds no condition.
        /// </summary>
        [PersistableFilterColumn(ColumnName = "Id", Operator = FilterOperator.LessThan)]
        public long FromIdDescending { get; set; }

        /// <summary>
        /// The severities to show, ORed together; All shows every event.
        /// </summary>
        public ServerEventSeverity Severity { get; set; } = ServerEventSeverity.All;

        /// <summary>
        /// The single severities that Severity holds, as the IN list of the Severity column; null
        /// (no condition) when Severity holds All.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [PersistableFilterColumn(ColumnName = "Severity", Operator = FilterOperator.InList)]
        public List<ServerEventSeverity> Severities
        {
            get
            {
                if (Severity.HasFlag(ServerEventSeverity.All))
                    return null;

                return Enum.GetValues<ServerEventSeverity>()
                    .Where(s => s != ServerEventSeverity.All && Severity.HasFlag(s))
                    .ToList();
            }
        }

        /// <summary>
        /// Range of the creation date; FromDate and ToDate give the bounds of a custom range.
        /// </summary>
        [PersistableFilterColumn(ColumnName = "CreateDtTm", Operator = FilterOperator.DateRange)]
        public DateRangeType DataRange { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        public string SearchText { get; set; }

        /// <summary>
        /// Events of these servers only; an empty list adds no condition.
        /// </summary>
        [PersistableFilterColumn(ColumnName = "ServerName", Operator = FilterOperator.InList)]
        public List<string> ServerNames { get; set; } = new List<string>();

        public ServerEventFilter()
        {
        }

        public ServerEventFilter(ServerEventFilter filter)
            : base(filter)
        {
            FromId = filter.FromId;
            FromIdDescending = filter.FromIdDescending;
            Severity = filter.Severity;
            DataRange = filter.DataRange;
            FromDate = filter.FromDate;
            ToDate = filter.ToDate;
            SearchText = filter.SearchText;
            ServerNames.AddRange(filter.ServerNames);
        }
    }
}
