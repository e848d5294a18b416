/*
 * Reads, counts, saves and deletes groups, and keeps their RoleUserGroup and ApiPermissions rows
 * in step. GetCount counts groups over a Group-to-RoleUserGroup left join. It filters either to
 * the groups the user owns or to the IDs RoleUserGroupPersister allows, then applies a name
 * search. SaveGroup checks the name first and then updates or inserts; a new group gets its
 * creator as Owner. Every public method uses _Host, so only the host constructor gives a usable
 * instance.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    public class GroupPersister : DbPersisterWithParams<Group>
    {
        private readonly IServerComponentHost _Host;
        private readonly RoleUserGroupPersister _roleUserGroupPersister; // Composition
        private readonly RoleUserPersister _roleUserPersister; // Composition
        public GroupPersister() : base(null, false, false, true) { }
        public GroupPersister(IServerComponentHost host) : base(host.DbInfo)
        {
            _Host = host;
            _roleUserGroupPersister = new RoleUserGroupPersister(host);
            _roleUserPersister = new RoleUserPersister(host);
        }
        /// <summary>
        /// MyOwnedGroupsPersister reports this as the total beside one page of rows. The user is
        /// looked up by username first because both filter branches need it.
        /// </summary>
        public long GetCount(MyOwnedGroupsRequestDTO requestDTO, string username = "")
        {
            using (var connection = _Host.CreateAndOpenConnection())
            {
                var provider = DbInfo?.GetProvider();
                var user = _roleUserPersister.GetUser(username);
                SqlQuery query = CreateCountQuery(requestDTO, user);
                var sqlText = provider.CreateSqlCodeGenerator(query, DbInfo).GenerateSql();
                return Convert.ToInt64(provider.ExecuteScalar(sqlText, DbInfo));
            }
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
        /// <summary>
        /// Writes the allowed IDs into an IN snippet on RUG.GroupId, so IDs 3 and 7 give IN (3,7).
        /// An empty list adds no condition, which leaves only the name filter. When the condition
        /// is added, a group with no RoleUserGroup row drops out, because its null RUG.GroupId is
        /// not in the list.
        /// </summary>
        private void AddFilteredGroupIdsToQuery(SqlQuery query, User user)
        {
            var groupIds = _roleUserGroupPersister.GetFilteredGroupIDs(user);
            if (groupIds.Count > 0)
            {
                var groupIdConditions = string.Join(",", groupIds);
                query.Where.AddBinaryExpression("GroupId", new SqlSnippetExpression("(" + groupIdConditions + ")"), SqlBinaryOperatorType.In, "RUG");
            }
        }
        private SqlQuery CreateCountQuery(MyOwnedGroupsRequestDTO requestDTO, User user)
        {
            var query = new SqlQuery
            {
                Select = new SqlSelect(),
                From = new SqlFrom(new TableInfo("Group"), "GR")
            };
            // COUNT(DISTINCT GR.Id) is used because the RoleUserGroup join repeats a group once
            // per membership row; a group with three members still counts once.
            query.Select.AddColumn(new SqlFunction("Count", new SqlSnippetExpression("DISTINCT \"GR\".\"Id\"")), "Count");
            query.AddJoin(CreateRoleUserGroupJoin());
            // MyGroups keeps only the rows where this user holds the Owner role, and it needs a
            // non-null user.
            if (requestDTO.MyGroups)
            {
                query.Where.AddBinaryExpression("RoleUserId", user.Id.ToString(), SqlBinaryOperatorType.Equal, "RUG");
                query.Where.AddBinaryExpression("Role", "Owner", SqlBinaryOperatorType.Equal, "RUG");
            }
            else
            {
                AddFilteredGroupIdsToQuery(query, user);
            }
            // The search text is wrapped in % for a contains match, so "sales" becomes %sales%. An
            // empty or null SearchedText gives %%, which matches every non-null name.
            query.Where.AddBinaryExpression("Name", $"%{requestDTO.SearchedText}%", SqlBinaryOperatorType.Like, "GR");
            return query;
        }
        public List<Group> GetAllGroups()
        {
            using var connection = _Host.CreateAndOpenConnection();
            return Query(new GroupFilter(), connection).ToList();
        }
        /// <summary>
        /// Id -1 marks a new group, which is saved and then linked to its creator. Any other Id is
        /// updated and Update's result is returned. The name check runs first, so a duplicate name
        /// throws before anything is written.
        /// </summary>
        public long SaveGroup(Group groupItem)
        {
            using var connection = _Host.CreateAndOpenConnection();
            ValidateGroupNameUniqueness(groupItem, connection);

            if (groupItem.Id != -1)
            {
                return Update(groupItem, connection);
            }

            var saveGroupResult = Save(groupItem, connection);
            HandlePostSaveActions(groupItem, saveGroupResult, connection);
            return saveGroupResult;
        }

        /// <summary>
        /// Throws when the name filter finds a group with a different Id. Saving an existing group
        /// under its own name passes because the Ids match, while a new group (Id -1) fails against
        /// any match.
        /// </summary>
        private void ValidateGroupNameUniqueness(Group groupItem, IDbConnection connection)
        {
            var filter = new GroupFilter();
            filter.SetNameFilter(groupItem.Name);
            var savedGroup = Query(filter, connection).FirstOrDefault();

            if (savedGroup != null && savedGroup.Id != groupItem.Id)
            {
                throw new CPException(Localizable.Messages.UniqueNameForGroup.Text);
            }
        }

        /// <summary>
        /// Runs only when Save returned 1. The new group is reloaded by name to get its stored Id
        /// and CreatedBy, which relies on the uniqueness check above. The creator's user record
        /// then becomes the group's Owner on the same connection.
        /// </summary>
        private void HandlePostSaveActions(Group groupItem, long saveGroupResult, IDbConnection connection)
        {
            if (saveGroupResult != 1)
            {
                return;
            }

            var filter = new GroupFilter();
            filter.SetNameFilter(groupItem.Name);
            var savedGroup = Query(filter, connection).FirstOrDefault();

            var roleUser = _roleUserPersister.GetUser(savedGroup.CreatedBy);
            SaveRoleUserGroup(savedGroup, roleUser.Id, savedGroup.CreatedBy, connection);
        }

        private void SaveRoleUserGroup(Group item, long roleUserId, string createdBy, IDbConnection connection)
        {
            var roleUserGroup = new RoleUserGroup
            {
                RoleUserId = roleUserId,
                GroupId = item.Id,
                Role = "Owner",
                CreatedBy = createdBy,
                UpdatedBy = createdBy,
            };

            _roleUserGroupPersister.SaveRoleUserGroup(roleUserGroup, connection);
        }

        private SqlDelete GenerateRoleUserGroupRemovalQuery(Group groupItem)
        {
            var query = new SqlDelete("RoleUserGroup")
            {
                Where = new SqlWhere
                {
                    Expression = new SqlBinaryOperator(
                        new SqlColumn("GroupId", null),
                        new SqlConstant(groupItem.Id),
                        SqlBinaryOperatorType.Equal)
                }
            };
            return query;
        }
        
        /// <summary>
        /// Generate Access Permission Removal Query, just as GenerateRoleUserGroupRemovalQuery
        /// </summary>
        private SqlDelete GeneratePermissionsRemovalQuery(Group groupItem)
        {
            var query = new SqlDelete("ApiPermissions")
            {
                Where = new SqlWhere
                {
                    Expression = new SqlBinaryOperator(
                        new SqlColumn("GroupId", null),
                        new SqlConstant(groupItem.Id),
                        SqlBinaryOperatorType.Equal)
                }
            };
            return query;
        }
        
        /// <summary>
        /// For each group, its RoleUserGroup and ApiPermissions rows are removed first and the
        /// group row last, so no link rows keep its Id. All statements share one connection, and
        /// the result is 1 whatever the array length, including an empty array.
        /// </summary>
        public long DeleteGroup(Group[] GroupItems)
        {
            using var connection = _Host.CreateAndOpenConnection();
           
            for(int i = 0; i < GroupItems.Length; i++)
            {
                var query = _Host.DbInfo.GenerateSql(GenerateRoleUserGroupRemovalQuery(GroupItems[i]));
                _Host.Provider.ExecuteNonQuery(query, connection);
                
                //Execute APIPermission  Query
                var permissionQuery = _Host.DbInfo.GenerateSql(GeneratePermissionsRemovalQuery(GroupItems[i]));
                _Host.Provider.ExecuteNonQuery(permissionQuery, connection);
                
                
                
                Delete(GroupItems[i], connection);
            }
            return 1;
        }
    }
}
