/*
 * Describes equality filters over the ApiPermissions table, one property per column. The
 * two-argument constructor presets the resource and group pair, and the empty one leaves every id
 * at its default of 0.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "ApiPermissions")]
public class ApiPermissionsFilter: PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long ResourcePermissionsID { get; set; }
    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public long ResourceRequestId { get; set; }
    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public long ResourceId { get; set; }
    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public long GroupId { get; set; }
    [PersistableFilterColumn( Operator = FilterOperator.Equal)]
    public long RoleUserId { get; set; }
    /// <summary>
    /// Excluded from column mapping, so it never becomes a filter condition.
    /// </summary>
    [PersistableColumnIgnore]
    public string SearchText { get; set; } = null;

    public ApiPermissionsFilter(long resourceId,long groupId)
    {
        ResourceId = resourceId;
        GroupId = groupId;
    }

    public ApiPermissionsFilter()
    {
        
    }
}
