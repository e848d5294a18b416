/*
 * Manages tenants and organizations kept in the shared catalog database. Most public operations
 * read the catalog's DatabaseInfo from JaldaLinContext, create a persister over it, open a
 * connection and run one query or write. Adding a tenant lowercases its name, rejects duplicates,
 * picks or creates the database that will hold its repository, optionally builds that repository,
 * and then saves the record. Schema-isolated tenants are packed into numbered pooled databases,
 * tracked as Database cloud resources whose XML payload moves from Provisioning to Ready once a
 * background task has created the database. Deleting a tenant, or changing its active flag,
 * publishes a TenantInfoQueueMessage on the MassTransit bus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataContracts.Server.Multitenancy;
using Selmerel.DataContracts.Message_Queue;
using Selmerel.DataTransfer;
using Selmerel.Events;
using static Selmerel.Localization.Localizable;
using Selmerel.MultitenantLandlordService.Server;
using Selmerel.Oql;
using Selmerel.Sdk;
using Selmerel.Transfer;
using MultitenantLandlordService;
using MultitenantLandlordService.Common;
using MultitenantLandlordService.Persisters;
using MultitenantLandlordService.Server;
using MultitenantLandlordService.StorageProvisioning;

namespace Selmerel.MultitenantLandlordService.Server;

/// <summary>
/// Hosts the tenant and organization operations on the shared multitenant catalog database, whose
/// connection info is read from JaldaLinContext.MultitenantConfig.TenantDbInfo on each call.
/// </summary>
public class TenantServer : ProcessorBase, ITenantServer
{
    /// <summary>
    /// The AppConfig is kept for repository building, the per-database tenant limit and the elastic
    /// pool settings. The cloud resource manager argument is not stored.
    /// </summary>
    public TenantServer(AppConfig _appConfig, ICloudResourceManager cloudResourceManagerService)
    {
        this._appConfig = _appConfig;
    }

    /// <summary>
    /// Set only by SetMultitenantConfig or LoadMultitenantConfig. CreateAndOpenConnection is the
    /// only reader, so one of them must run before it. The other operations read the catalog info
    /// straight from JaldaLinContext.
    /// </summary>
    public DatabaseInfo DbInfo { get; private set; }
    public IDbProvider Provider { get; private set; }

    /// <summary>
    /// Opens a connection on DbInfo. A failure is first reported. For usages other than
    /// RepositoryConfig and Login, the exception is rethrown at once. For those two,
    /// WaitForRepository decides: a zero result loops back and tries the open again, and any other
    /// result rethrows the original exception.
    /// </summary>
    public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
    {
        IDbConnection conn;
        while (true)
        {
            try
            {
                conn = DbInfo.CreateAndOpenConnection(usage);
            }
            catch (Exception ex)
            {
                ReportConnectivityError(new ErrorInfo(ex));

                if (usage != HostConnectionUsage.RepositoryConfig && usage != HostConnectionUsage.Login)
                    throw;

                if (WaitForRepository() != 0)
                    throw;
                else
                    continue;
            }

            // Reached only when the open succeeded, so conn is always assigned when the loop ends.
            break;
        }

        return conn;
    }

    /// <summary>
    /// _serviceEcg is created here, so OnInitialize has to run before OnStart and OnTerminate,
    /// which dereference it.
    /// </summary>
    protected override void OnInitialize()
    {
        _serviceEcg = new ServiceEcg();
    }

    protected override void OnStart()
    {
        _serviceEcg.Start();
    }

    protected override void OnTerminate()
    {
        _serviceEcg.Terminate();
    }

    private AppConfig _appConfig;
    /// <summary>
    /// Lifetime of this object follows the processor: it is created in OnInitialize, started in
    /// OnStart and terminated in OnTerminate.
    /// </summary>
    private ServiceEcg _serviceEcg;

    /// <summary>
    /// Builds and saves the multitenant repository on the given database, using this server's
    /// AppConfig.
    /// </summary>
    public void BuildMultitenantRepo(DatabaseInfo dbInfo)
    {
        var builder = new MultitenantRepositoryBuilder(dbInfo, _appConfig);

        builder.BuildAndSave();
    }

    /// <summary>
    /// Persists the config and then reloads it. DbInfo and Provider therefore come from what the
    /// loader put into JaldaLinContext, not directly from the argument.
    /// </summary>
    public void SaveMultiTenantConfig(MultitenantConfig multiTenantConfig)
    {
        MultitenantConfigPersister.SaveMultitenantConfig(multiTenantConfig);

        LoadMultitenantConfig();
    }

    /// <summary>
    /// Takes the catalog info from the argument without persisting it or touching JaldaLinContext.
    /// </summary>
    public void SetMultitenantConfig(MultitenantConfig multitenantConfig)
    {
        DbInfo = multitenantConfig.TenantDbInfo;
        Provider = DbInfo.GetProvider();
    }

    /// <summary>
    /// The load must run first, because it fills JaldaLinContext.MultitenantConfig, which the
    /// next two lines read.
    /// </summary>
    public void LoadMultitenantConfig()
    {
        MultitenantConfigPersister.LoadMultitenantConfig();
        DbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        Provider = DbInfo.GetProvider();
    }

    /// <summary>
    /// A filter that matches nothing yields an empty array. Results are copied with ToArray while
    /// the connection is still open.
    /// </summary>
    public TenantInfo[] GetTenants(TenantInfoFilter tenantInfoFilter)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.Query(tenantInfoFilter, conn).ToArray();
    }

    /// <summary>
    /// The persister call is not given the opened connection. It only receives the filter.
    /// </summary>
    public TenantOrganizationService[] GetTenantsWithOrganization(TenantInfoFilter tenantInfoFilter)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var tenantOrgPersister = new TenantOrganizationServicePersister(dbInfo);
        
        using var conn = dbInfo.CreateAndOpenConnection();

        return tenantOrgPersister.GetTenantList(tenantInfoFilter);
    }

    /// <summary>
    /// Returns the first tenant the filter matches, or null when none match.
    /// </summary>
    public TenantInfo GetTenant(TenantInfoFilter tenantInfoFilter)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.Query(tenantInfoFilter, conn).FirstOrDefault();
    }

    /// <summary>
    /// Changes the caller's object and saves it. Unlike the two-argument UpdateTenantInfo, this
    /// method publishes no queue message.
    /// </summary>
    public void ActivateTenant(TenantInfo tenantInfo)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        tenantInfo.IsActive = true;
        entityPersister.Update(tenantInfo, conn);
    }

    /// <summary>
    /// Throws a bad-request exception when the organization has no tenant.
    /// </summary>
    public int GetTrialDays(Guid organizationId)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var entityPersister = new TenantPersister(dbInfo);
        var tenantInfo = entityPersister.GetTenantByOrganizationId(organizationId);

        if (tenantInfo == null)
        {
            throw new SelmerelApiBadRequestException("No cloud server found for organization.");
        }

        // Measured against local time. TimeSpan.Days keeps only whole days and truncates toward
        // zero. For example, 2 days 20 hours left gives 2, and a trial that ended 5 hours ago
        // gives 0.
        var trialDays = (tenantInfo.License.TrialPeriod - DateTime.Now).Days;

        // A period that has already passed gives a negative count, which is clamped to 0.
        if (trialDays <= 0)
        {
            return 0;
        }

        return trialDays;
    }

    /// <summary>
    /// Saves the record and, if requested, builds the repository as the given user. No queue
    /// message is published from this overload.
    /// </summary>
    public void UpdateTenantInfo(TenantInfo tenantInfo, bool configureRepo, User user)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        entityPersister.Update(tenantInfo, conn);

        if (configureRepo)
        {
            BuildRepository(tenantInfo, user);
        }
    }

    /// <summary>
    /// Fills in a default schema before saving, so the stored record and any repository build see
    /// the same schema.
    /// </summary>
    public void UpdateTenantInfo(TenantInfo tenantInfo, bool configureRepo)
    {
        UpdateSchema(tenantInfo);

        // The stored record is read before the update so its old IsActive value can be compared
        // with the new one afterwards.
        var originalTenantInfo = GetTenant(new TenantInfoFilter { Name = tenantInfo.Name });

        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        entityPersister.Update(tenantInfo, conn);

        if (configureRepo)
        {
            // Without a caller-supplied user, the repository is built as the default user from
            // UserProcessingUtility.
            BuildRepoForTenant(tenantInfo);
        }

        // The message is sent only after the row is saved and the optional repository build has
        // finished.
        StartOrRemoveTenant(originalTenantInfo, tenantInfo);
    }

    /// <summary>
    /// Publishes only when IsActive actually changed. Turning a tenant on sets Added, and turning
    /// it off sets Deleted. An unchanged flag sends nothing.
    /// </summary>
    private void StartOrRemoveTenant(TenantInfo originalTenantInfo, TenantInfo tenantInfo)
    {
        var bus = JaldaLinContext.MassTransitBus;
        if (originalTenantInfo.IsActive != tenantInfo.IsActive)
        {
            var message = new TenantInfoQueueMessage
            {
                TenantInfo = tenantInfo
            };

            if (tenantInfo.IsActive)
            {
                message.Added = true;
            }
            else
            {
                message.Deleted = true;
            }

            bus.Publish(message);
        }
    }

    /// <summary>
    /// Does nothing when tenantInfo or its ServerDbInfo is null, or when a schema is already set.
    /// Otherwise the schema is filled from the provider's default for that database.
    /// </summary>
    private void UpdateSchema(TenantInfo tenantInfo)
    {
        var multitenantInfo = tenantInfo?.ServerDbInfo;

        if (string.IsNullOrWhiteSpace(tenantInfo?.ServerDbInfo?.Schema) && multitenantInfo != null)
        {
            tenantInfo.ServerDbInfo.Schema = multitenantInfo.GetProvider().GetDefaultSchema(multitenantInfo);
        }
    }

    /// <summary>
    /// After the update, a change notification carrying the user's Id, the Update change type and
    /// the User table name goes to OnPersistableItemChanged. If no config or no handler is present,
    /// the notification is skipped.
    /// </summary>
    public void UpdateUser(User user)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var userPersister = new AUserPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        userPersister.UpdateUser(user, conn);

        var eventMessage = new PersistableItemChangeMessage
        {
            Id = user.Id,
            ChangeType = PersistableItemChangeType.Update,
            TableName = PersistableTableBaseExtensionMethods.GetTableName<User>()
        };

        JaldaLinContext.MultitenantConfig?.OnPersistableItemChanged?.Invoke(eventMessage);
    }

    /// <summary>
    /// Returns a deferred projection of the names of the workers the persister reports as alive.
    /// </summary>
    public IEnumerable<string> GetAliveWorkers()
    {
        var aliveWorkersPersister = new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        var aliveWorkers = aliveWorkersPersister.GetAliveWorkers();

        return aliveWorkers.Select(w => w.Name);
    }

    /// <summary>
    /// Same pattern as GetAliveWorkers, for AI services.
    /// </summary>
    public IEnumerable<string> GetAliveAiServices()
    {
        var aliveWorkersPersister = new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        var aliveAiServices = aliveWorkersPersister.GetAliveAiServices();
        
        return aliveAiServices.Select(w => w.Name);
    }

    /// <summary>
    /// Order matters here. The name is lowercased first, so the duplicate check and the database
    /// setup both use the stored form. The duplicate check runs before any database is created. The
    /// tenant row is saved only after its database, and the optional repository, exist.
    /// </summary>
    public void AddTenant(TenantInfo tenantInfo, User user, bool buildRepo)
    {
        tenantInfo.Name = tenantInfo.Name.ToLower();
        tenantInfo.CreatedBy = user.EmailAddress;
        
        tenantInfo.AppConfig = _appConfig;

        CheckIfTenantExists(tenantInfo);
        GenerateAndSetDbInfo(tenantInfo);
        
        if (buildRepo)
        {
            BuildRepository(tenantInfo, user);
        }

        SaveTenantInfoToDb(tenantInfo);

        // Runs on every add and receives CloudResource as it stands, which may be null. Only the
        // default-storage step below is guarded against null.
        MultitenantRepositoryBuilder.UpdateClusterSettings(tenantInfo, tenantInfo.CloudResource);

        if (tenantInfo.CloudResource != null)
        {
            InsertDefaultCloudResourceId(tenantInfo.CloudResource);
        }
    }

    /// <summary>
    /// Creates the tenant's file share storage from generated credentials and records the share's
    /// root path as the tenant's StorageContainer.
    /// </summary>
    private void GenerateAndSetAzureFileShare(TenantInfo tenantInfo)
    {
        var fileShareGen = new TenantFileShareInfoGenerator(tenantInfo);

        var fileShareCreds = fileShareGen.GenerateFileShareInfo();

        var storageProvisioner = new TenantStorageProvisioner(fileShareCreds);

        storageProvisioner.CreateTenantCloudStorage();

        tenantInfo.StorageContainer = fileShareCreds.RootPath;
    }

    /// <summary>
    /// Inserts a new tenant row through the catalog connection. Updates go through
    /// entityPersister.Update elsewhere.
    /// </summary>
    private static void SaveTenantInfoToDb(TenantInfo tenantInfo)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        tenantInfo.Name = tenantInfo.Name;

        using var conn = dbInfo.CreateAndOpenConnection();

        entityPersister.Save(tenantInfo, conn);
    }

    private void BuildRepoForTenant(TenantInfo tenantInfo)
    {
        BuildRepository(tenantInfo, UserProcessingUtility.BuildDefaultUser());
    }

    /// <summary>
    /// Outside cloud deployments the directories are left alone. Inside them, each directory is
    /// created only when its path is non-blank and does not yet exist.
    /// </summary>
    private void SetDeploymentAndStagingDirectories(TenantInfo tenantInfo)
    {
        if (!JaldaLinContext.IsCloudDeployment)
        {
            return;
        }
        
        tenantInfo.DeploymentDirectory = tenantInfo.DeploymentDirectory;
        tenantInfo.StagingDirectory = tenantInfo.StagingDirectory;

        if (!FilePath.DirectoryExists(tenantInfo.DeploymentDirectory)
            && !string.IsNullOrWhiteSpace(tenantInfo.DeploymentDirectory))
        {
            FilePath.CreateDirectory(tenantInfo.DeploymentDirectory);
        }

        if (!FilePath.DirectoryExists(tenantInfo.StagingDirectory)
            && !string.IsNullOrWhiteSpace(tenantInfo.StagingDirectory))
        {
            FilePath.CreateDirectory(tenantInfo.StagingDirectory);
        }
    }

    /// <summary>
    /// Delegates to EmailUtility with the sign-up data unchanged.
    /// </summary>
    public void SendConfirmationEmail(UserSignUpDTO tenantSignUpDTO)
    {
        EmailUtility.SendConfirmationEmail(tenantSignUpDTO);
    }

    /// <summary>
    /// Matches on the tenant name through GetTenants. Any match throws a plain Exception carrying
    /// the localized subdomain-exists message.
    /// </summary>
    private void CheckIfTenantExists(TenantInfo tenantInfo)
    {
        var filter = new TenantInfoFilter { Name = tenantInfo.Name };

        var tenants = GetTenants(filter);

        if (tenants.Any())
        {
            var tenantName = tenantInfo.Name;

            throw new Exception(string.Format(Messages.TenantWithSubdomainP0AlreadyExists.Text, tenantName));
        }
    }

    /// <summary>
    /// Same duplicate check for organizations by name. It throws a bad-request exception instead of
    /// a plain one.
    /// </summary>
    private void CheckIfOrganizationExists(Organization organizationInfo)
    {
        var filter = new OrganizationFilter { Name = organizationInfo.Name };

        var organizations = GetOrganizations(filter);

        if (organizations.Any())
        {
            throw new SelmerelApiBadRequestException(string.Format(Messages.OrganizationWithNameP0AlreadyExists.Text, organizationInfo.Name));
        }
    }

    /// <summary>
    /// The row is found by subdomain and deleted inside one transaction. An unknown tenant commits
    /// the empty transaction and returns without error or message. The deleted message is published
    /// only after the commit.
    /// </summary>
    public void DeleteTenant(string tenantId, bool deleteDb)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();
        
        using var transaction = conn.BeginTransaction();
        
        var tenantInfo = entityPersister.GetBySubdomain(tenantId);

        if (tenantInfo == null)
        {
            transaction.Commit();
            return;
        }
        
        entityPersister.Delete(tenantInfo, conn, transaction);

        if (deleteDb)
        {
            // we are only deleting repo here and not all associated dependencies like resource, org, etc.
            DeleteTenantRepo(dbInfo, tenantInfo);
        }

        transaction.Commit();

        PublishTenantDeletedMessage(tenantInfo);
    }

    /// <summary>
    /// Sends the deleted notification through PublishNoBlock. StartOrRemoveTenant uses Publish
    /// instead.
    /// </summary>
    private static void PublishTenantDeletedMessage(TenantInfo tenantInfo)
    {
        var queueMessage = new TenantInfoQueueMessage
        {
            TenantInfo = tenantInfo,
            Deleted = true
        };

        JaldaLinContext.MassTransitBus.PublishNoBlock(queueMessage);
    }

    /// <summary>
    /// Database isolation drops the tenant's whole database. Schema isolation drops the tenant
    /// schema, plus the vector template schema when VectorDbInfo is set. Any other isolation
    /// deletes nothing.
    /// </summary>
    private void DeleteTenantRepo(DatabaseInfo tenantDbInfo, TenantInfo tenantInfo)
    {
        if (tenantInfo.ServerDbInfo.Isolation == TenantIsolation.Database)
        {
            DeleteRepositoryDatabase(tenantDbInfo, tenantInfo);
            return;
        }

        if (tenantInfo.ServerDbInfo.Isolation == TenantIsolation.Schema)
        {
            DeleteRepositorySchema(tenantInfo.ServerDbInfo);
            if (tenantInfo.VectorDbInfo is { IsNotSet: false })
            {
                DeleteRepositoryTemplateSchema(tenantInfo.VectorDbInfo);
            }
        }
    }

    /// <summary>
    /// Gets the schema delete script for the tenant's own DatabaseInfo and runs it on that same
    /// DatabaseInfo.
    /// </summary>
    private static void DeleteRepositorySchema(DatabaseInfo tenantDbInfo)
    {
        var provider = tenantDbInfo.GetProvider();

        var script = Repository.GetSchemaTenantDeleteScript(tenantDbInfo, tenantDbInfo.DataProvider);

        provider.ExecuteNonQuery(script, tenantDbInfo);
    }
    
    /// <summary>
    /// Like DeleteRepositorySchema, using the template-schema delete script on the vector database
    /// info.
    /// </summary>
    private static void DeleteRepositoryTemplateSchema(DatabaseInfo tenantDbInfo)
    {
        var provider = tenantDbInfo.GetProvider();

        var script = Repository.GetTemplateSchemaTenantDeleteScript(tenantDbInfo, tenantDbInfo.DataProvider);

        provider.ExecuteNonQuery(script, tenantDbInfo);
    }

    /// <summary>
    /// The drop script names the tenant's database but runs with the catalog's connection info, not
    /// the tenant's own.
    /// </summary>
    private static void DeleteRepositoryDatabase(DatabaseInfo multiTenantDbInfo, TenantInfo tenantInfo)
    {
        var provider = multiTenantDbInfo.GetProvider();

        var script = provider.GetDropDatabaseScript(tenantInfo.ServerDbInfo.Database);

        provider.ExecuteNonQuery(script, multiTenantDbInfo);
    }

    /// <summary>
    /// The HTTP handler accepts a server certificate only when validation reports
    /// SslPolicyErrors.None. The returned helper targets https plus the current server URI under
    /// api/MultiTenant.
    /// </summary>
    protected static RestClientHelpers CreateClient()
    {
        var multiTenantConfig = JaldaLinContext.MultitenantConfig;

        var serverUri = "https://" + JaldaLinContext.Client.Servers.Current.ServerUri;

        var serviceProxy = new ClientForMultitenantLandlordServer(serverUri, "api/MultiTenant", 100, false);

        serviceProxy.SetMultiTenantConfig(multiTenantConfig);

        var httpClient = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback =
                (_, _, _, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; }
        });

        return new RestClientHelpers(serverUri, "api/MultiTenant", 100, httpClient);
    }

    /// <summary>
    /// Schema-isolated tenants share a pooled database chosen by GetOrCreateDatabaseForTenant.
    /// Other isolations get a fresh database of their own. HostName is set to the tenant name. A
    /// vector database info is added only in cloud deployments.
    /// </summary>
    private void GenerateAndSetDbInfo(TenantInfo tenantInfo)
    {
        var repoBuilder = new MultitenantRepositoryBuilder(JaldaLinContext.MultitenantConfig.TenantDbInfo, _appConfig);
        var databaseInfo = repoBuilder.SetupTenantDbInfo(tenantInfo.Name);

        databaseInfo.Database =
            tenantInfo.Isolation == TenantIsolation.Schema
                ? GetOrCreateDatabaseForTenant()
                : CreateDatabaseForTenant(tenantInfo);
        databaseInfo.Isolation = tenantInfo.Isolation;
        databaseInfo.HostName = tenantInfo.Name;

        tenantInfo.ServerDbInfo = databaseInfo;

        if (JaldaLinContext.IsCloudDeployment)
        {
            tenantInfo.VectorDbInfo = repoBuilder.SetupTenantVectorDbInfo(tenantInfo.Name);
        }
    }

    /// <summary>
    /// Picks the Ready pooled database with the fewest tenants below TenantLimitPerDb. Counts come
    /// from real tenant rows, keyed by database name, and are matched to resources by resource
    /// Name. For example, with a limit of 10 and Ready databases holding 9 and 4 tenants, the one
    /// with 4 is chosen and its count becomes 5.
    /// </summary>
    private string GetOrCreateDatabaseForTenant()
    {
        var multiTenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        using var conn = multiTenantDbInfo.CreateAndOpenConnection();

        var dbPersister = new CloudResourcePersister(multiTenantDbInfo);
        var limit = _appConfig.RepoDbInfo.Lorlavia.TenantLimitPerDb;
        var dbFilter = new CloudResourceFilter { ResourceType = CloudResourceType.Database };
        var dbResources = dbPersister.Query(dbFilter, conn);

        var resources = dbResources.Select(r => (r, payload: XmlConverter.XmlToClassObject<DbResourcePayload>(r.Data))).ToList();
        var readyResources = resources.Where(x => x.payload.Status == DbProvisionStatus.Ready).ToList();

        // Only one new database is started at a time. While any resource is still Provisioning, no
        // further creation is triggered.
        var anyProvisioning = resources.Any(x => x.payload.Status == DbProvisionStatus.Provisioning);

        var tenantCounts = GetTenantCountPerDb().OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        foreach (var item in readyResources)
        {
            if (tenantCounts.TryGetValue(item.r.Name, out var count))
            {
                item.payload.CurrentTenants = count;
            }
        }

        var target = readyResources
            .Where(x => x.payload.CurrentTenants < limit)
            .OrderBy(x => x.payload.CurrentTenants)
            .FirstOrDefault();

        // When no candidate exists, FirstOrDefault yields the default tuple, so both parts are
        // null and this branch is skipped.
        var (cloudResource, payload) = target;
        if (cloudResource != null || payload != null)
        {
            target.payload.CurrentTenants += 1;
            target.r.Data = XmlConverter.ClassObjectToXml(target.payload);
            dbPersister.Update(target.r, conn);
            // Starts provisioning early, in the background, once the chosen database reaches limit
            // - 1. With a limit of 10, the database that moves from 8 to 9 tenants triggers a new
            // one.
            if (!anyProvisioning && target.payload.CurrentTenants >= limit - 1)
            {
                _ = Task.Run(CreateTenantDatabase);
            }
            return target.payload.DbInfo.Database;
        }

        if (!anyProvisioning)
        {
            // tenantCounts was built in ascending order, so this takes the smallest count. If no
            // tenant has a database yet, it is 0, which stays below any positive limit.
            var currentDbTenants = tenantCounts.FirstOrDefault().Value;
            if (currentDbTenants >= limit)
            {
                // CreateTenantDatabase returns the base name, so this tenant is still placed in
                // the default database while the new one is being provisioned.
                return CreateTenantDatabase();
            }
        }

        return MultiTenancyConstants.StrSelmerelDefault;
    }

    /// <summary>
    /// Counts tenants per database name and skips null tenants or blank database names. Two tenants
    /// on A and one on B give {A: 2, B: 1}.
    /// </summary>
    private Dictionary<string, int> GetTenantCountPerDb()
    {
        var multiTenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var tenantPersister = new TenantPersister(multiTenantDbInfo);

        using var conn = multiTenantDbInfo.CreateAndOpenConnection();
        var tenants = tenantPersister.Query(filter: new TenantInfoFilter(), conn);
        var tenantCounts = new Dictionary<string, int>();
        foreach (var tenant in tenants)
        {
            var tenantDb = tenant?.ServerDbInfo?.Database;
            if (string.IsNullOrWhiteSpace(tenantDb))
            {
                continue;
            }
            tenantCounts.TryAdd(tenantDb, 0);
            tenantCounts[tenantDb]++;
        }

        return tenantCounts;
    }

    /// <summary>
    /// Picks the next numbered name after the highest existing base_N. A suffix that does not parse
    /// as a number counts as 0. Existing base_1 and base_3 give base_4, and no numbered database
    /// gives base_1.
    /// </summary>
    private string CreateTenantDatabase()
    {
        Console.WriteLine("Provisioning new database");
        var baseName = MultiTenancyConstants.StrSelmerelDefault;

        var multiTenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        if (multiTenantDbInfo.IsNotSet)
        {
            throw new Exception(Messages.MultitenantDatabaseInfoHasNotBeenSet.Text);
        }

        var databases = multiTenantDbInfo.GetProvider().GetDatabases(multiTenantDbInfo).Cast<string>().ToList();
        var existingNumbers = databases.Where(db => db.StartsWith(baseName + "_")).Select(db =>
        {
            var parts = db.Split('_');
            return parts.Length > 1 && int.TryParse(parts[1], out var num) ? num : 0;
        }).ToList();

        var nextNumber = existingNumbers.Count != 0 ? existingNumbers.Max() + 1 : 1;

        var nextName = $"{baseName}_{nextNumber}";
        Console.WriteLine("New database name: " + nextName);

        // The resource is saved as Provisioning with no timestamp before creation starts. This
        // lets GetOrCreateDatabaseForTenant see that a creation is in progress.
        var initialData = new DbResourcePayload
        {
            DbInfo = new MinimalDatabaseInfo(multiTenantDbInfo)
            {
                Database = nextName
            },
            MaxTenants = _appConfig.RepoDbInfo.Lorlavia.TenantLimitPerDb,
            CurrentTenants = 0,
            Status = DbProvisionStatus.Provisioning,
            ProvisionedAt = null,
        };

        using IDbConnection conn = multiTenantDbInfo.CreateAndOpenConnection();
        var dbResourcePersister = new CloudResourcePersister(multiTenantDbInfo);
        var cloudResource = new CloudResource
        {
            Name = nextName,
            ResourceType = CloudResourceType.Database,
            Data = XmlConverter.ClassObjectToXml(initialData),
        };
        
        dbResourcePersister.Save(cloudResource, conn);

        // Creation runs unawaited in the background. The caller gets the base name back at once.
        _ = Task.Run(() => CreateAndAddDatabaseInElasticPool(nextName));

        return baseName;
    }

    /// <summary>
    /// Works on a copy of the catalog info with a 600-second command timeout. It creates the
    /// database in the configured elastic pool, escaping ] in the name and ' in the pool name. It
    /// then marks the matching Provisioning resource as Ready with a UTC timestamp.
    /// </summary>
    private async Task CreateAndAddDatabaseInElasticPool(string nextName)
    {
        var dbInfo = new DatabaseInfo(JaldaLinContext.MultitenantConfig.TenantDbInfo)
        {
            CommandTimeOut = 600
        };
        
        var provider = dbInfo.GetProvider();
        using var mConn = dbInfo.CreateAndOpenConnection();

        var poolName = _appConfig.ElasticPoolConfig.PoolName;
        var maxDbSizeGb = _appConfig.ElasticPoolConfig.MaxDbSizeGb;
        var createDbScript = $@"CREATE DATABASE [{nextName.Replace("]", "]]")}]
( SERVICE_OBJECTIVE = ELASTIC_POOL ( name = '{poolName?.Replace("'", "''")}' ), MAXSIZE = {maxDbSizeGb}GB );
ALTER DATABASE [{nextName.Replace("]", "]]")}] SET BACKUP STORAGE REDUNDANCY = LOCAL;";

        using var cmd = provider.CreateCommand(createDbScript, mConn);
        cmd.CommandTimeout = 600;
        provider.ExecuteNonQuery(cmd);
        var resourcePersister = new CloudResourcePersister(dbInfo);
        using var conn = dbInfo.CreateAndOpenConnection();

        // Matches on both the database name and the Provisioning status. First throws
        // InvalidOperationException if no such record exists.
        var cloudResource = resourcePersister.Query(new CloudResourceFilter {  ResourceType = CloudResourceType.Database }, conn)
            .First(r => XmlConverter.XmlToClassObject<DbResourcePayload>(r.Data).DbInfo.Database == nextName &&
                        XmlConverter.XmlToClassObject<DbResourcePayload>(r.Data).Status == DbProvisionStatus.Provisioning);

        var payload = XmlConverter.XmlToClassObject<DbResourcePayload>(cloudResource.Data);
        payload.Status = DbProvisionStatus.Ready;
        payload.ProvisionedAt = DateTimeOffset.UtcNow;
        cloudResource.Data = XmlConverter.ClassObjectToXml(payload);
        resourcePersister.Update(cloudResource, conn);
        Console.WriteLine($"Database {nextName} created in pool '{poolName}', max size {maxDbSizeGb}GB, redundancy LOCAL");
    }

    /// <summary>
    /// Each call creates a new database named "Db" followed by the GUID's 32 hex digits with the
    /// hyphens removed, using the catalog's provider and connection info.
    /// </summary>
    private string CreateDatabaseForTenant(TenantInfo tenantInfo)
    {
        var multiTenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        if (multiTenantDbInfo.IsNotSet)
        {
            throw new Exception(Messages.MultitenantDatabaseInfoHasNotBeenSet.Text);
        }

        var provider = multiTenantDbInfo.GetProvider();

        var newDbName = "Db" + Guid.NewGuid().ToString().Replace("-", "");
        var script = provider.GetCreateDatabaseScript(newDbName, multiTenantDbInfo);
        provider.ExecuteNonQuery(script, multiTenantDbInfo);

        return newDbName;
    }

    /// <summary>
    /// Appends suffixes until the name is unused, and they build on one another. If "acme" exists
    /// the result is "acme_1", and if "acme_1" also exists it becomes "acme_1_2".
    /// </summary>
    private static string CreateDebugDbNameForTenant(TenantInfo tenantInfo)
    {
        var multiTenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var databases = multiTenantDbInfo.GetProvider().GetDatabases(multiTenantDbInfo).Cast<string>().ToList();
        var dbName = tenantInfo.Name;
        var dupNum = 1;

        while (databases.Contains(dbName))
        {
            dbName += $"_{dupNum}";
            dupNum++;
        }

        return dbName;
    }

    /// <summary>
    /// Builds the tenant's repository as the given user through Repository.BuildTenantRepository.
    /// </summary>
    public void BuildRepository(TenantInfo tenantInfo, User user)
    {
        Repository.BuildTenantRepository(tenantInfo, user, false);
    }

    /// <summary>
    /// Passes the tenant's cloud resource to the organization persister as the default storage.
    /// </summary>
    private void InsertDefaultCloudResourceId(CloudResource cloudResource)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var orgPersister = new OrganizationPersister(dbInfo);

        orgPersister.SetDefaultStorage(cloudResource);
    }

    /// <summary>
    /// CreateAndOpenConnection retries only on 0, so this result of 1 makes it rethrow.
    /// </summary>
    private int WaitForRepository()
    {
        return 1;
    }

    private void ReportConnectivityError(ErrorInfo errorInfo)
    {
    }

    /// <summary>
    /// Rejects a duplicate name with a bad-request exception, then saves the organization as
    /// inactive regardless of the IsActive value passed in.
    /// </summary>
    public void AddOrganization(Organization organizationInfo)
    {
        CheckIfOrganizationExists(organizationInfo);
        
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);
        organizationInfo.IsActive = false;
        using var conn = dbInfo.CreateAndOpenConnection();

        entityPersister.Save(organizationInfo, conn);
    }

    public void UpdateOrganizationInfo(Organization organizationInfo)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        entityPersister.Update(organizationInfo, conn);
    }

    /// <summary>
    /// Every tenant of the organization is deleted first, each with its repository and in its own
    /// transaction. The organization row is looked up only afterwards, so a missing organization
    /// throws after its tenants are already gone.
    /// </summary>
    public void DeleteOrganization(Guid organizationId)
    {
        var tenantInfos = GetTenantsByOrganizationId(organizationId);

        foreach (var tenantInfo in tenantInfos)
        {
            DeleteTenant(tenantInfo.Name, true);
        }

        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        var organizationDb = entityPersister.GetOrganizationById(organizationId) ?? throw new Exception(Messages.NoOrganizationFound.Text);

        entityPersister.Delete(organizationDb, conn);
    }

    /// <summary>
    /// Results are copied with ToArray before the connection closes. No match gives an empty array.
    /// </summary>
    public Organization[] GetOrganizations(OrganizationFilter organizationFilter)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.Query(organizationFilter, conn).ToArray();
    }

    /// <summary>
    /// Despite the name, this returns the first organization matching the whole filter, or null.
    /// </summary>
    public Organization GetOrganizationByName(OrganizationFilter organizationFilter)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.Query(organizationFilter, conn).FirstOrDefault();
    }

    public Organization GetOrganizationById(Guid? organizationId)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.GetOrganizationById(organizationId);
    }

    public TenantInfo GetTenantByOrganizationId(Guid organizationId)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var tenantPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return tenantPersister.GetTenantByOrganizationId(organizationId);
    }

    public IEnumerable<TenantInfo> GetTenantsByOrganizationId(Guid organizationId)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var tenantPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return tenantPersister.GetTenantsByOrganizationId(organizationId);
    }

    /// <summary>
    /// Forwards the id and name check to the organization persister and returns its result
    /// unchanged.
    /// </summary>
    public Organization ValidateOrganizationName(Guid organizationId, string organizationName)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var entityPersister = new OrganizationPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return entityPersister.ValidateOrganizationName(organizationId, organizationName);
    }

    /// <summary>
    /// Forwards the tenant id and domain check to the persister's validateTenantDomain.
    /// </summary>
    public TenantInfo ValidateDomainName(long tenantId, string domainName)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        var tenantPersister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection();

        return tenantPersister.validateTenantDomain(tenantId, domainName);
    }

    /// <summary>
    /// Throws when no catalog info is configured. Otherwise it gives the persister a copy with
    /// Database cleared and passes the configured database name as the one to look for.
    /// </summary>
    public bool CheckIfMultiTenantDbExists()
    {
        var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;

        if (dbInfo == null)
        {
            throw new Exception(Messages.MultitenantDatabaseInfoHasNotBeenSet.Text);
        }

        var tenantPersister = new TenantPersister(new DatabaseInfo(dbInfo)
        {
            Database = null
        });

        return tenantPersister.CheckIfMultiTenantDbExists(dbInfo.Database);
    }
}
