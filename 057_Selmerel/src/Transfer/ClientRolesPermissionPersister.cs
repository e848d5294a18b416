/*
 * Persists ClientRolesPermission records through the base persister. One constructor takes its
 * database info from the host; the other passes null.
 */
using Selmerel.Oql;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ClientRolesPermissionPersister : DbPersisterWithParams<ClientRolesPermission>
    {
        public ClientRolesPermissionPersister() : base(null, false, false, true)
        {

        }
        public ClientRolesPermissionPersister(IServerComponentHost host) : base(
            host.DbInfo, false, false, true)
        {

        }

    }
}
