/*
 * Builds and runs the paged query behind the group list. Each row is one group with its type,
 * name, description, creator, and distinct counts of permissions and members. Group is left-joined
 * to ApiPermissions and RoleUserGroup and filtered the same way as
 * GroupPersister.CreateCountQuery. The result is grouped by every plain column, ordered by Id and
 * cut to Skip and Take. The user is looked up by name first because both filter branches need it.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.Transfer
{
    public partial class MyOwnedGroupsWithoutOwnersPersister : DbPersisterWithParams<MyOwnedGroupsWithoutOwners>
    {
        private readonly IServerComponentHost _Host;
        private readonly RoleUserPersister _roleUserPersister;
        private readonly RoleUserGroupPersister _roleUserGroupPersister;

        /// <summary>
        /// Leaves the host and helper persisters null; GetMyOwnedGroupsWithoutOwners needs the host
        /// constructor.
        /// </summary>
        public MyOwnedGroupsWithoutOwnersPersister() : base(null, false, false, true)
        { }

        public MyOwnedGroupsWithoutOwnersPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _Host = host;
            _roleUserPersister = new RoleUserPersister(host);
            _roleUserGroupPersister = new RoleUserGroupPersister(host);
        }

        public List<MyOwnedGroupsWithoutOwners> GetMyOwnedGroupsWithoutOwners(string username, MyOwnedGroupsRequestDTO requestDTO)
        {
            using var connection = _Host.CreateAndOpenConnection();
            var user = _roleUserPersister.GetUser(username);
            SqlQuery query = CreateSqlQuery(requestDTO, user);
            return RunQuery(query, connection).ToList();
        }
        
        /// <summary>
        /// With Skip 20 and Take 10, groups 21 to 30 of the Id-ordered result are returned. Both
        /// joins sit in one query, so each group's rows multiply (permissions times members), which
        /// is why the counts use DISTINCT.
        /// </summary>
        private SqlQuery CreateSqlQuery(MyOwnedGroupsRequestDTO requestDTO, User user)
        {
            var query = new SqlQuery { 
                Select = CreateSqlSelect(),
                From = new SqlFrom(new TableInfo("Group"), "GR"),
                GroupBy = CreateSqlGroupBy(),
                OrderBy = CreateSqlOrderBy(),
                Topn = new SqlTopn(requestDTO.Take),
                Skipn = new SqlSkipN(requestDTO.Skip),
                Where = CreateSqlWhere(requestDTO, user),
            }; 
            query.AddJoin(CreateApiPermissionsJoin());
            query.AddJoin(CreateRoleUserGroupJoin());

            return query;
        }

        private static SqlSelect CreateSqlSelect()
        {
            var select = new SqlSelect();
            select.AddColumn("Id", "GR");
            select.AddColumn("Type", "GR");
            select.AddColumn("Name", "GR");
            select.AddColumn("Description", "GR");
            select.AddColumn("CreatedBy", "GR");
            // Left joins make these counts 0 for groups with no permissions or members. The names
            // are quoted as the joins quote them, so that PostgreSQL does not fold them.
            select.AddColumn(new SqlFunction("Count", new SqlSnippetExpression("DISTINCT \"P\".\"ResourcePermissionsID\"")), "NoOfPermissions");
            select.AddColumn(new SqlFunction("Count", new SqlSnippetExpression("DISTINCT \"RUG\".\"RoleUserId\"")), "NoOfUsers");

            return select;
        }

        /// <summary>
        /// Ordering on GR.Id gives Skip and Take a fixed row order.
        /// </summary>
        private static SqlOrderBy CreateSqlOrderBy()
        {
            var orderBy = new SqlOrderBy();
            orderBy.AddColumn("Id", "GR", false);

            return orderBy;
        }

        /// <summary>
        /// The name search is a contains match, so "sales" becomes %sales%, and it applies in both
        /// branches.
        /// </summary>
        private SqlWhere CreateSqlWhere(MyOwnedGroupsRequestDTO requestDTO, User user)
        {
            var where = new SqlWhere();
            // MyGroups keeps only the user's own Owner rows and needs a non-null user. These RUG
            // conditions also limit the member count to that one user.
            if (requestDTO.MyGroups)
            {
                where.AddBinaryExpression("RoleUserId", user.Id.ToString(), SqlBinaryOperatorType.Equal, "RUG");
                where.AddBinaryExpression("Role", "Owner", SqlBinaryOperatorType.Equal, "RUG");
            }
            else
            {
                AddFilteredGroupIdsToQuery(where, user);
            }

            where.AddBinaryExpression("Name", "%" + requestDTO.SearchedText + "%", SqlBinaryOperatorType.Like, "GR");
            return where;
        }

        /// <summary>
        /// IDs 3 and 7 become RUG.GroupId IN (3,7). An empty list adds no condition, so every group
        /// matching the name search is included. When the condition is added, groups without any
        /// RoleUserGroup row fail the IN and drop out.
        /// </summary>
        private void AddFilteredGroupIdsToQuery(SqlWhere sqlWhere, User user)
        {
            var groupIds = _roleUserGroupPersister.GetFilteredGroupIDs(user);
            if (groupIds.Count > 0)
            {
                var groupIdConditions = string.Join(",", groupIds);
                sqlWhere.AddBinaryExpression("GroupId", new SqlSnippetExpression("(" + groupIdConditions + ")"), SqlBinaryOperatorType.In, "RUG");
            }
        }
        
        /// <summary>
        /// Lists every non-aggregated select column, as GROUP BY requires, so each group yields one
        /// row.
        /// </summary>
        private static SqlGroupBy CreateSqlGroupBy()
        {
            var groupBy = new SqlGroupBy();
            groupBy.AddColumn("Id", "GR");
            groupBy.AddColumn("Name", "GR");
            groupBy.AddColumn("Type", "GR");
            groupBy.AddColumn("Description", "GR");
            groupBy.AddColumn("CreatedBy", "GR");

            return groupBy;
        }

        private SqlJoinSimple CreateApiPermissionsJoin()
        {
            var apiPermissionsJoin = new SqlJoinSimple
            {
                JoinType = SqlJoinType.LeftOuter,
                JoinTable = new SqlTable(new TableInfo("ApiPermissions"), null)
                {
                    Alias = "P"
                }
            };

            // Joins ApiPermissions on P.GroupId = GR.Id; a group without permissions keeps one row
            // with null P columns.
            apiPermissionsJoin.AddKey("P", "GroupId", "GR", "Id");

            return apiPermissionsJoin;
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

            // Joins RoleUserGroup on RUG.GroupId = GR.Id; RUG is the alias that the WHERE
            // conditions refer to.
            roleUserGroupJoin.AddKey("RUG", "GroupId","GR", "Id");

            return roleUserGroupJoin;
        }
    }
}
