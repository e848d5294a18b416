using Selmerel.Core;

namespace Selmerel.IDE
{
    /// <summary>
    /// Implemented by windows that browse data sources.
    /// </summary>
    public interface ISupportsDataBrowsing
    {
        /// <summary>
        /// With makeCurrent true the added source becomes the current one.
        /// </summary>
        void AddDataSource(DatabaseInfo dbInfo, bool makeCurrent);
        /// <summary>
        /// Browses file stored in cloud
        /// </summary>
        /// <param name="fullPath"></param>
        void BrowseCloudFile(string fullPath);
        /// <summary>
        /// Disconnects the source registered under the given connection name.
        /// </summary>
        void DisconnectDataSource(string connectionName);
        /// <summary>
        /// Adds a connection for local files.
        /// </summary>
        void AddDefaultFileConnection();
    }
}
