/*
 * Looks up shared connections of several kinds (database, NoSQL, REST API, LLM and cloud file)
 * from the resource catalog for subclasses. Every lookup reads all catalog artifacts through the
 * persister, runs them through the connection extractor, filters by ServerSharedConnectionType and
 * casts each value to its typed connection info. Nothing is cached, so each call sees the
 * catalog's current state but pays for a full read and extraction. Named lookups return null when
 * the name is absent, and list lookups return all matching values as an array.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
namespace Selmerel.TransferServiceSkeleton.Services
{
    public class SharedConnectionService
    {
        private readonly ResourceCatalogArtifactPersister _ArtifactPersister;
        /// <summary>
        /// Turns catalog artifacts into key/value pairs whose keys become the names the Get methods
        /// look up.
        /// </summary>
        private readonly ConnectionArtifactExtractorBase ConnectionsExtactor;
        private readonly ConnectionArtifactExtractorBase NewConnectionsExtactor;

        private Dictionary<string, DatabaseInfo> DatabaseConnections
        {
            get
            {
                List<ResourceCatalogArtifact> catalogArtifacts = _ArtifactPersister.GetAllArtifacts(true);
                // The cast after the type filter relies on Database entries being
                // ServerSharedDbConnectionInfo; ToDictionary throws if the extractor yields the
                // same key twice.
                return ConnectionsExtactor.ExtractConnectionArtifacts(catalogArtifacts)
                        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.Database)
                        .ToDictionary(kv => kv.Key, kv => ((ServerSharedDbConnectionInfo)kv.Value).ConnectionWithDeployedName);
            }
        }

        private Dictionary<string, LLMConnectInfo> LLMConnections
        {
            get
            {
                var catalogArtifacts = _ArtifactPersister.GetAllArtifacts(true);

                // Same pattern as DatabaseConnections but for LLM entries, cast to
                // ServerSharedLLMConnectionInfo.
                return ConnectionsExtactor.ExtractConnectionArtifacts(catalogArtifacts)
                    .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.LLM)
                    .ToDictionary(kv => kv.Key, kv => ((ServerSharedLLMConnectionInfo)kv.Value).ConnectionWithDeployedName);
            }
        }

        private Dictionary<string, DatabaseInfo> NoSqlConnections
        {
            get
            {
                List<ResourceCatalogArtifact> catalogArtifacts = _ArtifactPersister.GetAllArtifacts(true);
                // NoSQL entries share the database info type, so GetNoSqlConnections returns
                // DatabaseInfo just like the database lookups.
                return ConnectionsExtactor.ExtractConnectionArtifacts(catalogArtifacts)
                        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.NoSql)
                        .ToDictionary(kv => kv.Key, kv => ((ServerSharedDbConnectionInfo)kv.Value).ConnectionWithDeployedName);
            }
        }

        private Dictionary<string, RestApiConnectInfo> RestApiConnections
        {
            get
            {
                List<ResourceCatalogArtifact> catalogArtifacts = _ArtifactPersister.GetAllArtifacts(true);
                return ConnectionsExtactor.ExtractConnectionArtifacts(catalogArtifacts)
                        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.RestApi)
                        .ToDictionary(kv => kv.Key, kv => ((ServerSharedRestConnectionInfo)kv.Value).ConnectionWithDeployedName);
            }
        }

        public SharedConnectionService(IServerComponentHost host)
        {
            _ArtifactPersister = new ResourceCatalogArtifactPersister(host);
            ConnectionsExtactor = new NewConnectionArtifactExtractor(host);
        }

        private Dictionary<string, FtpConnectInfo> FilterCloudConnections(string username)
        {
            List<ResourceCatalogArtifact> catalogArtifacts = _ArtifactPersister.GetAllArtifacts(true);
            // Cloud entries differ from the other kinds: when IsAuthorizationApplied is set, the
            // connection passes through ApplyUserAccessControl for the given user, otherwise it is
            // returned as stored. That is why only the cloud lookups here take a username.
            return ConnectionsExtactor.ExtractConnectionArtifacts(catalogArtifacts)
                .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.CloudFile)
                .ToDictionary(kv => kv.Key, kv => kv.Value.IsAuthorizationApplied ? ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName.ApplyUserAccessControl(username) :
                ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName);
        }

        protected FtpConnectInfo GetCloudConnection(string username, string name)
        {
            // Builds the whole filtered dictionary just to look up one name; a missing name gives
            // null, and a null name makes TryGetValue throw.
            if (!FilterCloudConnections(username).TryGetValue(name, out FtpConnectInfo connection))
            {
                return null;
            }

            return connection;
        }

        protected FtpConnectInfo[] GetCloudConnections(string username) =>
            FilterCloudConnections(username).Select(c => c.Value).ToArray();

        protected DatabaseInfo GetDatabaseConnection(string name)
        {
            // Each access to DatabaseConnections re-reads the catalog, so two calls may see
            // different results if the catalog changes in between.
            if (!DatabaseConnections.TryGetValue(name, out DatabaseInfo connection))
            {
                return null;
            }

            return connection;
        }

        protected DatabaseInfo[] GetDatabaseConnections() =>
            DatabaseConnections.Select(c => c.Value).ToArray();

        protected RestApiConnectInfo GetRestApiConnection(string name)
        {
            if (!RestApiConnections.TryGetValue(name, out RestApiConnectInfo connection))
            {
                return null;
            }

            return connection;
        }

        protected RestApiConnectInfo[] GetRestApiConnections() =>
            RestApiConnections.Select(c => c.Value).ToArray();

        /// <summary>
        /// LLM and NoSQL connections only have list lookups here, with no single-name variant.
        /// </summary>
        protected LLMConnectInfo[] GetLLMConnections() =>
            LLMConnections.Select(c => c.Value).ToArray();

        protected DatabaseInfo[] GetNoSqlConnections() =>
          NoSqlConnections.Select(c => c.Value).ToArray();
    }
}
