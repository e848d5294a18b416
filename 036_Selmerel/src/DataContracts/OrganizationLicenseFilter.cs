/*
 * Equality filters on the OrganizationLicense table by id, organization, license key and
 * organization type.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("OrganizationLicense")]
public class OrganizationLicenseFilter : PersistableFilterBase
{
    /// <summary>
    /// All four filter values are nullable or reference types, so any of them can be left unset.
    /// </summary>
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long? Id { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid? OrganizationId { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string LicenseKey { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public OrganizationType? OrganizationType { get; set; }
}
