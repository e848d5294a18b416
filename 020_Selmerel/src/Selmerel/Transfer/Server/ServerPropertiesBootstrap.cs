using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Server properties read when a server starts: the connect properties of the admin config
    /// file, the general properties kept in the tenant database, and the multitenant config of an
    /// on-premises server.
    /// </summary>
    public class ServerPropertiesBootstrap
    {
        /// <summary>
        /// Path of the admin config file that holds the server connect properties.
        /// </summary>
        public static string DefaultAdminConfigFilePath => TransferServerBase.DefaultAdminConfigFilePath;

        public ServerConnectProperties Properties { get; private set; } = new ServerConnectProperties();

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Alternative admin config file; when blank, DefaultAdminConfigFilePath is read.
        /// </summary>
        public string AltConfigPath { get; set; }

        /// <summary>
        /// Port used when neither the arguments nor the general properties give one.
        /// </summary>
        public int DefaultPortNumber { get; set; } = DataContracts.ServerConstants.ListenerServiceDefaultPortNumber;

        /// <summary>
        /// Port given on the command line (PORT argument); 0 when none was given.
        /// </summary>
        public int SuppliedPortNumber { get; set; }

        /// <summary>
        /// Reads the connect properties from the admin config file. A missing file gives default
        /// properties.
        /// </summary>
        public void Load()
        {
            var filePath = string.IsNullOrWhiteSpace(AltConfigPath) ? DefaultAdminConfigFilePath : AltConfigPath;
            Properties = new ServerConnectPropertiesPersister().LoadFromFile(filePath);
            IsLoaded = true;
        }

        /// <summary>
        /// Loads the general server properties from the tenant database into
        /// JaldaLinContext.ServerConnectPropertiesGeneral. A supplied port replaces the stored
        /// one; a stored port of 0 counts as unset and takes DefaultPortNumber.
        /// </summary>
        public void LoadServerPropertiesGeneral(DatabaseInfo tenantDbInfo)
        {
            ServerConnectPropertiesGeneral properties = null;
            if (tenantDbInfo != null && !tenantDbInfo.IsNotSet)
            {
                // As in ServerComponentConfigUiSupport: a tenant database that cannot be read yet
                // (not created, not reachable) gives the default properties.
                try
                {
                    properties = new ServerConnectPropertiesGeneralPersister(tenantDbInfo).LoadFromDb();
                }
                catch (InvalidOperationException ex)
                {
                    ApiFramework.StartUpHelper.LogInfo($"Server properties not loaded from the tenant database: {ex.Message}");
                }
            }

            properties ??= new ServerConnectPropertiesGeneral();

            if (SuppliedPortNumber > 0)
                properties.Port = SuppliedPortNumber;
            else if (properties.Port == 0)
                properties.Port = DefaultPortNumber;

            JaldaLinContext.ServerConnectPropertiesGeneral = properties;
        }

        /// <summary>
        /// Multitenant config of an on-premises server: the tenant tables live in the server
        /// database (saved beside the admin config) under the multitenant schema. Null when no
        /// server database has been saved yet.
        /// </summary>
        public static MultitenantConfig LoadMultiTenantConfig()
        {
            var filePath = TransferServerBase.DefaultServerDbInfoFilepath;
            if (!FilePath.FileExists(filePath, null))
            {
                return null;
            }

            var databaseInfo = new ServerDatabaseInfoPersister().LoadFromFile(filePath);
            if (databaseInfo == null)
            {
                return null;
            }

            return new MultitenantConfig
            {
                TenantDbInfo = new DatabaseInfo(databaseInfo)
                {
                    Schema = MultiTenancyConstants.StrMultiTenantDbSchema,
                    TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema
                }
            };
        }
    }
}
