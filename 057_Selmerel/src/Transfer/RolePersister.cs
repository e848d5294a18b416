/*
 * Gives Role rows the base persister's generic load and save operations, built from null, from a
 * connection host's DbInfo, or from a DatabaseInfo directly.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class RolePersister : DbPersisterWithParams<Role>
    {
        public RolePersister() : base(null, false, false, true) { }
        public RolePersister(ICreatesConnection host) : base(host.DbInfo, false, false, true) { }

        public RolePersister(DatabaseInfo databaseInfo) : base(databaseInfo, false, false, true) { }
    }
}
