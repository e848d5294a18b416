/*
 * Filter for the Documents table that matches Id, Priority and DocumentType by equality against
 * the columns named in each attribute.
 */
namespace Selmerel.Core;

[PersistableTable(TableName = "Documents")]
public class DocumentFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal, ColumnName = "Id")]
    public long Id { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal, ColumnName = "Priority")]
    public DocumentPriority Priority { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal, ColumnName = "DocumentType")]
    public string DocumentType { get; set; } = string.Empty;
}
