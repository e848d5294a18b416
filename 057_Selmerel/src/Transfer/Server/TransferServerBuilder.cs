/*
 * Factory methods that assemble TransferServerOptions for each kind of server and construct a
 * TransferServer from them. They differ in where the license manager comes from, in which
 * component types are enabled (the in-process group or those the license allows), and in which
 * databases are attached. The in-process build also creates the local AI flow database schema
 * after construction, logging rather than throwing on failure.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Licensing;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.Transfer.Server
{
    public class TransferServerBuilder
    {
        public static TransferServer BuildWorkerServer(
            ServerConnectProperties serverConnectProperties,
            DatabaseInfo dbInfo)
        {
            // Uses a new license manager, the in-process component group, and the service name as
            // the server name.
            var licenseManager = new LicenseManagerNetCore();
            var componentTypes = GetInProcComponentTypes(licenseManager);
            var options = new TransferServerOptions()
            {
                Name = JaldaLinContext.ServiceName,
                ServerConnectProperties = serverConnectProperties,
                DatabaseInfo = dbInfo,
                ComponentTypes = componentTypes,
                LicenseManager = licenseManager,
            };
            var server = new TransferServer(options);
            return server;
        }

        public static TransferServer BuildInProcTransferServer(
            ServerConnectProperties serverConnectProperties = null,
            DatabaseInfo dbInfo = null)
        {
            // Reuses the client's license manager; the as cast gives null if that manager is not a
            // LicenseManagerNetCore.
            var licenseManager = JaldaLinContext.Client.LicenseManager as LicenseManagerNetCore;
            var componentTypes = GetInProcComponentTypes(licenseManager);
            // The in-process server uses the local chat database at the default chat messages
            // path, with Database set to the file path. The same DatabaseInfo instance serves as
            // both the main and the vector database.
            var dbInfo1 = new DatabaseInfo
            {
                DataProvider = DataProviderType.LocalChatDatabase,
                FilePath = TransferServerBase.DefaultChatMessagesDbFilePath
            };
            dbInfo1.Database = dbInfo1.FilePath;
            
            var options = new TransferServerOptions()
            {
                Name = ServerConstants.InprocServerName,
                ServerConnectProperties = serverConnectProperties,
                DatabaseInfo = dbInfo1,
                ComponentTypes = componentTypes,
                LicenseManager = licenseManager,
                VectorDatabaseInfo = dbInfo1
            };

            var server = new TransferServer(options);

            // Ensure the local AI flow database schema exists before the repo is used.
            EnsureAiFlowDatabaseInitialized(server.VectorRepo?.DbInfo, server.EventLogWriter);

            return server;
        }

        private static IEnumerable<ServerComponentTypes> GetInProcComponentTypes(LicenseManagerNetCore licenseManager)
        {
            var inproc = ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.Inproc);
            return inproc;
        }

        private static void EnsureAiFlowDatabaseInitialized(DatabaseInfo dbInfo, IEventLogWriter eventLogWriter)
        {
            try
            {
                // A null dbInfo, or any provider other than LocalChatDatabase, skips creation.
                // Exceptions are logged through the writer when there is one and dropped
                // otherwise, so this step never makes the build throw.
                if (dbInfo != null && dbInfo.DataProvider == DataProviderType.LocalChatDatabase)
                {
                    // Always try to ensure the database exists when using local chat database
                    AiFlowDbInitializer.EnsureCreated(dbInfo);
                }
            }
            catch (Exception ex)
            {
                eventLogWriter?.WriteError($"Failed to initialize AI flow database: {ex.Message}");
            }
        }

        public static TransferServer BuildSingleJobServer(SingleJobInfo singleJobInfo)
        {
            // Joins the first ':'-separated node of the server name with the job id: if
            // GetFirstNode returns host and JobId is 42, the name is host_42.
            var name = $"{singleJobInfo.ServerName.GetFirstNode(':')}_{singleJobInfo.JobId}";

            // The license manager is flagged for single-job use before its allowed components are
            // read in the options below.
            var licenseManager = new LicenseManagerNetCore { SingleJobServer = true };

            var options = new TransferServerOptions
            {
                Name = name,
                DatabaseInfo = singleJobInfo.DbInfo,
                ComponentTypes = ServerComponentGroups.GetAllowedComponents(licenseManager),
                LicenseManager = licenseManager,
            };
            // SingleJobInfo is assigned by the object initializer after the TransferServer
            // constructor has run, so the constructor does not see it.
            var server = new TransferServer(options)
            {
                SingleJobInfo = singleJobInfo
            };

            return server;
        }

        public static TransferServer BuildTransferServer(
            string name,
            AppConfig appConfig,
            ServerConnectProperties serverConnectProperties = null,
            DatabaseInfo dbInfo = null,
            DatabaseInfo vectorDbInfo = null)
        {
            // The license and database provider managers are both created for this server name,
            // and the enabled components are those this license allows.
            var licenseManager = new LicenseManagerNetCore(name);
            var dbProviderManager = DbProviderManager.Create(name);
            var options = new TransferServerOptions()
            {
                Name = name,
                ServerConnectProperties = serverConnectProperties,
                DatabaseInfo = dbInfo,
                VectorDatabaseInfo = vectorDbInfo,
                ComponentTypes = ServerComponentGroups.GetAllowedComponents(licenseManager),
                LicenseManager = licenseManager,
                DbProviderManager = dbProviderManager
            };
            // AppConfig is set after construction, in the same way as SingleJobInfo above.
            var server = new TransferServer(options) { AppConfig = appConfig };
            return server;
        }
    }
}
