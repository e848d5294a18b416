/*
 * Database persister for UsageUser records, with two reads on a connection the caller supplies:
 * one by Name and one returning all users.
 */
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class UsageUserInfoPersister : DbPersisterWithParams<UsageUser>
    {
        public UsageUserInfoPersister() 
            : base(null, false, false, true)
        {
        }

        public UsageUserInfoPersister(DatabaseInfo dbInfo)
            : base(dbInfo, false, false, true)
        {
        }

        public UsageUser LoadByName(string name, IDbConnection connection)
        {
            return LoadWithNameValue(nameof(UsageUser.Name), name, connection, null);
        }

        public IEnumerable<UsageUser> LoadAllUsers(IDbConnection connection)
        {
            // A newly constructed UsageUserQueryFilter with no properties set is passed to Query.
            return Query(new UsageUserQueryFilter(), connection);
        }
    }
}
