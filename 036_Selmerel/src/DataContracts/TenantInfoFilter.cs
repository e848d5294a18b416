/*
 * Equality filters on the Tenant table. Id and IsActive are value types and always carry a value,
 * while OrganizationId is matched as a string although TenantInfo stores a Guid.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("Tenant")]
public class TenantInfoFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long Id { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Name { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public bool IsActive { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string OrganizationId { get; set; }
}
