/*
 * Describes a query against the Deployment table: each attributed property becomes a filter
 * condition on its column, with FromDate mapped onto UpdateDtTm using greater-or-equal and the
 * rest compared for equality.
 */
using Selmerel.Core;
using System;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer
{
    [PersistableTable(TableName = "Deployment")]
    public class DeploymentFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(ColumnName = "UpdateDtTm", Operator = FilterOperator.GreaterThanEqual)]
        public DateTime? FromDate { get; init; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; init; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public bool IsInternal { get; set; }
    }
}
