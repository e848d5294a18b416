using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Provide a firewall mechanism to be able to enforce limitations in desktop that might be
    /// needed negotiated in server.
    /// </summary>
    internal interface IServerComponentConnectionVaultFirewall
    {
        /// <summary>
        /// Get Database connections
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <returns>Array of database connections.</returns>
        DatabaseInfo[] GetDatabaseConnections(string username);

        /// <summary>
        /// Get one cloud connection
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <param name="name">name of the connection</param>
        /// <returns>A  found cloud connection, null if no such file found</returns>
        FtpConnectInfo GetCloudConnection(string username, string name);

        /// <summary>
        /// Get cloud connections
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <returns>Array of cloud connections.</returns>
        FtpConnectInfo[] GetCloudConnections(string username);

        /// <summary>
        /// Get Email connections
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <returns>Array of email connections.</returns>
        EmailConnectInfo[] GetEmailConnections(string username);

        /// <summary>
        /// Get database connection.
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <param name="name">Name of the connection</param>
        /// <returns>A database connection.</returns>
        DatabaseInfo GetDatabaseConnection(string username, string name);
        
        /// <summary>
        /// Get rest API connection
        /// </summary>
        /// <param name="username">User name to be used makes the connection</param>
        /// <param name="name">name of the connection</param>
        /// <returns>A found rest API connection.</returns>
        RestApiConnectInfo GetRestApiConnection(string username, string name);

        /// <summary>
        /// Gets all user's LLM connections from connection vault.
        /// </summary>
        /// <returns>Array of <see cref="LLMConnectInfo"/></returns>
        LLMConnectInfo[] GetLLMConnections(string username);

        /// <summary>
        /// Returns NoSQL connections as DatabaseInfo, the same contract type used for relational
        /// connections.
        /// </summary>
        DatabaseInfo[] GetNoSqlConnections(string username);

        /// <summary>
        /// Lists every REST API connection the named user may see, as opposed to
        /// GetRestApiConnection, which fetches one by name.
        /// </summary>
        RestApiConnectInfo[] GetRestApiConnections(string username);
    }
}
