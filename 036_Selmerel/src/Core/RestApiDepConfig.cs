/*
 * Defines a persistable record that ties a deployment id to a deployment file path, prefix,
 * endpoint path and REST method, plus a filter over the same table.
 */
namespace Selmerel.Core
{
    [PersistableTable]
    public class RestApiDepConfig : PersistableTableBase
    {
        public long DeploymentId { get; set;}
        public string DepFilePath { get; set; }
        public string Prefix { get; set; }
        public string EndPointPath { get; set; }
        public RestMethod RestMethod { get; set; }
    }

    /// <summary>
    /// TableName points this filter at the RestApiDepConfig table, and each property is marked for
    /// an equality match.
    /// </summary>
    [PersistableTable(TableName = "RestApiDepConfig")]
    public class RestApiDepConfigFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string DepFilePath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Prefix { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; set; }
    }
}
