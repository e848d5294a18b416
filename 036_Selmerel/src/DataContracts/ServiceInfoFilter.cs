/*
 * Equality filters on ServiceInfo by name, active flag, service type and status; the class
 * declares an empty primary constructor.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("ServiceInfo")]
public class ServiceInfoFilter(): PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Name { get; set; }
    /// <summary>
    /// IsActive is a plain bool, so it always holds a value, false unless set.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public bool IsActive { get; set; }
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public ProductType ServiceType { get; set; }
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Status { get; set; }
}
