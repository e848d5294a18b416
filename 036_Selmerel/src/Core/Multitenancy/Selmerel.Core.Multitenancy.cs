/*
 * Declares the multitenancy contracts. ITenantManagementService covers tenant creation, update,
 * lookup, validation, user checks and repository upgrades. The enums choose cloud resource kinds,
 * message transport and whether tenants are isolated by schema or by database, and the delegate
 * type passes a PersistableItemChangeMessage.
 */
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataContracts.Server.Multitenancy;

namespace Selmerel.Core.Multitenancy;

public enum CloudResourceType
{
    ResourceGroup,
    CloudFileConnection,
    GitRepository,
    Database
}

public interface ICloudResourceGroup
{
    /// <summary>
    /// Since C# 8, interface members may carry an explicit public modifier; it matches their
    /// implicit accessibility.
    /// </summary>
    public string Name { get; set; }
    public string Location { get; set; }
    public bool IsDefault { get; set; }
}

public interface ITenantManagementService
{
    void SaveMultiTenantConfig(MultitenantConfig multiTenantConfig);
    void AddTenant(TenantInfo tenantInfo, User user, bool createRepo);
    void UpdateTenant(TenantInfo tenantInfo, bool configureRepo);
    void UpdateTenant(TenantInfo tenantInfo, bool configureRepo, User user);
    void UpdateUser(User user);
    void ActivateTenant(TenantInfo tenantInfo);
    /// <summary>
    /// A call such as SaveTenant(tenant, user) binds to this void overload with createRepo true.
    /// The Task overload is chosen only when a List&lt;User&gt; is passed as the third argument.
    /// </summary>
    void SaveTenant(TenantInfo tenantInfo, User user, bool createRepo = true);
    Task SaveTenant(TenantInfo tenantInfo, User defaultUser, List<User> users);
    void DeleteTenant(string tenantId, bool deleteDb);
    IEnumerable<string> GetAliveWorkers();
    IEnumerable<string> GetAliveAiServices();
    TenantOrganizationService[] GetTenantsWithOrganization(TenantInfoFilter tenantInfoFilter);
    TenantInfo[] GetTenants(TenantInfoFilter tenantInfoFilter);
    void BuildMultitenantRepo(DatabaseInfo dbInfo);
    void SendConfirmationEmail(UserSignUpDTO model);
    TenantInfo GetTenantById(long id);
    TenantInfo GetTenantByName(string tenantName);
    TenantInfo GetTenantByDomain(string domain);
    TenantInfo GetTenantByOrganizationId(Guid organizationId);
    Organization ValidateOrganizationName(Guid organizationId, string organizationName);
    TenantInfo ValidateDomainName(long tenantId, string domainName);
    bool CheckIfMultiTenantDbExists();
    IEnumerable<OrganizationUserDTO> GetOrganizationUsers(string organizationId);
    bool CheckIfUserExistsInTenant(TenantInfo tenantInfo, string email);
    int GetTrialDays(Guid organizationId);
    bool CheckIfUserIsAuthorizeForTenant(TenantInfo tenantInfo, string email);
    Task UpgradeAllTenantRepositoriesAsync();
    void UpgradeLandlordDatabase();
}

public enum MassTransitTransport
{
    RabbitMq,
    InMemory,
    AzureServiceBus
}

public delegate void MultitenantConfigPersistableItemChanged(PersistableItemChangeMessage message);

/// <summary>
/// Schema is 0, so an unset TenantIsolation value is Schema.
/// </summary>
public enum TenantIsolation
{
    Schema,
    Database,
}
