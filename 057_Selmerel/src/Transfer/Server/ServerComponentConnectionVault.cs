/*
 * Reads connection artifacts from the resource catalog, turns them into shared connection infos
 * keyed by the extractor's keys, and hands them out grouped by connection kind. Every read of
 * _AllConnections reloads all artifacts through a new ResourceCatalogArtifactPersister, so each
 * list reflects the catalog at call time and nothing is kept between calls. Single-name lookups
 * load only the artifact at that path and pass it through the same extractor, then take the first
 * entry of the wanted kind. Cloud file connections are adjusted with ApplyUserAccessControl for
 * the given user when their IsAuthorizationApplied flag is set.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Server
{
	internal abstract class ServerComponentConnectionVault : NullServerComponent
	{
		/// <summary>
		/// Every extraction path, for bulk or single lookups, goes through this extractor.
		/// </summary>
		private readonly ConnectionArtifactExtractorBase NewConnectionsExtactor;
		private readonly ConnectionArtifactExtractorBase DeletedConnectionsExtactor;

		/// <summary>
		/// Each get runs a full catalog load, so two separate reads load the catalog twice; each
		/// LINQ chain below reads it once.
		/// </summary>
		private ConcurrentDictionary<string, ServerSharedConnectionInfo> _AllConnections
		{
			get => LoadConnections();
		}

		protected ServerComponentConnectionVault(ServerComponentProjectDeployment serverComponentProjectDeployment,
			IServerComponentHost host, Selmerel.DataTransfer.Server.IServerComponentDbItemCache serverComponentDbItemCache,
			ErrorInfo errorInfo = null) : base(host, errorInfo)
		{
			NewConnectionsExtactor = new NewConnectionArtifactExtractor(host);
			DeletedConnectionsExtactor = new DeletedConnectionArtifactExtractor(host);

			PulseCount = 5;

			// The component reports Active from construction on, and ErrorInfo is cleared even
			// when a non-null errorInfo reached the base constructor.
			Status = ServerComponentStatus.Active;
			ErrorInfo = null;
		}

		/// <summary>
		/// Copies the extractor's key/value pairs into a new ConcurrentDictionary on every call.
		/// </summary>
		private ConcurrentDictionary<string, ServerSharedConnectionInfo> LoadConnections()
		{
			var resCatalogArtifactPersister = new ResourceCatalogArtifactPersister(Host);

			var newArtifacts = resCatalogArtifactPersister.GetAllArtifacts(true);
			var newConnections = NewConnectionsExtactor.ExtractConnectionArtifacts(newArtifacts);

			return new ConcurrentDictionary<string, ServerSharedConnectionInfo>(newConnections);
		}

		protected override ServerComponentTypes ComponentType
		{
			get { return ServerComponentTypes.Connections; }
		}

		protected FtpConnectInfo GetCloudConnection(string username, string name)
		{
			return LoadCloudConnection(username, name);
		}

		/// <summary>
		/// The single artifact is wrapped in a one-element array for the extractor. FirstOrDefault
		/// gives null when the artifact yields no CloudFile entry.
		/// </summary>
		private FtpConnectInfo LoadCloudConnection(string username, string name)
		{
			var artifact = LoadArtifactByName(name);
			var cloudConnInfo = ExtractFtpConnectInfo(username, new[] { artifact });

			var ret = cloudConnInfo.FirstOrDefault();
			return ret;
		}

		private ResourceCatalogArtifact LoadArtifactByName(string name)
		{
			var resCatalogArtifactPersister = new ResourceCatalogArtifactPersister(Host);
			return resCatalogArtifactPersister.GetArtifactByArtifactPath(name);
		}

		private DatabaseInfo LoadDatabaseConnection(string name)
		{
			var artifact = LoadArtifactByName(name);
			var cloudConnInfo = ExtractDatabaseInfo(new[] { artifact });

			var ret = cloudConnInfo;
			return ret;
		}

		private RestApiConnectInfo LoadRestApiConnection(string name)
		{
			var artifact = LoadArtifactByName(name);
			var restApiConnectInfo = ExtractRestApiConnectInfo(new[] { artifact });

			var ret = restApiConnectInfo;
			return ret;
		}

		/// <summary>
		/// Only RestApi entries are cast, because the Where runs before the cast. The result is
		/// null when the artifact holds no RestApi connection.
		/// </summary>
		private RestApiConnectInfo ExtractRestApiConnectInfo(ResourceCatalogArtifact[] artifact)
		{
			var allArtifacts = NewConnectionsExtactor.ExtractConnectionArtifacts(artifact);

			var restApiConnections = allArtifacts.Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.RestApi)
			                                    .Select(kv => ((ServerSharedRestConnectionInfo)kv.Value).ConnectionWithDeployedName);

			var result = restApiConnections.FirstOrDefault();

			return result;
		}

		/// <summary>
		/// Works like the RestApi lookup, but keeps Database entries only. NoSql entries are not
		/// matched here.
		/// </summary>
		private DatabaseInfo ExtractDatabaseInfo(ResourceCatalogArtifact[] artifact)
		{
			var allArtifacts = NewConnectionsExtactor.ExtractConnectionArtifacts(artifact);

			var dbConnections = allArtifacts.Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.Database)
			                                .Select(kv => ((ServerSharedDbConnectionInfo)kv.Value).ConnectionWithDeployedName);

			var result = dbConnections.FirstOrDefault();

			return result;
		}

		/// <summary>
		/// Returns a deferred query, so ApplyUserAccessControl runs only when the result is
		/// enumerated; in LoadCloudConnection that happens at FirstOrDefault.
		/// </summary>
		private IEnumerable<FtpConnectInfo> ExtractFtpConnectInfo(string username, ResourceCatalogArtifact[] artifacts)
		{
			var newConnections = NewConnectionsExtactor.ExtractConnectionArtifacts(artifacts);

			var cloudConnections = newConnections
				.Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.CloudFile)
				.Select(kv => kv.Value.IsAuthorizationApplied
					? ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName.ApplyUserAccessControl(username)
					: ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName);

			return cloudConnections;
		}

		/// <summary>
		/// The keys are dropped, and the array order follows the dictionary's enumeration order.
		/// </summary>
		protected FtpConnectInfo[] GetCloudConnections(string username)
		{
		    return FilterCloudConnections(username).Select(c => c.Value).ToArray();
		}

		protected EmailConnectInfo[] GetEmailConnections(string username)
		{
			return FilterEmailConnections(username).Select(c => c.Value).ToArray();
		}

		protected DatabaseInfo GetDatabaseConnection(string name)
		{
			return LoadDatabaseConnection(name);
		}

        protected DatabaseInfo[] GetDatabaseConnections()
        {
            return DatabaseConnections.Select(c => c.Value).ToArray();
        }

        protected RestApiConnectInfo GetRestApiConnection(string name)
		{
			return LoadRestApiConnection(name);
		}

		protected LLMConnectInfo[] GetLLMConnections()
        {
            return LLMConnections.Select(c => c.Value).ToArray();
        }

		protected DatabaseInfo[] GetNoSqlConnections()
        {
            return NoSqlConnections.Select(c => c.Value).ToArray();
        }

		protected RestApiConnectInfo[] GetRestApiConnections()
        {
            return RestApiConnections.Select(c => c.Value).ToArray();
        }

		/// <summary>
		/// The source is a dictionary, so its keys are unique and ToDictionary cannot fail on
		/// duplicates. For example, with one CloudFile entry flagged IsAuthorizationApplied and one
		/// Email entry, the result holds a single key whose value has been through
		/// ApplyUserAccessControl(username).
		/// </summary>
		private Dictionary<string, FtpConnectInfo> FilterCloudConnections(string username)
		{
			return _AllConnections
				.Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.CloudFile)
				.ToDictionary(
					kv => kv.Key, 
					kv => kv.Value.IsAuthorizationApplied 
						? ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName.ApplyUserAccessControl(username)
						: ((ServerSharedCloudConnectionInfo)kv.Value).ConnectionWithDeployedName);
		}

		/// <summary>
		/// Email connections get no per-user adjustment, and username is not used here.
		/// </summary>
		private Dictionary<string, EmailConnectInfo> FilterEmailConnections(string username)
		{
			return _AllConnections
				.Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.Email)
				.ToDictionary(kv => kv.Key, kv => ((ServerSharedEmailConnectionInfo)kv.Value).ConnectionWithDeployedName);
		}

		/// <summary>
		/// Each get builds a new Dictionary from a fresh catalog load. Callers that read it twice
		/// get two independent snapshots.
		/// </summary>
		private Dictionary<string, DatabaseInfo> DatabaseConnections
		{
			get
			{
			    return _AllConnections
			        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.Database)
			        .ToDictionary(kv => kv.Key, kv => ((ServerSharedDbConnectionInfo)kv.Value).ConnectionWithDeployedName);
			}
		}

		private Dictionary<string, LLMConnectInfo> LLMConnections
		{
			get
			{
			    return _AllConnections
			        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.LLM)
			        .ToDictionary(kv => kv.Key, kv => ((ServerSharedLLMConnectionInfo)kv.Value).ConnectionWithDeployedName);
			}
		}

		/// <summary>
		/// NoSql entries are cast to the same ServerSharedDbConnectionInfo type as Database entries
		/// and give DatabaseInfo values, filtered by a different connection type.
		/// </summary>
		private Dictionary<string, DatabaseInfo> NoSqlConnections
		{
			get
			{
			    return _AllConnections
			        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.NoSql)
			        .ToDictionary(kv => kv.Key, kv => ((ServerSharedDbConnectionInfo)kv.Value).ConnectionWithDeployedName);
			}
		}

		private Dictionary<string, RestApiConnectInfo> RestApiConnections
		{
			get
			{
			    return _AllConnections
			        .Where(kv => kv.Value.ServerSharedConnectionType == ServerSharedConnectionType.RestApi)
			        .ToDictionary(kv => kv.Key, kv => ((ServerSharedRestConnectionInfo)kv.Value).ConnectionWithDeployedName);
			}
		}
	}
}
