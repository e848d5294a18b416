/*
 * Tenant view that also carries the organization name and creator, copied from a
 * Server.Multitenancy.TenantOrganizationService instance.
 */
using System;

namespace Selmerel.DataContracts;

public class TenantOrganizationDTO
{
    public long Id { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public Guid? OrganizationId { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }
    public string OrganizationName { get; set; }
    public DateTime LicenseExpiry { get; set; }
    public string CreatedBy { get; set; }

    public TenantOrganizationDTO()
    {
    }

    public TenantOrganizationDTO(Server.Multitenancy.TenantOrganizationService info)
    {
        // Follows the same expiry rule as TenantInfoDTO: no license yields MinValue, a set
        // ExpirationDate wins, and otherwise TrialPeriod is used. For example, an ExpirationDate
        // left at MinValue gives TrialPeriod as LicenseExpiry.
        var date = info.License != null
            ? info.License.ExpirationDate != DateTime.MinValue
                ? info.License.ExpirationDate
                : info.License.TrialPeriod
            : DateTime.MinValue;

        Id = info.Id;
        Name = info.Name;
        IsActive = info.IsActive;
        OrganizationId = info.OrganizationId;
        Description = info.Description;
        Status = info.Status;
        OrganizationName = info.OrganizationName;
        LicenseExpiry = date;
        CreatedBy = info.CreatedBy;
    }
}
