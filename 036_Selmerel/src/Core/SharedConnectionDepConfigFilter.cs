namespace Selmerel.Core
{
    /// <summary>
    /// Filter on SharedConnectionsDepConfig; each property is an equality condition on the column
    /// of the same name.
    /// </summary>
    [PersistableTable(TableName = "SharedConnectionsDepConfig")]
    public class SharedConnectionDepConfigFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long DeploymentId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string DepFilePath { get; set; }
    }
}
