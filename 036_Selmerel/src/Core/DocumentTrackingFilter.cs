/*
 * Equality filter on the DocumentTracking table's DocumentId column, using the string given here.
 */
namespace Selmerel.Core
{
    [PersistableTable(TableName = "DocumentTracking")]
    public class DocumentTrackingFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal, ColumnName = "DocumentId")]
        public string DocumentId { get; set; }
    }
}
