/*
 * Holds connection details for a catalog-to-vector sync: the source database comes from the
 * constructor argument or the host. The destination is set only when the host also exposes a
 * vector repository.
 */
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class CatalogVectorDatabasePersister : ISyncVectorDatabaseCatalogTable
    {
        private DatabaseInfo _SourceDbInfo;
        private DatabaseInfo _DestDbInfo;
        private ICreatesConnection _Host;

        /// <summary>
        /// Leaves both the host and the destination null.
        /// </summary>
        public CatalogVectorDatabasePersister(DatabaseInfo sourceDbInfo)
        {
            _SourceDbInfo = sourceDbInfo;
        }

        public CatalogVectorDatabasePersister(ICreatesConnection host)
        {
            _Host = host;
            _SourceDbInfo = host.DbInfo;
            if (_Host is IHasVectorDb hasVector)
            {
                // The destination stays null when the host is not an IHasVectorDb or when its
                // VectorRepo is null.
                _DestDbInfo = hasVector.VectorRepo?.DbInfo;
            }
        }

        public async Task Sync()
        {
        }
    }
}
