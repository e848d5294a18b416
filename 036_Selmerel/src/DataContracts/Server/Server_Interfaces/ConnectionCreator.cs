using Selmerel.Core;
using System.Data;

namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    /// <summary>
    /// Provides functionality to create and open database connections based on 
    /// the specified database configuration.
    /// </summary>
    public class ConnectionCreator(DatabaseInfo dbInfo) : ICreatesConnection
    {
        /// <summary>
        /// Creates and opens a database connection using the specified connection string and provider.
        /// </summary>
        /// <param name="usage"></param>
        /// <returns>An open database connection.</returns>
        public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
        {
            // Provider was resolved once at construction from this same DatabaseInfo. It is not
            // recomputed if that object's settings change later.
            return DbInfo.CreateAndOpenConnection(usage);
        }

        /// <summary>
        /// Gets the database information including connection string and provider details.
        /// </summary>
        public DatabaseInfo DbInfo { get; } = dbInfo;

        /// <summary>
        /// Gets the database provider used for connecting to the appropriate database type.
        /// </summary>
        public IDbProvider Provider { get; } = dbInfo.GetProvider();
    }
}
