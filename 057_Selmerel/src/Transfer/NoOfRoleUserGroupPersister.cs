/*
 * Counts the distinct users in one role user group with an aggregate query, returned as a single
 * NoOfRoleUserGroup row whose NoOfUsers column holds the count.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class NoOfRoleUserGroupPersister : DbPersisterWithParams<NoOfRoleUserGroup>
    {
        IServerComponentHost _Host;

        public NoOfRoleUserGroupPersister() : base(null, false, false, true) { }
        public NoOfRoleUserGroupPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true) { _Host = host; }

        public NoOfRoleUserGroup GetNoOfUsersInGroup(long GroupId)
        {
            using (IDbConnection connection = _Host.CreateAndOpenConnection())
            {
                var query = new SqlQuery()
                {
                    Select = new SqlSelect()
                };
                
                // DISTINCT keeps a user who appears in several rows of the same group from being
                // counted more than once.
                query.Select.AddColumn(new SqlFunction("Count", new SqlSnippetExpression("DISTINCT \"RoleUserId\"")), "NoOfUsers");
                query.From = new SqlFrom(new TableInfo(RoleUserGroup.RoleUserGroupTableName));

                query.Where.AddBinaryExpression(nameof(RoleUserGroup.GroupId),
                    GroupId.ToString()); // where clause

                var roleUserGroups = RunQuery(query, connection);
                // An aggregate with no GROUP BY yields one row even for a group with no members,
                // so First gets a row with count 0 rather than an empty sequence.
                return roleUserGroups.First();
            }
        }
    }
}
