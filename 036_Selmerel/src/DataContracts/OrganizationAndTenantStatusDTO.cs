/*
 * Three flags reporting whether email confirmation, organization creation and tenant creation are
 * done.
 */
namespace Selmerel.DataContracts;

public class OrganizationAndTenantStatusDTO
{
    public bool IsEmailConfirmed { get; set; }
    public bool IsOrganizationCreated { get; set; }
    public bool IsTenantCreated { get; set; }
}
