/*
 * Persists TenantResource rows using only the members inherited from DbPersisterWithParams.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;

namespace Selmerel.Oql;

public class TenantResourcePersister : DbPersisterWithParams<TenantResource>
{
    public TenantResourcePersister(DatabaseInfo dbInfo) : base(dbInfo)
    { }
}
