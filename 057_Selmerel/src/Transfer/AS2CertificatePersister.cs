/*
 * Gives AS2Certificate records database persistence through the shared parameterized persister,
 * passing two fixed true flags to its base.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class AS2CertificatePersister : DbPersisterWithParams<AS2Certificate>
    {
        public AS2CertificatePersister(DatabaseInfo dbInfo) : base(dbInfo, true, true)
        {
        }
    }
}
