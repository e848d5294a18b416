/*
 * Landlord-side tenant service that mostly passes tenant, user and configuration calls straight to
 * an ITenantServer. SaveTenant adds its own steps in a fixed order: give the tenant a default
 * license if it has none, add it through the server, activate a license key if one is present,
 * insert the supplied users into the tenant's own database, then publish a TenantInfoQueueMessage.
 * The user checks open a connection to each tenant's own database and match on the upper-cased
 * email. The upgrade methods rebuild the landlord database or run the tenant upgrade script and
 * the vector schema upgrade, with up to ten tenants in parallel.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Message_Queue;
using Selmerel.DataTransfer;
using Selmerel.Licensing.NetCore;
using MultitenantLandlordService.Persisters;
using File = System.IO.File;
using System.Linq;
using Selmerel.DataContracts.Server.Multitenancy;
using MultitenantLandlordService.Common;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Oql;
using Selmerel.ServerManager.VectorDb;
using System.Collections.Concurrent;

namespace MultitenantLandlordService.Services;

public class TenantManagementService : ITenantManagementService
{
    /// <summary>
    /// The backing server that the one-line public methods call unchanged.
    /// </summary>
    ITenantServer _server;

    TenantLicenseManagementService _tenantLicenseManagementService;

    AppConfig _appConfig;

    public TenantManagementService(ITenantServer server, TenantLicenseManagementService _tenantLicenseManagementService, AppConfig appConfig)
    {
        _server = server;
        // The parameter has the same name as the field, so the "this." qualifier is what assigns
        // the field.
        this._tenantLicenseManagementService = _tenantLicenseManagementService;
        this._appConfig = appConfig;
    }

    public void SaveMultiTenantConfig(MultitenantConfig multiTenantConfig)
    {
        _server.SaveMultiTenantConfig(multiTenantConfig);
    }

    public void AddTenant(TenantInfo tenantInfo, User user, bool createRepo)
    {
        _server.AddTenant(tenantInfo, user, createRepo);
    }

    public void UpdateTenant(TenantInfo tenantInfo, bool configureRepo)
    {
        _server.UpdateTenantInfo(tenantInfo, configureRepo);
    }

    public void UpdateTenant(TenantInfo tenantInfo, bool configureRepo, User user)
    {
        _server.UpdateTenantInfo(tenantInfo, configureRepo, user);
    }

    public void UpdateUser(User user)
    {
        _server.UpdateUser(user);
    }

    public void ActivateTenant(TenantInfo tenantInfo)
    {
        _server.ActivateTenant(tenantInfo);
    }

    public int GetTrialDays(Guid organizationId)
    {
        return _server.GetTrialDays(organizationId);
    }

    /// <summary>
    /// Saves the tenant.
    /// </summary>
    /// <param name="tenantInfo">The tenant info.</param>
    /// <param name="defaultUser">The default user.</param>
    /// <param name="users">The users to add to the tenant.</param>

    public async Task SaveTenant(TenantInfo tenantInfo, User defaultUser, List<User> users)
    {
        // A null tenant ends the call with nothing saved, activated or published.
        if (tenantInfo == null)
            return;

        // Runs the overload below with createRepo true. A tenant without a license gets a default
        // one before the server adds it, so the key check below reads the license that was
        // actually saved.
        SaveTenant(tenantInfo, defaultUser);

        // A license is activated only when it carries a non-empty key.
        if (!string.IsNullOrEmpty(tenantInfo?.License?.Key))
        {
            ActivateTenantLicense(tenantInfo);
        }

        // Users are inserted after the tenant has been added, because the insert goes through
        // tenantInfo.ServerDbInfo.
        AddUsersInTenant(users, tenantInfo);

        // The message goes out only after every step above has returned without throwing.
        PublishTenantInfoMessage(tenantInfo);
    }

    private void AddUsersInTenant(List<User> users, TenantInfo tenantInfo)
    {
        // An empty list returns before any connection is opened. This check comes before the
        // tenant null check.
        if (users.Count == 0) return;

        if (tenantInfo == null)
            throw new SelmerelApiBadRequestException(Selmerel.Localization.Localizable.Messages.TenantNotFound.Text);

        // The connection targets the tenant's own database and is disposed when the method
        // returns.
        using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();
        UserInfoPersister userPersister = new(tenantInfo.ServerDbInfo);
        userPersister.Insert(users, connection);
    }

    private void ActivateTenantLicense(TenantInfo tenantInfo)
    {
        // The activation is identified by the license key and by the tenant name used as the
        // subdomain.
        var activation = new TenantActivationModel
        {
            Key = tenantInfo.License.Key,
            Subdomain = tenantInfo.Name
        };

        _tenantLicenseManagementService.ActivateLicense(activation);
    }

    private static void PublishTenantInfoMessage(TenantInfo tenantInfo)
    {
        var queueMsg = new TenantInfoQueueMessage()
        {
            TenantInfo = tenantInfo,
            Added = true
        };

        // Uses the bus held in the static JaldaLinContext rather than an injected endpoint, which
        // lets this method be static.
        JaldaLinContext.MassTransitBus.PublishNoBlock(queueMsg);
    }

    public void SaveTenant(TenantInfo tenantInfo, User user, bool createRepo = true)
    {
        // An existing license is kept as it is. Only a missing one is replaced by a standard
        // license built for the tenant's organization id.
        if (tenantInfo.License == null)
        {
            var licenseBuilder = new LicenseBuilder(tenantInfo.OrganizationId);
            licenseBuilder.CreateDataPrepStandard();
            tenantInfo.License = licenseBuilder.License;
        }

        AddTenant(tenantInfo, user, createRepo);
    }


    public void DeleteTenant(string tenantId, bool deleteDb)
    {
        _server.DeleteTenant(tenantId, deleteDb);
    }

    public IEnumerable<string> GetAliveWorkers()
    {
        return _server.GetAliveWorkers();
    }

    public IEnumerable<string> GetAliveAiServices()
    {
        return _server.GetAliveAiServices();
    }

    public TenantInfo[] GetTenants(TenantInfoFilter tenantInfoFilter)
    {
        return _server.GetTenants(tenantInfoFilter);
    }

    public TenantOrganizationService[] GetTenantsWithOrganization(TenantInfoFilter tenantInfoFilter)
    {
        return _server.GetTenantsWithOrganization(tenantInfoFilter);
    }

    public void BuildMultitenantRepo(DatabaseInfo dbInfo)
    {
        _server.BuildMultitenantRepo(dbInfo);
    }

    public void SendConfirmationEmail(UserSignUpDTO model)
    {
        _server.SendConfirmationEmail(model);
    }

    public TenantInfo GetTenantById(long id)
    {
        TenantInfoFilter tenantInfoFilter = new()
        {
            Id = id
        };

        var tenants = _server.GetTenant(tenantInfoFilter);

        return tenants;
    }

    public TenantInfo GetTenantByName(string tenantName)
    {
        TenantInfoFilter tenantInfoFilter = new();
        tenantInfoFilter.Name = tenantName;
        var tenant = _server.GetTenant(tenantInfoFilter);

        return tenant;
    }

    /// <summary>
    /// The domain is matched against the Name filter, so this returns the same tenant as
    /// GetTenantByName with the same string.
    /// </summary>
    public TenantInfo GetTenantByDomain(string domain)
    {
        TenantInfoFilter tenantInfoFilter = new()
        {
            Name = domain
        };
        return _server.GetTenant(tenantInfoFilter);
    }

    public TenantInfo GetTenantByOrganizationId(Guid organizationId)
    {
        return _server.GetTenantByOrganizationId(organizationId);
    }

    public Organization ValidateOrganizationName(Guid organizationId, string organizationName)
    {
        var org = _server.ValidateOrganizationName(organizationId, organizationName);

        return org;
    }

    public TenantInfo ValidateDomainName(long tenantId, string domainName)
    {
        return _server.ValidateDomainName(tenantId, domainName);
    }

    public bool CheckIfMultiTenantDbExists()
    {
        return _server.CheckIfMultiTenantDbExists();
    }

    /// <summary>
    /// Produces one entry per tenant of the organization. Each entry comes from that tenant's own
    /// database, queried with an unrestricted filter, and each iteration opens and disposes its own
    /// connection.
    /// </summary>
    public IEnumerable<OrganizationUserDTO> GetOrganizationUsers(string organizationId)
    {
        var tenants = GetTenants(new TenantInfoFilter()
        {
            OrganizationId = organizationId
        });

        var orgUsers = new List<OrganizationUserDTO>();
        foreach (var tenant in tenants)
        {
            var userPersister = new TenantUserPersister(tenant.ServerDbInfo);
            var filter = new UserQueryFilter();
            using var connection = tenant.ServerDbInfo.CreateAndOpenConnection();
            var users = userPersister.Query(filter, connection);
            var orgUser = new OrganizationUserDTO()
            {
                TenantName = tenant.Name,
                Users = users.ToList()
            };
            orgUsers.Add(orgUser);
        }

        return orgUsers;
    }

    public bool CheckIfUserExistsInTenant(TenantInfo tenantInfo, string email)
    {
        var userPersister = new TenantUserPersister(tenantInfo.ServerDbInfo);
        var filter = new UserQueryFilter
        {
            NormalizedEmailAddress = email.ToUpper()
        };
        using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();
        var users = userPersister.Query(filter, connection);

        return users != null && users.Any();
    }

    /// <summary>
    /// The answer depends only on the first matching user's lock-out flag.
    /// </summary>
    public bool CheckIfUserIsAuthorizeForTenant(TenantInfo tenantInfo, string email)
    {
        var userPersister = new TenantUserPersister(tenantInfo.ServerDbInfo);
        var filter = new UserQueryFilter
        {
            NormalizedEmailAddress = email.ToUpper()
        };
        using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();
        var users = userPersister.Query(filter, connection);

        //locked-out user will always have 1 tenant(license is transferred to organization)
        if (users != null && users.Count() >= 1)
        {
            return !users.First().IsLockedOut;
        }

        // Reached only when no user matched or the query returned null, so this always yields
        // false.
        return users != null && users.Any();

    }

    /// <summary>
    /// Upgrades the landlord db.
    /// </summary>
    public void UpgradeLandlordDatabase()
    {
        // The landlord database info comes from the static multitenant config, and a null config
        // passes null here.
        MultitenantRepositoryBuilder builder = new(JaldaLinContext.MultitenantConfig?.TenantDbInfo, _appConfig, null);
        builder.BuildMultiTenantDb(true);
    }


    public async Task UpgradeAllTenantRepositoriesAsync()
    {
        // Both scripts are read once and shared by every tenant.
        var (sqlScript, postgresScript) = Repository.GetTenantUpgradeScript();
        var tenants = GetTenants(new TenantInfoFilter());

        var errors = new ConcurrentBag<string>();

        // At most ten tenants are upgraded at the same time.
        var options = new ParallelOptions { MaxDegreeOfParallelism = 10 };

        await Parallel.ForEachAsync(tenants, options, async (tenant, token) =>
        {
            try
            {
                // Any provider other than SQL Server gets the PostgreSQL script.
                var script = tenant.ServerDbInfo.DataProvider == DataProviderType.SqlServer ? sqlScript : postgresScript;
                var repoTask = UpgradeTenantRepositoryAsync(tenant, script, token);
                var vectorTask = UpgradeVectorRepositoryAsync(tenant, token);

                // A tenant's relational and vector upgrades run at the same time, and both must
                // finish before that tenant counts as done.
                await Task.WhenAll(repoTask, vectorTask).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // A failure is recorded as "name: message", and the remaining tenants keep
                // upgrading.
                errors.Add($"{tenant.Name}: {ex.Message}");
            }
        });

        // After every tenant has run, one exception lists all failures, one per line, for example
        // "Upgrade failed for:\nt1: timeout".
        if (!errors.IsEmpty)
            throw new Exception("Upgrade failed for:\n" + string.Join("\n", errors));
    }

    private static async Task UpgradeTenantRepositoryAsync(TenantInfo tenant, string script, CancellationToken ct)
    {
        try
        {
            var provider = tenant.ServerDbInfo.GetProvider();
            // With schema "t1", a script line "<repo_db_schema>.Users" becomes "t1.Users".
            var tenantScript = script.Replace(TenantSchemaPlaceholder, tenant.ServerDbInfo.Schema);
            // The synchronous execution runs on the thread pool. The token can only stop it before
            // it starts.
            await Task.Run(() => provider.ExecuteNonQuery(tenantScript, tenant.ServerDbInfo), ct).ConfigureAwait(false);
        }
        catch(Exception ex)
        {
            ExceptionHandler.HandleExceptions(ex);
            // Rethrowing after ExceptionHandler means the caller's per-tenant catch still records
            // the failure.
            throw;
        }
    }

    private static async Task UpgradeVectorRepositoryAsync(TenantInfo tenant, CancellationToken ct)
    {
        // A new VectorDbService is created for each tenant.
        var service = new VectorDbService();
        await service.UpgradeVectorDbSchemaAsync(tenant.VectorDbInfo).ConfigureAwait(false);
    }

    /// <summary>
    /// The placeholder that UpgradeTenantRepositoryAsync replaces in the upgrade script with each
    /// tenant's schema.
    /// </summary>
    public const string TenantSchemaPlaceholder = "<repo_db_schema>";
}
