/*
 * Query filter mapped to the DataModelDepConfig table, with Name, DeploymentId and AllowedUsers
 * marked as equality filter columns; the persister filters by DeploymentId alone.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [PersistableTable(TableName = "DataModelDepConfig")]
    public class DataModelDepConfigFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string AllowedUsers { get; set; }
    }
}
