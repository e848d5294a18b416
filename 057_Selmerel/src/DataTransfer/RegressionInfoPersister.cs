using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer
{

    public class RegressionInfoPersister : DbPersisterWithParams<RegressionInfo>
    {
        /// <summary>
        /// Uses no database info, keeps orphaned nodes, skips refresh and loads statements.
        /// </summary>
        public RegressionInfoPersister() : base(databaseInfo: null, deleteOrphanedNodes: false, refresh: false, loadStatements: true)
        {

        }
    }
}
