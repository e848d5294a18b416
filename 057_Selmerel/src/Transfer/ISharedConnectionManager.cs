using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.AiAgent;
using Selmerel.DataContracts.AI.MCP;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Holds the shared Connections.
    /// </summary>
    public interface ISharedConnectionManager : ISharedCloudConnectionManager,
        ISharedRestApiConnectionManager, ISharedMcpConnectionManager
    {
        /// <summary>
        /// Gets the collection of shared Connections.
        /// </summary>
        Dictionary<string, SharedConnection> Connections { get; }

        /// <summary>
        /// Gets the Connection with the specified name.
        /// </summary>
        /// <param name="name">Name of the Connection to get</param>
        /// <returns>Connection with the specified name</returns>
        SharedConnection GetConnection(string name);

        /// <summary>
        /// Returns the dbinfo for the requested Connection and purpose
        /// </summary>
        /// <param name="connectionName">Requested shared db Connection</param>
        /// <param name="purpose">Name of flow which requires the call</param>
        /// <returns>DBInfo</returns>
        DatabaseInfo GetDbInfo(string connectionName, string purpose = null);

        /// <summary>
        /// Returns a value indicating whether the shared instance with the
        /// specified key is a single instance.
        /// </summary>
        /// <param name="connectionName">Database Connection name</param>
        /// <returns>True of the instance is a single instance, false otherwise.</returns>
        bool IsSingleInstance(string connectionName);
    }
}
