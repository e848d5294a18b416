/*
 * Database connection manager that builds its catalog list from the database connections deployed
 * for the current user, keyed by shared connection name. It also exposes static helpers for the
 * server's admin config path and repository connection.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class DbConnectionManager : BaseConnectionManager<DataflowItemDataSharedConnection>
    {
        public DbConnectionManager(FileContext fileContext) : base(fileContext) { }

        public static string GetServerAdminConfigFilePath() => Selmerel.Transfer.Server.TransferServerBase.DefaultAdminConfigFilePath;

        /// <summary>
        /// The repository connection the server reads at start (ServerDbInfo.xml beside the admin config).
        /// </summary>
        public static DatabaseInfo GetDbInfo() => new ServerDatabaseInfoPersister().LoadFromFile(Selmerel.Transfer.Server.TransferServerBase.DefaultServerDbInfoFilepath);

        protected override IDictionary<string, DataflowItemDataSharedConnection> LoadCatalogConnections()
        {
            // Each deployed DatabaseInfo becomes DbInfo on a new shared connection item; two
            // entries with the same SharedConnectionName make ToDictionary throw.
            return SharedItemsProvider.GetDeployedDatabaseConnections(UserInfo).ToDictionary(item => item.SharedConnectionName,
                item => new DataflowItemDataSharedConnection() {DbInfo = item});
        }
    }
}
