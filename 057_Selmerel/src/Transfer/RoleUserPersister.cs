/*
 * Reads User rows through a connection from the host given to the constructor. The single-user
 * lookups select every column of the user table, filter by user name or by id, and return the
 * first match through LoadFirst. GetSpecificGroupUsers joins the user table to the group
 * membership rows to list a group's members, each with the role it holds in that group.
 * GetAllUsers goes through the base Query with a GroupFilter instead of hand-built SQL.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    public class RoleUserPersister : DbPersisterWithParams<User>
    {
        IServerComponentHost _Host;

        public RoleUserPersister() : base(null, false, false, true) { }

        public RoleUserPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true) { _Host = host; }

        public List<User> GetAllUsers()
        {
            using (IDbConnection connection = _Host.CreateAndOpenConnection())
            {
                // A new GroupFilter is passed with no properties set here. ToList builds the list
                // before the connection is disposed.
                return Query(new GroupFilter(), connection).ToList();
            }
        }

        public User GetUser(string userName)
        {
            using (IDbConnection connection = _Host.CreateAndOpenConnection())
            {
                var query = new SqlQuery
                {
                    Select = new SqlSelect()
                };

                query.Select.AddStar();

                query.From = new SqlFrom(User.UserTable);

                // The login name is kept in UserName; Name holds its upper-cased (normalized) form.
                query.Where.AddBinaryExpression(nameof(User.UserName), userName);

                // LoadFirst returns the first row whose UserName matches.
                return LoadFirst(query, connection, null);
            }
        }

        public User GetUser(long userId)
        {
            using (IDbConnection connection = _Host.CreateAndOpenConnection())
            {
                var query = new SqlQuery
                {
                    Select = new SqlSelect()
                };

                query.Select.AddStar();

                query.From = new SqlFrom(User.UserTable);

                // Same query shape as the name lookup, but filtered by id.
                query.Where.AddBinaryExpression(nameof(User.Id), userId);

                return LoadFirst(query, connection, null);
            }
        }

        public List<User> GetSpecificGroupUsers(long GroupId)
        {
            // The local function builds the inner join RUG.RoleUserId = RU.Id, where RU is the
            // user table and RUG is the membership table.
            SqlJoinBase BuildJoin()
            {
                SqlJoinBase join = new SqlJoinSimple()
                {
                    JoinType = SqlJoinType.Inner,
                    JoinTable = new SqlTable(RoleUserGroup.RoleUserGroupTableName)
                    {
                        Alias = "RUG"
                    }
                };

                join.AddKey("RUG", nameof(RoleUserGroup.RoleUserId), "RU", nameof(User.Id));

                return join;
            }

            using (IDbConnection connection = _Host.CreateAndOpenConnection())
            {
                var query = new SqlQuery()
                {
                    Select = new SqlSelect()
                };

                query.Select.AddStar();
                // Besides every column, each row also carries RUG.Role, the role the user holds in
                // this group.
                query.Select.AddColumn(nameof(RoleUserGroup.Role), "RUG");

                query.From = new SqlFrom(User.UserTable, "RU");

                query.AddJoin(BuildJoin());

                // The GroupId filter is on the membership alias, so a user with several membership
                // rows in the group comes back once per row.
                query.Where.AddBinaryExpression(nameof(RoleUserGroup.GroupId), GroupId, SqlBinaryOperatorType.Equal, "RUG");

                return RunQuery(query, connection).ToList();
            }
        }
    }
}
