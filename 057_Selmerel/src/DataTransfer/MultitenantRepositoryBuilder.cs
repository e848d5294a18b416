using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.MultitenantLandlordService;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using System;
using System.Linq;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Builds the shared tenant catalog, registers the default tenant and, in cloud deployments,
    /// wires that tenant to a cloud storage resource and matching cluster settings.
    /// </summary>
    public class MultitenantRepositoryBuilder
    {
        /// <summary>
        /// Timeout in seconds to be used for commands during multitenant repository build.
        /// Setup time is environment-dependent and can be arbitrarily long, thus no max timeout.
        /// </summary>
        private const int RepositoryBuildCommandTimeoutSeconds = 0; // No timeout

        public VectorRepoConfig VectorRepoConfig { get; }

        public DatabaseInfo dbInfo { get; set; }

        public AppConfig AppConfig { get; }

        public MultitenantRepositoryBuilder(DatabaseInfo dbInfo, AppConfig appConfig, VectorRepoConfig vectorRepoConfig = null)
        {
            this.dbInfo = dbInfo;
            AppConfig = appConfig;
            // When no vector config is passed, the repository config's vector section is used, so
            // the tenant vector setup always has a source.
            VectorRepoConfig = vectorRepoConfig ?? AppConfig.RepoDbInfo.Vector;
        }

        /// <summary>
        /// Builds and saves the multi-tenant configuration.
        /// </summary>
        public void BuildAndSave()
        {
            // The catalog tables must exist before the config points at them, so the build runs
            // before the save.
            BuildMultiTenantDb();
            SaveMultiTenantConfigInServer();
        }

        public void BuildMultiTenantDb(bool isUpgrade = false)
        {
            // This mutates the shared dbInfo, so a negative timeout stays replaced for every later
            // use of it, not just this build.
            EnsureCommandTimeout(dbInfo);

            using (var connection = dbInfo.CreateAndOpenConnection())
            {
                var provider = dbInfo.GetProvider();

                // Upgrade mode selects a different script set for the same provider, so it can run
                // against an existing catalog.
                var scriptCommands = Repository.GetMultitenantScriptCommands(dbInfo.DataProvider, isUpgrade);

                foreach (var scriptCommand in scriptCommands)
                {
                    // Blank entries can come out of splitting a script and would fail as empty
                    // commands, so they are skipped.
                    if (string.IsNullOrWhiteSpace(scriptCommand))
                        continue;

                    provider.ExecuteNonQuery(scriptCommand, connection, dbInfo);
                }
            }
        }

        /// <summary>
        /// Only negative values are rewritten; zero and positive timeouts set by the caller are
        /// kept.
        /// </summary>
        private static void EnsureCommandTimeout(DatabaseInfo databaseInfo)
        {
            // No timeout (only for unexpected '-1')
            if (databaseInfo.CommandTimeOut < 0)
                databaseInfo.CommandTimeOut = RepositoryBuildCommandTimeoutSeconds;
        }

        /// <summary>
        /// We cant directly save the config to server as it is leading to configfile locking.
        /// We are loading and saving the config from/to the server in order to obtain
        /// the config of options and settings mentioned in the config file.
        /// We can no longer save the file unless the controller is disposed.
        /// The settings panel in express will take care of proper lock and save operations.
        /// </summary>
        private void SaveMultiTenantConfigInServer()
        {
            var multitenantConfig = JaldaLinContext.MultitenantConfig;
            // The in-memory context config is updated first, so the rest of the process sees the
            // new tenant catalog before the file is written.
            multitenantConfig.TenantDbInfo = dbInfo;
          
            MultitenantConfigPersister.SaveMultitenantConfig(multitenantConfig);

            // we NEED to ensure the MultitenantConfig exists as expected!
            var savedMultitenantConfig = MultitenantConfigPersister.LoadMultitenantConfig();
        }

        /// <summary>
        /// This is done to build a repository for the default tenant. This is done separately because when we 
        /// create a new database/schema for the default tenant, we do not store any encrypted passwords, 
        /// they are stored as plaintext, which does not work in case of repository. In situ settings,
        /// when DT is launched, the default tenant repository needs to be build first, and it uses both query
        /// based on schema, and DbInfo based query, so we need to make the Db and Schema different so that
        /// both type of queries work and do not mess with each other.
        /// </summary>
        public void BuildTenantRepoAndAddToMultiTenantDb(bool isUpgrade = false)
        {
            // Order matters here: the tenant needs its DbInfo and timeout before its repository is
            // built, and the repository must exist before the tenant row is saved to the catalog.
            var tenant = TenantInfo.CreateDefaultTenant(AppConfig);
            tenant.ServerDbInfo = SetupTenantDbInfo(tenant.Name);
            EnsureCommandTimeout(tenant.ServerDbInfo);

            // The vector database is set up only in cloud deployments; elsewhere VectorDbInfo
            // stays as the default tenant was created.
            if (JaldaLinContext.IsCloudDeployment)
                tenant.VectorDbInfo = SetupTenantVectorDbInfo(tenant.Name);

            // Set the default tenant's organization ID to the hard-coded value
            // This is used to create a CloudResource for the cloud deployment
            tenant.OrganizationId = new Guid("12345678-90ab-cdef-1234-567890abcdef");

            // The default user belongs to the fixed organization ID above, so the user and any
            // cloud resource share one organization.
            var user = UserProcessingUtility.BuildDefaultUser(tenant.OrganizationId);

            Repository.BuildTenantRepository(tenant, user, isUpgrade);
            // This writes to the catalog in dbInfo, not to the tenant's own repository.
            SaveTenantInfoToDb(tenant, isUpgrade);

            if (JaldaLinContext.IsServer)
            {
                // Save the default tenant's DbInfo to a file on the server.
                SaveTenantInfoToFile(tenant);
            }

            // CLOUD DEPLOYMENT
            if (JaldaLinContext.IsCloudDeployment && 
                tenant.OrganizationId is { } orgId &&
                CreateDefaultCloudResourceFromConfig(orgId, AppConfig) is { } cloudResource)
            {
                // The resource is written to the tenant repository first and then, if a catalog
                // DbInfo is configured, to that database as well, so both see the same storage.
                SaveCloudResourceToDatabase(tenant.ServerDbInfo, cloudResource);

                var tenantInfo = JaldaLinContext.MultitenantConfig?.TenantDbInfo;

                // IsNotSet guards against an empty catalog DbInfo; without it the second save
                // would target an unset connection.
                if (tenantInfo is { IsNotSet: false })
                    SaveCloudResourceToDatabase(tenantInfo, cloudResource);

                // Cluster settings are updated only after the resource exists, because the paths
                // point into its shared connection.
                UpdateClusterSettings(tenant, cloudResource);
            }
        }

        /// <summary>
        /// Builds the vector repository connection for a tenant from the vector config, reusing the
        /// catalog database name outside the cloud.
        /// </summary>
        public DatabaseInfo SetupTenantVectorDbInfo(string tenantName)
        {
            var vectorDbInfo = new DatabaseInfo
            {
                HostName = tenantName,
                Server = VectorRepoConfig.Server,
                User = VectorRepoConfig.User,
                Password = VectorRepoConfig.Password,
                Isolation = JaldaLinContext.IsCloudDeployment
                    ? AppConfig.RepoDbInfo.Lorlavia.DefaultTenantIsolation
                    : TenantIsolation.Database,
                Database = JaldaLinContext.IsCloudDeployment
                    ? VectorRepoConfig.DefaultDbName
                    : dbInfo.Database,
                IsRepository = true,
                DataProvider = (DataProviderType)EnumProcessor.GetValueForDescription(
                    typeof(DataProviderType), 
                    VectorRepoConfig.DataProvider),
                TableInfo = new TableInfo()
            };
            var provider = vectorDbInfo.GetProvider();
            var defaultSchema = provider.GetDefaultSchema(vectorDbInfo);

            // With schema isolation, each tenant gets a schema named after itself. Otherwise the
            // provider's default schema fills an empty one.
            if (vectorDbInfo.Isolation == TenantIsolation.Schema)
                vectorDbInfo.Schema = vectorDbInfo.TableSchema = tenantName;
            else if (string.IsNullOrEmpty(vectorDbInfo.Schema))
                vectorDbInfo.Schema = vectorDbInfo.TableSchema = defaultSchema;

            return vectorDbInfo;
        }


        /// <summary>
        /// Copies the catalog connection and retargets it to the tenant. The cloud uses a fixed
        /// default database, while on-premises setups reuse the catalog database.
        /// </summary>
        public DatabaseInfo SetupTenantDbInfo(string tenantName)
        {
            var provider = dbInfo.GetProvider();
            var defaultSchema = provider.GetDefaultSchema(dbInfo);
            var newDbInfo = new DatabaseInfo(dbInfo)
            {
                HostName = tenantName,
                Schema = defaultSchema,
                Isolation = JaldaLinContext.IsCloudDeployment
                    ? AppConfig.RepoDbInfo.Lorlavia.DefaultTenantIsolation
                    : TenantIsolation.Database,
                Database = JaldaLinContext.IsCloudDeployment
                    ? MultiTenancyConstants.StrSelmerelDefault
                    : dbInfo.Database,
                TableInfo = new TableInfo()
            };

            // With schema isolation, each tenant gets a schema named after itself. Otherwise the
            // default schema; the new TableInfo above cleared the copied TableSchema, so both are set.
            if (newDbInfo.Isolation == TenantIsolation.Schema)
                newDbInfo.Schema = newDbInfo.TableSchema = tenantName;
            else
                newDbInfo.Schema = newDbInfo.TableSchema = defaultSchema;

            return newDbInfo;
        }

        /// <summary>
        /// Does nothing when the tenant repository has no cluster settings row yet; the settings
        /// are never created here.
        /// </summary>
        public static void UpdateClusterSettings(TenantInfo tenantInfo, CloudResource cloudStorageResource)
        {
            EnsureCommandTimeout(tenantInfo.ServerDbInfo);

            var csPersister = new ClusterSettingsPersister(tenantInfo.ServerDbInfo);
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection();
            var settings = csPersister.LoadFirst(connection);

            if (settings == null)
                return;

            // Local files are allowed only outside the cloud, and this is set even when no storage
            // resource is given.
            settings.AllowLocalFiles = !JaldaLinContext.IsCloudDeployment;

            if (cloudStorageResource?.FileConnectInfo != null)
            {
                var cloudStorageLocation =
                    UriPath.STR_Prot_Cp + cloudStorageResource.FileConnectInfo.sharedConnectionName + "/";

                // Backslashes are normalised so the combined location is a forward-slash URI path.
                cloudStorageLocation = cloudStorageLocation.Replace('\\', '/');

                // Each tenant gets its own deployment and staging folder under the shared
                // connection, for example "<prefix>CloudStorage/DeploymentDirectory/<tenant>/".
                settings.DeploymentDirectory = new FilePath(
                    $"{cloudStorageLocation}DeploymentDirectory/{tenantInfo.Name}/",
                    true);
                settings.StagingDirectory = new FilePath(
                    $"{cloudStorageLocation}StagingDirectory/{tenantInfo.Name}/",
                    true);
            }

            csPersister.Update(settings, connection);
        }

        /// <summary>
        /// Returns null when no blob storage section is configured, and callers then skip all cloud
        /// storage steps.
        /// </summary>
        public static CloudResource CreateDefaultCloudResourceFromConfig(Guid organizationId, AppConfig appConfig)
        {
            var blobStorageConfig = appConfig.FilePathSubstitution;
            if (blobStorageConfig == null)
                return null;

            var ftpConnectInfo = new FtpConnectInfo
            {
                Authentication = new WebAuthentication
                {
                    AuthenticationMethod = AuthenticationMethod.Azure,
                    ConsumerKey = new EncryptedString { Value = blobStorageConfig.StorageAccountName },
                    ConsumerSecret = new EncryptedString { Value = blobStorageConfig.AccessKey },
                },
                sharedConnectionName = "CloudStorage",
                ProviderType = Selmerel.Core.Files.FSProviderType.Azure,
                RootPath = blobStorageConfig.Container,
            };

            // The connection info is stored twice: as serialized XML in Data, and as the live
            // object in FileConnectInfo, which UpdateClusterSettings reads.
            var dataXml = ftpConnectInfo.ClassObjectToXml();

            var cloudResource = new CloudResource
            {
                Name = blobStorageConfig.StorageAccountName, // Name of the storage account, shouldn't be Guid.Empty.ToString()
                ResourceType = CloudResourceType.CloudFileConnection,
                Data = dataXml,
                OrganizationId = organizationId,
                ResourceGroupName = blobStorageConfig.ResourceGroupName,
                FileConnectInfo = ftpConnectInfo
            };

            return cloudResource;
        }

        public static void SaveCloudResourceToDatabase(DatabaseInfo dbInfo, CloudResource cloudResource)
        {
            EnsureCommandTimeout(dbInfo);

            var persister = new CloudResourcePersister(dbInfo);
            using var connection = dbInfo.CreateAndOpenConnection();
            persister.Save(cloudResource, connection);
        }

        private void SaveTenantInfoToFile(TenantInfo tenantInfo)
        {
            var path = TransferServerBase.DefaultServerDbInfoFilepath; //defaultTenant should be always at this path
            var serverDbInfoPersister = new ServerDatabaseInfoPersister();
            serverDbInfoPersister.SaveToFile(tenantInfo.ServerDbInfo, path);
        }

        private void SaveTenantInfoToDb(TenantInfo tenantInfo, bool isUpgrade)
        {
            // The catalog copy gets the fixed multitenant schema only outside the cloud; in the
            // cloud it keeps dbInfo's schema.
            var lorlaviaDbInfo = new DatabaseInfo(dbInfo);
            if (!JaldaLinContext.IsCloudDeployment)
                lorlaviaDbInfo.Schema = MultiTenancyConstants.StrMultiTenantDbSchema;

            EnsureCommandTimeout(lorlaviaDbInfo);
            
            var persister = new TenantPersister(lorlaviaDbInfo);
            using (var connection = lorlaviaDbInfo.CreateAndOpenConnection())
            {
                var filter = new TenantInfoFilter { Name = tenantInfo.Name };
                var tenants = persister.Query(filter, connection);
                // This reduces to "not upgrade, or no tenant of this name yet". An upgrade never
                // writes a second row for an existing tenant, while a fresh build always saves.
                if (!isUpgrade || isUpgrade && !tenants.Any())
                    persister.Save(tenantInfo, connection);
            }
        }
    }
}
