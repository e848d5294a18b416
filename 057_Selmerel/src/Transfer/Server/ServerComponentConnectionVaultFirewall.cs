/*
 * Adds a per-user check on top of the connection vault: each public method fetches from the base
 * class, then keeps only connections for which
 * ResourceCatalogFirewallHandler.IsUserAuthorizedForArtifact approves the user against the
 * sanitized shared connection name. Single lookups return null both when the connection is absent
 * and when the user is refused, so callers cannot tell the two cases apart. List methods return
 * only approved entries and may return an empty array. Only the cloud and email fetches pass the
 * username down to the base class; the other kinds use it for the firewall check alone.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Server
{
	internal class ServerComponentConnectionVaultFirewall : ServerComponentConnectionVault, IServerComponentConnectionVaultFirewall
	{
		private readonly ResourceCatalogPathHandler _PathHandler;

		private readonly ResourceCatalogFirewallHandler _FirewallHandler;

		public ServerComponentConnectionVaultFirewall(ServerComponentProjectDeployment serverComponentProjectDeployment,
			Selmerel.DataTransfer.Server.IServerComponentDbItemCache serverComponentDbItemCache,
			IServerComponentHost host, IAuthorizationServer auth, ErrorInfo errorInfo = null) : base(
			serverComponentProjectDeployment, host,serverComponentDbItemCache , errorInfo)
		{
			// The host and the authorization server are handed to the firewall handler, which
			// makes every allow or deny decision in this class.
			_FirewallHandler = new ResourceCatalogFirewallHandler(host, auth);
			_PathHandler = new ResourceCatalogPathHandler(null);
		}

		public FtpConnectInfo GetCloudConnection(string username, string name)
		{
			var connection = base.GetCloudConnection(username, name);

			// The null check must come first, because the authorization step reads
			// sharedConnectionName from the connection.
			if (connection is null)
			{
				return null;
			}
			
			// The firewall is asked about the name after SanitizeConnectionName, not about the raw
			// sharedConnectionName.
			if (!_FirewallHandler.IsUserAuthorizedForArtifact(username,  _PathHandler.SanitizeConnectionName(connection.sharedConnectionName)))
			{
				return null;
			}

			return connection;
		}

		public FtpConnectInfo[] GetCloudConnections(string username)
		{
			var connections = base.GetCloudConnections(username);

			// The Where is lazy. ToArray on the next line runs the firewall check once per
			// connection.
			var authorizedConnections = connections.Where(c =>
				_FirewallHandler.IsUserAuthorizedForArtifact(username, _PathHandler.SanitizeConnectionName(c.sharedConnectionName)));

			var ret = authorizedConnections.ToArray();
			return ret;
		}

		public EmailConnectInfo[] GetEmailConnections(string username)
		{
			// The base call already applies no user adjustment to email connections; the username
			// matters here only for the check.
			var emailConnections = base.GetEmailConnections(username);
			var authorizedConnections = emailConnections.Where(c => _FirewallHandler.IsUserAuthorizedForArtifact(username,  _PathHandler.SanitizeConnectionName(c.sharedConnectionName)));
			return authorizedConnections.ToArray();
		}

		public DatabaseInfo GetDatabaseConnection(string username, string name)
		{
			// This resolves to the base class's one-argument protected overload, which loads the
			// single artifact by path.
			var connection = GetDatabaseConnection(name);

			if (connection is null)
			{
				return null;
			}

			if (!_FirewallHandler.IsUserAuthorizedForArtifact(username,  _PathHandler.SanitizeConnectionName(connection.SharedConnectionName)))
			{
				return null;
			}

			return connection;
		}

        public DatabaseInfo[] GetDatabaseConnections(string username)
        {
            // The base list is loaded without a user, so every Database connection in the catalog
            // is checked one by one.
            var connections = GetDatabaseConnections();

            var authorizedConnections = connections.Where(c =>
                _FirewallHandler.IsUserAuthorizedForArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName)));

            var ret = authorizedConnections.ToArray();
            return ret;
        }

        public RestApiConnectInfo GetRestApiConnection(string username, string name)
		{
			// As with databases, a missing artifact or a refused user both give null.
			var connection = GetRestApiConnection(name);

			if (connection is null)
			{
				return null;
			}
			
			if (!_FirewallHandler.IsUserAuthorizedForArtifact(username,  _PathHandler.SanitizeConnectionName(connection.SharedConnectionName)))
			{
				return null;
			}
			
			return connection;
		}

        public LLMConnectInfo[] GetLLMConnections(string username)
        {
            // Uses the same check as the other list methods, applied to LLM connections.
            var connections = GetLLMConnections();

            var authorizedConnections = connections.Where(c =>
                _FirewallHandler.IsUserAuthorizedForArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName)));

            var ret = authorizedConnections.ToArray();
            return ret;
        }

        public DatabaseInfo[] GetNoSqlConnections(string username)
        {
            // NoSql connections come back as DatabaseInfo, so the check reads
            // SharedConnectionName, the same as for databases.
            var connections = GetNoSqlConnections();

            var authorizedConnections = connections.Where(c =>
                _FirewallHandler.IsUserAuthorizedForArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName)));

            var ret = authorizedConnections.ToArray();
            return ret;
        }

        public RestApiConnectInfo[] GetRestApiConnections(string username)
        {
            var connections = GetRestApiConnections();

            var authorizedConnections = connections.Where(c =>
                _FirewallHandler.IsUserAuthorizedForArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName)));

            var ret = authorizedConnections.ToArray();
            return ret;
        }
	}
}
