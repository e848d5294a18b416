/*
 * Adds a per-user firewall check on top of the SharedConnectionService lookups. Each public method
 * fetches connections through the base class, maps each connection's shared connection name
 * through SanitizeConnectionName, and keeps only those for which the firewall handler authorizes
 * the user. Single lookups return null both when the name is missing and when the user is not
 * authorized, so callers cannot tell the two apart.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.TransferServiceSkeleton.Services{
    public class SharedConnectionServiceWithFirewall : SharedConnectionService
    {
        private readonly ResourceCatalogPathHandler _PathHandler;
        private readonly FirewallHandler _FirewallHandler;

        /// <summary>
        /// The host from the tenant service goes to the base for catalog access and is fetched
        /// again for the firewall handler.
        /// </summary>
        public SharedConnectionServiceWithFirewall(IProvidesHost tenantService) : base(tenantService.GetCurrentServer())
        {
            var host = tenantService.GetCurrentServer();
            _FirewallHandler = new FirewallHandler(host);
            _PathHandler = new (null);

        }

        public FtpConnectInfo GetCloudConnection(string username, string name)
        {
            // The base lookup has already applied any catalog access control for this user; the
            // firewall check here is a second filter on top of it.
            if (base.GetCloudConnection(username, name) is FtpConnectInfo connection)
            {
                // The firewall is keyed by the sanitized name, not the raw shared connection name
                // or the lookup key.
                var sanitizedConnectionName = _PathHandler.SanitizeConnectionName(connection.sharedConnectionName);

                if (!_FirewallHandler.IsUserAuthorizedForGivenArtifact(username, sanitizedConnectionName))
                {
                    return null;
                }

                return connection;
            }

            return null;
        }

        /// <summary>
        /// Filtering runs after the base builds the full list, so an unauthorized connection is
        /// simply dropped.
        /// </summary>
        public FtpConnectInfo[] GetCloudConnections(string username) =>
            base.GetCloudConnections(username).Where(c => _FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(c.sharedConnectionName))).ToArray();
        
        /// <summary>
        /// Like the other lookups, this checks the firewall against the sanitized shared connection
        /// name.
        /// </summary>
        public DatabaseInfo GetDatabaseConnection(string username, string name)
        {
            // This resolves to the base's single-argument protected overload, which returns null
            // for an unknown name.
            var connection = GetDatabaseConnection(name);
            if (connection != null)
            {
                if (!_FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(connection.SharedConnectionName)))
                {
                    return null;
                }

                return connection;
            }

            return null;
        }
        
        public DatabaseInfo[] GetDatabaseConnections(string username)  =>          
            GetDatabaseConnections().Where(c => _FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName))).ToArray();
        
      
        public RestApiConnectInfo GetRestApiConnection(string username, string name)
        {
            var connection = GetRestApiConnection(name);
            if (connection != null)
            {
                if (!_FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(connection.SharedConnectionName)))
                {
                    return null;
                }

                return connection;
            }

            return null;
        }

        /// <summary>
        /// The parameterless calls in these list overloads reach the base methods because their
        /// signatures differ from the username versions.
        /// </summary>
        public LLMConnectInfo[] GetLLMConnections(string username) =>
            GetLLMConnections().Where(c => _FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName))).ToArray();
        public DatabaseInfo[] GetNoSqlConnections(string username) =>
            GetNoSqlConnections().Where(c => _FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName))).ToArray();
        public RestApiConnectInfo[] GetRestApiConnections(string username) =>
            GetRestApiConnections().Where(c => _FirewallHandler.IsUserAuthorizedForGivenArtifact(username, _PathHandler.SanitizeConnectionName(c.SharedConnectionName))).ToArray();
    }
}
