/*
 * Loads LicenseUser rows on a caller-supplied connection, either a single row matched on its Name
 * column or all rows through a new LicenseUserQueryFilter.
 */
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer;

public class LicenseUserInfoPersister : DbPersisterWithParams<LicenseUser>
{
    public LicenseUserInfoPersister(DatabaseInfo dbInfo) : base(dbInfo) { }
    
    public LicenseUser LoadByName(string name, IDbConnection connection)
    {
        return LoadWithNameValue(nameof(LicenseUser.Name), name, connection);
    }
    
    public IEnumerable<LicenseUser> LoadAllUsers(IDbConnection connection)
    {
        return Query(new LicenseUserQueryFilter(), connection);
    }
}
