/*
 * Equality filters on the Group table, by creator id and by the CreatedBy string.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "Group")]
public class GroupFilter: PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long GroupCreatorId { get; set; }

    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public string CreatedBy { get; set; }
}
