/*
 * Gives ClientCertificate records database persistence through the shared parameterized persister,
 * with the same two true base flags.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class ClientCertificatePersister : DbPersisterWithParams<ClientCertificate>
    {
        public ClientCertificatePersister(DatabaseInfo dbInfo) : base(dbInfo, true, true)
        {
        }
    }
}
