/*
 * Persists membership rows that link a user and a role to a group. AddUserInGroup replaces a
 * group's whole membership: it deletes every existing row for the group, then saves each new item
 * on the same connection. GetFilteredGroupIDs reads the rows where a user holds the Owner role and
 * returns their group ids. Both methods use the host passed to the constructor for connections and
 * SQL generation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class RoleUserGroupPersister : DbPersisterWithParams<RoleUserGroup>
    {
        IServerComponentHost _Host;

        public RoleUserGroupPersister() : base(null, false, false, true) { }
        public RoleUserGroupPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true) { _Host = host; }

        public long SaveRoleUserGroup(RoleUserGroup item, IDbConnection connection)
        {
            // Returns the id produced by the base Save.
            return Save(item, connection);
        }

        public long AddUserInGroup(List<RoleUserGroup> items)
        {
            // Stays 0 only if no item was saved; otherwise it holds the id from the last Save.
            long id = 0;

            using var connection = _Host.CreateAndOpenConnection();
            {
                if (items.Count > 0)
                {
                    // Builds DELETE FROM the membership table WHERE GroupId equals the first
                    // item's GroupId. The items are taken to share one group, since the other
                    // items' GroupId values are not checked.
                    SqlBase GenerateRemovalQuery()
                    {
                        var query = new SqlDelete(RoleUserGroup.RoleUserGroupTableName);

                        // where clause
                        var column = new SqlColumn(nameof(RoleUserGroup.GroupId));
                        var constant = new SqlConstant(items[0].GroupId);

                        var expression = new SqlBinaryOperator(column, constant, SqlBinaryOperatorType.Equal);

                        var where = new SqlWhere
                        {
                            Expression = expression
                        };

                        query.Where = where;

                        return query;
                    }

                    var query = GenerateRemovalQuery();
                    var sql = _Host.DbInfo.GenerateSql(query);
                    // Old rows are removed first, so the items saved afterwards become the group's
                    // complete membership.
                    _Host.Provider.ExecuteNonQuery(sql, connection);

                    foreach (var item in items)
                        id = SaveRoleUserGroup(item, connection);
                }
                else
                    throw new Exception("Please add at least one user");

                return id;
            }
        }

        /// <summary>
        /// Returns the ids of groups where the user has the Owner role; an empty list if none.
        /// </summary>
        public List<long> GetFilteredGroupIDs(User user)
        {
            using var connection = _Host.CreateAndOpenConnection();

            SqlQuery query = new SqlQuery
            {
                Select = new SqlSelect()
            };

            query.Select.AddStar();

            query.From = new SqlFrom(new TableInfo(RoleUserGroup.RoleUserGroupTableName));

            // The user id is compared in its string form, so 7 becomes "7".
            query.Where.AddBinaryExpression(nameof(RoleUserGroup.RoleUserId), user.Id.ToString());
            query.Where.AddBinaryExpression(nameof(RoleUserGroup.Role), "Owner");

            var roleUserGroupList = RunQuery(query, connection);
            List<long> groupIDs = new List<long>();
            // One id is added per matching row, so a group with several Owner rows for this user
            // appears more than once.
            foreach (var roleUserGroup in roleUserGroupList)
            {
                groupIDs.Add(roleUserGroup.GroupId);
            }

            return groupIDs;
        }
    }
}
