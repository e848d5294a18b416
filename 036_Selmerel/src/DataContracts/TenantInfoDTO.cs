/*
 * Flattened tenant view for callers. The copying constructor takes id, name, active flag,
 * organization, description and status from a TenantInfo and derives LicenseExpiry.
 */
using System;

namespace Selmerel.DataContracts;

public class TenantInfoDTO
{
    public long Id { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public Guid? OrganizationId { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }
    public DateTime LicenseExpiry { get; set; }
    public string LicenseKey { get; set; }

    public TenantInfoDTO()
    {
    }

    public TenantInfoDTO(TenantInfo info)
    {
        // With no license the value is DateTime.MinValue. Otherwise it is ExpirationDate, unless
        // ExpirationDate is MinValue, in which case TrialPeriod is used.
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
        LicenseExpiry = date;
    }
}
