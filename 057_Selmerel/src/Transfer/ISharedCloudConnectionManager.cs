using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Connection manager for cloud storage connections.
    /// </summary>
    public interface ISharedCloudConnectionManager
    {
        /// <summary>
        /// Gets the cloud file storage connections.
        /// </summary>
        Dictionary<string, IFSConnection> CloudFileConnections { get; }

        /// <summary>
        /// Gets the cloud file storage connection with the specified name.
        /// </summary>
        IFSConnection GetCloudFileConnection(string name);

        /// <summary>
        /// Gets the connection info for the specified cloud file connection.
        /// </summary>
        FtpConnectInfo GetCloudFileInfo(string connectionName);
    }
}
