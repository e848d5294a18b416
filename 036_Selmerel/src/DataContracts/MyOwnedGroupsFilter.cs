/*
 * Equality filter on MyOwnedGroups that matches rows by the CreatedBy value.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "MyOwnedGroups")]
public class MyOwnedGroupsFilter: PersistableFilterBase
{
    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public string CreatedBy { get; set; }
}
