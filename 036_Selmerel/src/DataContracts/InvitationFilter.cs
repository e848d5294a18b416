/*
 * Equality filters on the Invitation table. Token and OrganizationId are strings here, while the
 * Invitation row holds them as Guid, so callers pass their text form.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "Invitation")]
public class InvitationFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Email { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Token { get; set; }
    
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string OrganizationId { get; set; }
}
