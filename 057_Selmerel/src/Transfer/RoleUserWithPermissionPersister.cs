/*
 * Reads users joined to role data and returns RoleUserWithPermission rows for one group or one
 * resource. Each public method opens its own thread-safe reader connection from _Host. It builds a
 * SqlQuery over the User table (aliased RU), adds joins made by local functions, and reads the
 * rows through the base RunQuery. Both methods read _Host, so they need the constructor that takes
 * a host.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class RoleUserWithPermissionPersister : DbPersisterWithParams<RoleUserWithPermission>
    {
        private readonly IServerComponentHost _Host;
        public RoleUserWithPermissionPersister() : base(null, false, false, true)
        {
        }
        public RoleUserWithPermissionPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
        {
            _Host = host;
        }

        /// <summary>
        /// Selects every column, plus RUG.Role and RUG.GroupId exposed as ResourcePermissionsID, so
        /// each row carries the user's role in the group and the group id. A user appears once per
        /// matching RoleUserGroup row, and no match gives an empty list.
        /// </summary>
        public List<RoleUserWithPermission> GetSpecificGroupUsers(long GroupId)
        {
            using (var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
            {
                var query = new SqlQuery();
                query.Select = new SqlSelect();
                query.Select.AddStar();
                query.Select.AddColumn("Role", "RUG");
                query.Select.AddColumn("GroupId", "RUG", "ResourcePermissionsID");
                query.From = new SqlFrom(new TableInfo("User"), "RU");
                query.AddJoin(BuildJoin());
                query.Where.AddBinaryExpression("GroupId", GroupId, SqlBinaryOperatorType.Equal, "RUG");
                // ToList reads every row before the using block disposes the connection.
                return RunQuery(query, connection).ToList();
            }

            SqlJoinBase BuildJoin()
            {
                var join = new SqlJoinSimple
                {
                    JoinType = SqlJoinType.Inner,
                    JoinTable = new SqlTable(new TableInfo("RoleUserGroup"), null) { Alias = "RUG" }
                };
                // This inner join on RUG.RoleUserId = RU.Id leaves out users who have no
                // RoleUserGroup row.
                join.AddKey("RUG", "RoleUserId", "RU", "Id");
                return join;
            }
        }

        /// <summary>
        /// Returns users with an ApiPermissions row for the resource. AP.PermissionLevel is exposed
        /// as Role and AP.ResourcePermissionsID keeps its name.
        /// </summary>
        public List<RoleUserWithPermission> GetSpecificResourceUsers(long resourceID)
        {
            using (var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
            {
                var query = new SqlQuery();
                query.Select = new SqlSelect();
                query.Select.AddStar();
                query.Select.AddColumn("PermissionLevel", "AP", "Role");
                query.Select.AddColumn("ResourcePermissionsID", "AP", "ResourcePermissionsID");
                query.From = new SqlFrom(new TableInfo("User"),"RU");
                // The order of the joins matters, because the RCA join keys on AP.ResourceId, so
                // the AP join has to be added first.
                query.AddJoin(BuildAPIPermissionJoin());
                query.AddJoin(BuildRCAJoin());
                query.Where.AddBinaryExpression("ResourceId", resourceID, SqlBinaryOperatorType.Equal, "AP");
                // Excludes artifacts whose type is CMD, URI or Portal. The list is a raw SQL
                // snippet, not parameters.
                query.Where.AddBinaryExpression("ArtifactType", new SqlSnippetExpression("('CMD','URI','Portal')"), SqlBinaryOperatorType.NotIn,"RCA");
                // Keeps only permission rows whose GroupId is NULL.
                query.Where.AddBinaryExpression("GroupId", new SqlSnippetExpression("NULL"),SqlBinaryOperatorType.Is,"AP");
                return RunQuery(query, connection).ToList();
            }

            SqlJoinBase BuildAPIPermissionJoin()
            {
                var join = new SqlJoinSimple
                {
                    JoinType = SqlJoinType.LeftOuter,
                    JoinTable = new SqlTable(new TableInfo("ApiPermissions"), null) { Alias = "AP" }
                };
                // The join is declared left outer, but the WHERE on AP.ResourceId and the inner
                // RCA join both need an AP match, so users without a permission row are not
                // returned.
                join.AddKey("AP", "RoleUserId", "RU", "Id");
                return join;
            }

            SqlJoinBase BuildRCAJoin()
            {
                var join = new SqlJoinSimple
                {
                    JoinType = SqlJoinType.Inner,
                    JoinTable = new SqlTable(new TableInfo("ResourceCatalogArtifact"), null) { Alias = "RCA" }
                };
                join.AddKey("AP", "ResourceId", "RCA", "Id");
                return join;
            }
        }
    }
}
