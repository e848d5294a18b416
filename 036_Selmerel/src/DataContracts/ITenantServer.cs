/*
 * Server-side contract for multitenant administration. It saves, sets and loads the multitenant
 * config, manages tenants, organizations, users and repositories, and reports the workers and AI
 * services that are alive. It also inherits connection creation, processing and disposal. Tenants
 * are deleted by string ID but have their domains validated by long ID, while organizations are
 * addressed by Guid.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts.Server.Multitenancy;

namespace Selmerel.DataContracts;

public interface ITenantServer : ICreatesConnection, IProcessor, IDisposable
{
    void SaveMultiTenantConfig(MultitenantConfig multiTenantConfig);
    void AddTenant(TenantInfo tenantInfo, User user, bool buildRepo);
    void UpdateTenantInfo(TenantInfo tenantInfo, bool configureRepo, User user);
    /// <summary>
    /// Overload that takes no user; the other form passes a User along with the same arguments in a
    /// different order.
    /// </summary>
    void UpdateTenantInfo(TenantInfo tenantInfo, bool configureRepo);
    /// <summary>
    /// The deleteDb flag decides whether the tenant's database goes as well.
    /// </summary>
    void DeleteTenant(string tenantId, bool deleteDb);
    TenantInfo[] GetTenants(TenantInfoFilter tenantInfoFilter);
    TenantOrganizationService[] GetTenantsWithOrganization(TenantInfoFilter tenantInfoFilter);
    IEnumerable<string> GetAliveWorkers();
    IEnumerable<string> GetAliveAiServices();
    void BuildMultitenantRepo(DatabaseInfo dbInfo);
    void BuildRepository(TenantInfo tenantInfo, User user);
    void SendConfirmationEmail(UserSignUpDTO tenantSignUpDTO);
    TenantInfo GetTenant(TenantInfoFilter tenantInfoFilter);
    void AddOrganization(Organization organizationInfo);
    void UpdateOrganizationInfo(Organization organizationInfo);
    void DeleteOrganization(Guid organizationId);
    Organization[] GetOrganizations(OrganizationFilter organizationFilter);
    Organization GetOrganizationByName(OrganizationFilter organizationFilter);
    /// <summary>
    /// Takes a nullable organization ID, unlike the other Guid-based lookups here.
    /// </summary>
    Organization GetOrganizationById(Guid? organizationId);
    TenantInfo GetTenantByOrganizationId(Guid organizationId);
    Organization ValidateOrganizationName(Guid organizationId, string organizationName);
    TenantInfo ValidateDomainName(long tenantId, string domainName);
    void SetMultitenantConfig(MultitenantConfig multitenantConfig);
    void LoadMultitenantConfig();
    void UpdateUser(User user);
    void ActivateTenant(TenantInfo tenantInfo);
    bool CheckIfMultiTenantDbExists();
    int GetTrialDays(Guid organizationId);
}
