/*
 * Filter over the RestApiDepConfig table. Each of its four properties is an equality column,
 * selecting rows by deployment id, dep file path, endpoint path and REST method.
 */
namespace Selmerel.Core
{
    [PersistableTable(TableName = "RestApiDepConfig")]
    public class ResApiDepConfigFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string DepFilePath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string EndPointPath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public RestMethod RestMethod { get; set; }
    }
}
