/*
 * Equality filters on the Organization table. Id is a nullable Guid so it can be left unset; Name
 * and ChatBotTenantName are strings.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("Organization")]
public class OrganizationFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid? Id { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string Name { get; set; }
    
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string ChatBotTenantName { get; set; }
}
