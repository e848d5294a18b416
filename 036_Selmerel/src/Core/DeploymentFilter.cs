/*
 * Filters the Deployment table by exact Name and Id, and by FromDate, which matches rows whose
 * UpdateDtTm is strictly later.
 */
namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "Deployment")]
    public class DeploymentFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(ColumnName = "UpdateDtTm", Operator = FilterOperator.GreaterThan)]
        public DateTime? FromDate { get; init; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; } = null;

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; init; } = 0;
    }
}
