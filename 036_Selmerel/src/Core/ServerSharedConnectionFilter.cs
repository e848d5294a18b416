/*
 * A filter on the ServerSharedConnection table that matches rows by equal deployment config id and
 * shared connection name.
 */
namespace Selmerel.Core
{
    [PersistableTable(TableName = "ServerSharedConnection")]
    public class ServerSharedConnectionFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentConfigId { get; set; }
        
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string SharedConnectionName { get; set; }
    }
}
