/*
 * Deploys shared connection settings to the host database. Save first checks every shared
 * connection name in the display object and throws if any name is taken, so nothing is written
 * when one name clashes. Each connection then goes through UpdateInDatabase. That method looks up
 * existing details by name and, if the connection is not found, writes the deployment config
 * record and the shared connection record on a connection of its own. Other failures are not
 * thrown but recorded as error trace items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class SharedConnectionDepConfigPersister : DepConfigPersisterBase<SharedConnectionsDepConfig>
    {
        /// <summary>
        /// Set when at least one shared connection record was saved during the last Save; reset at
        /// its start.
        /// </summary>
        private bool _IsModified;

        /// <summary>
        /// The current instance seen as a shared connection deployment config; null if it is
        /// another type.
        /// </summary>
        private DeploymentConfigSharedConnections _SharedConnectionConfig =>
            CurrentInstance as DeploymentConfigSharedConnections;

        public SharedConnectionDepConfigPersister()
        {
        }

        public SharedConnectionDepConfigPersister(DeploymentConfigSharedConnections config)
        {
            CurrentInstance = config;
        }

        public override void Save(IDbConnection connection)
        {
            // Stays -1 in the error trace when the failure happens before the first connection is
            // processed.
            long traceSessionId = -1;
            try
            {
                _IsModified = false;
                var displayObj =
                    _SharedConnectionConfig.CreateDisplayObject() as
                        DeploymentConfigSharedConnectionDisplayObject;
                ThrowIfConnectionNameTaken(displayObj);
                foreach (var sharedConnectionDisplayObject in displayObj.SharedConnectionDetails)
                {
                    traceSessionId = _SharedConnectionConfig.TraceSessionId;
                    UpdateInDatabase(sharedConnectionDisplayObject, _SharedConnectionConfig);
                }
            }
            catch (Server.SharedConnectionNotUniqueException)
            {
                // Name clashes propagate to the caller; every other exception is logged below
                // instead.
                throw;
            }
            catch (Exception exception) when (exception is not Server.SharedConnectionNotUniqueException)
            {
                AddTrace(new TraceItem(exception.Message, TraceSeverity.Error) { TraceSessionId = traceSessionId });
            }
        }

        private void ThrowIfConnectionNameTaken(DeploymentConfigSharedConnectionDisplayObject displayObj)
        {
            displayObj.SharedConnectionDetails.ForEach(ThrowIfConnectionNameTaken);
        }

        private void ThrowIfConnectionNameTaken(SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            // Any row returned for the name means it is taken; the first row's first column
            // supplies the name for the message.
            var sql = LoadSharedConnectionQuery(sharedConnectionDisplayObject.SharedConnectionName);
            var provider = JaldaLinContext.Host.DbInfo.GetProvider();

            using (var connection =
                   JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.ProcessingShortcurtOnMake))
            {
                using (var command = provider.CreateCommand(sql, connection))
                {
                    var reader = provider.ExecuteReader(command);
                    while (reader.Read())
                    {
                        var sharedConnectionName = reader.GetStringSafe(0);
                        throw new Server.SharedConnectionNotUniqueException(
                            string.Format(Strings.SharedConnectionTakenP0, sharedConnectionName));
                    }
                }
            }
        }

        private void UpdateInDatabase(SharedConnectionDisplayObject sharedConnectionDisplayObject,
            DeploymentConfigSharedConnections deploymentConfig)
        {
            DeploymentConfigDetails details;
            // A separate persister instance writes the config record, so this instance's current
            // config is not replaced.
            var configPersister = new SharedConnectionDepConfigPersister();
            var sharedConnectionsPersister = new SharedConnectionsPersister();
            var existFilter = new ServerSharedConnectionFilter { SharedConnectionName = sharedConnectionDisplayObject.SharedConnectionName };

            // Each shared connection gets its own connection, which is disposed in the finally
            // block.
            var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.ProcessingShortcurtOnMake);

            void SaveRecords()
            {
                // save config
                var sharedConnectionsConfig = new SharedConnectionsDepConfig
                {
                    DeploymentId = deploymentConfig.DeploymentId,
                    DepFilePath = deploymentConfig.ConfigFilePath,
                    Name = deploymentConfig.Name,
                    IsActive = details.IsActive,
                    Id = deploymentConfig.Id
                };

                // A positive id means the config record already exists and is updated; otherwise
                // it is inserted. The id is copied back to the current config below, so once it is
                // positive, later connections in the same Save take the update branch instead of
                // inserting another config.
                if (deploymentConfig.Id > 0)
                {
                    configPersister.Update(sharedConnectionsConfig, connection);
                }
                else
                {
                    configPersister.Save(sharedConnectionsConfig, connection);
                }

                // save sharedConnection
                var sharedConnection = new ServerSharedConnection
                {
                    DeploymentConfigId = sharedConnectionsConfig.Id,
                    IsActive = details.IsActive,
                    SharedConnectionName = sharedConnectionDisplayObject.SharedConnectionName,
                    SharedConnectionType = sharedConnectionDisplayObject.ServerSharedConnectionType,
                    IsAuthorizationApplied = sharedConnectionDisplayObject.IsAuthorizationApplied,
                };

                _SharedConnectionConfig.Id = sharedConnectionsConfig.Id;

                sharedConnectionsPersister.Save(sharedConnection, connection);
            }

            try
            {
                details = GetConfigDetailsByFilter(existFilter, deploymentConfig.DeploymentId, connection);
                // Existing connections are not written again, but the deploying trace item is
                // added in both cases.
                if (!details.Exists)
                {
                    SaveRecords();
                    _IsModified = true;
                }

                WriteDeployingTraceItem(sharedConnectionDisplayObject.SharedConnectionName, deploymentConfig, details);
            }
            finally
            {
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Builds SQL that selects the deployment, config and shared connection ids by joining the
        /// connection to its config and the config to its deployment; the where clause compares the
        /// shared connection name only.
        /// </summary>
        protected override string GenerateExistQuery(object filter, long depId)
        {
            var query = new SqlQuery();

            var filterObj = (ServerSharedConnectionFilter)filter;
            query.Select.AddColumn("Id", "Deployment", "DeploymentId");
            query.Select.AddColumn("Id", "SharedConnectionsDepConfig", "DeploymentConfigId");
            query.Select.AddColumn("Id", "ServerSharedConnection");

            query.From = new SqlFrom("ServerSharedConnection", "ServerSharedConnection");
            var join1 = new SqlJoinSimple();
            join1.Table.Name = "ServerSharedConnection";
            join1.JoinTable.Name = "SharedConnectionsDepConfig";
            join1.AddKey(join1.Table.Name, "DeploymentConfigId", join1.JoinTable.Name, "Id");
            query.Joins.Joins.Add(join1);

            var join2 = new SqlJoinSimple();
            join2.Table.Name = "SharedConnectionsDepConfig";
            join2.JoinTable.Name = "Deployment";
            join2.AddKey(join2.Table.Name, "DeploymentId", join2.JoinTable.Name, "Id");
            query.Joins.Joins.Add(join2);

            query.Where.AddBinaryExpression(
                new SqlColumn("SharedConnectionName", join1.Table.Name),
                filterObj.SharedConnectionName,
                SqlBinaryOperatorType.Equal);
            
            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
        }
        
        private static void WriteDeployingTraceItem(string sharedConnectionName,
            DeploymentConfigSharedConnections deploymentConfig, DeploymentConfigDetails details)
        {
            // Info trace that names the connection and is tagged with the deployment's trace
            // session.
            TraceItem GetInfoTraceItem() => new TraceItem(
                string.Format(Messages.DeployingSharedConnection.Text, sharedConnectionName),
                TraceSeverity.Info) { TraceSessionId = deploymentConfig.TraceSessionId };

            AddTrace(GetInfoTraceItem());
        }

        public override List<SharedConnectionsDepConfig> GetConfigsByDeploymentId(long deploymentId,
            IDbConnection connection)
        {
            // Reads all config records that belong to the deployment.
            var filter = new SharedConnectionDepConfigFilter { DeploymentId = deploymentId };
            return Query(filter, connection).ToList();
        }

        public string GetSharedConnectionDeleteQuery(long id)
        {
            // Passes the config and shared connection table names to the base delete query
            // builder.
            return GetDeleteQuery(id, nameof(SharedConnectionsDepConfig), nameof(ServerSharedConnection));
        }
    }
}
