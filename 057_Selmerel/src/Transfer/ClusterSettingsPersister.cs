/*
 * Persists ClusterSettings records for the given database, with all three base flags set to true.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer;

public class ClusterSettingsPersister : DbPersisterWithParams<ClusterSettings>
{
    public ClusterSettingsPersister(DatabaseInfo dbInfo) : base(
    dbInfo, true, true, true)
    {
    }
}
