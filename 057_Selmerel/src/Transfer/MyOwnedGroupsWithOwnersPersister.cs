/*
 * Lists each group that has at least one Owner link, with its owners' names joined into one
 * string. The query left-joins Group to RoleUserGroup and then to User, and keeps the rows whose
 * RUG role is Owner. It groups by group Id and Name so that STRING_AGG can combine the names per
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class MyOwnedGroupsWithOwnersPersister : DbPersisterWithParams<MyOwnedGroupsWithOwners>
    {
        private readonly IServerComponentHost _Host;

        /// <summary>
        /// Leaves _Host null; GetMyOwnedGroupsWithOwners needs the host constructor.
        /// </summary>
        public MyOwnedGroupsWithOwnersPersister() : base(null, false, false, true)
        { }
        
        public MyOwnedGroupsWithOwnersPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _Host = host;
        }

        public List<MyOwnedGroupsWithOwners> GetMyOwnedGroupsWithOwners(string username)
        {
            using var connection = _Host.CreateAndOpenConnection();
            SqlQuery query = CreateSqlQuery();
            return RunQuery(query, connection).ToList();
        }
        
        private SqlQuery CreateSqlQuery()
        {
            var query = new SqlQuery { 
                Select = CreateSqlSelect(),
                From = new SqlFrom(new TableInfo("Group"), "GR"),
                GroupBy = CreateSqlGroupBy(),
                Where = CreateSqlWhere()
            }; 
            query.AddJoin(CreateRoleUserGroupJoin());
            query.AddJoin(CreateRoleUserJoin());

            return query;
        }

        private static SqlSelect CreateSqlSelect()
        {
            var select = new SqlSelect();
            select.AddColumn("Id", "GR");
            select.AddColumn("Name", "GR");
            // Two owners named X and Y give Owners = "X, Y". With no ORDER BY inside the
            // aggregate, the order of the names is not fixed. The snippet quotes the alias and
            // column the same way the joins do.
            select.AddColumn(new SqlFunction("STRING_AGG", new SqlSnippetExpression("\"RU\".\"Name\", ', '")), "Owners");

            return select;
        }
        
        private static SqlGroupBy CreateSqlGroupBy()
        {
            var groupBy = new SqlGroupBy();
            // Every non-aggregated select column must appear in GROUP BY, here GR.Id and GR.Name.
            groupBy.AddColumn("Id", "GR");
            groupBy.AddColumn("Name", "GR");

            return groupBy;
        }

        /// <summary>
        /// Filtering the left-joined RUG.Role in WHERE drops groups with no RoleUserGroup row,
        /// because their null Role fails the equality.
        /// </summary>
        private static SqlWhere CreateSqlWhere()
        {
            var where = new SqlWhere();
            where.AddBinaryExpression("Role", "Owner", SqlBinaryOperatorType.Equal, "RUG");
            return where;
        }

        private SqlJoinSimple CreateRoleUserGroupJoin()
        {
            var roleUserGroupJoin = new SqlJoinSimple
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinTable = new SqlTable(new TableInfo("RoleUserGroup"), null)
                {
                    Alias = "RUG"
                }
            };

            roleUserGroupJoin.AddKey("RUG", "GroupId", "GR", "Id");

            return roleUserGroupJoin;
        }
                
        private SqlJoinSimple CreateRoleUserJoin()
        {
            var roleUserJoin = new SqlJoinSimple
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinTable = new SqlTable(new TableInfo("User"), null)
                {
                    Alias = "RU"
                }
            };

            // Joins the User table on RUG.RoleUserId = RU.Id, which gives each owner link its
            // user's name.
            roleUserJoin.AddKey("RUG", "RoleUserId","RU", "Id");

            return roleUserJoin;
        }
    }
}
