/*
 * Finds the ResourceCatalogArtifact entries a user may use. It joins ApiPermissions on resource id
 * and RoleUserGroup on group id, and returns distinct Name and Description pairs as
 * ResourcePermissionView. GetPermittedResources matches through the user's group membership and
 * can narrow by a LIKE pattern built from url and method; GetPermittedResource takes its first
 * result. GetPermittedResourceArtifact matches an exact artifact path and accepts either group
 * membership or a permission whose RoleUserId is the user.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
	public class ResourcePermissionPersister : HostDbPersisterWithParams<ResourcePermissionView>
	{
		public ResourcePermissionPersister(ICreatesConnection host) : base(host, false, false, true)
		{
		}

		public ResourcePermissionPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
		{
		}

		/// <summary>
		/// Null when nothing matches. With several matches, the first returned by the query wins,
		/// and the query applies no ordering.
		/// </summary>
		public ResourcePermissionView GetPermittedResource(long userId, string url, string method)
		{
			var resources = GetPermittedResources(userId, url, method);
			
			if (resources.Length == 0)
				return null;
			
			return resources[0];
		}
		
		public ResourcePermissionView[] GetPermittedResources(long userId, string url = null, string method = null)
		{
			using var connection = CreateAndOpenConnection();

			const string RCAAlias = "RCA"; //ResourceCatalogArtifact alias
			const string PermissionAlias = "AP"; //ApiPermissions alias
			const string RoleUserGroupAlias = "RUG"; //RoleUserGroup alias
			
			#region Inner Join
			SqlJoinBase ApiPermissionsJoin()
            {
	            var join = new SqlJoinSimple()
	            {
		            JoinType = SqlJoinType.Inner,
		            JoinTable =
			            new SqlTable(new TableInfo("ApiPermissions")) {Alias = PermissionAlias}
	            };
	            join.AddKey(PermissionAlias, "ResourceId", RCAAlias, "Id");
	            return join;
            }
			
			SqlJoinBase RUGJoin()
            {
	            var join = new SqlJoinSimple()
	            {
		            JoinType = SqlJoinType.Inner,
		            JoinTable =
			            new SqlTable(new TableInfo("RoleUserGroup")) {Alias = RoleUserGroupAlias}
	            };
	            join.AddKey(RoleUserGroupAlias, "GroupId", PermissionAlias, "GroupId");
	            return join;
            }
            #endregion
            
            // DISTINCT collapses repeated Name and Description pairs that appear when a user
            // reaches one resource through several groups or permission rows.
            var query = new SqlQuery
			{
				Select = new()
				{
					Distinct = new SqlDistinct() { IsDistinct = true }
				}
			};

			query.Select.AddColumn("Name", RCAAlias);
			query.Select.AddColumn("Description", RCAAlias);
			query.From = new SqlFrom(new TableInfo("ResourceCatalogArtifact"), RCAAlias);
			
			query.AddJoin(ApiPermissionsJoin());
			query.AddJoin(RUGJoin());
			
			query.Where = new SqlWhere();
			query.Where.AddBinaryExpression("RoleUserId", userId, SqlBinaryOperatorType.Equal, RoleUserGroupAlias);

			// With url alone, the pattern is %url%, so the name must contain url. With a method
			// too, it is %url%method, so "/orders" and "GET" give "%/orders%GET", requiring the
			// name to end with the method. A method without a url adds no condition.
			if (url is not null)
			{
				if (method is not null)
				{
					query.Where.AddBinaryExpression("Name", $"%{url}%{method}",
						SqlBinaryOperatorType.Like, RCAAlias);
				}
				else
				{
					query.Where.AddBinaryExpression("Name", $"%{url}%",
						SqlBinaryOperatorType.Like, RCAAlias);
				}
			}
			
			var result = RunQuery(query, connection);
			return result.ToArray();

		}

		public ResourcePermissionView GetPermittedResourceArtifact(long userId, string artifactPath)
		{
			using var connection = CreateAndOpenConnection();

			string RCAAlias = "RCA"; //ResourceCatalogArtifact alias
			string PermissionAlias = "AP"; //ApiPermissions alias
			string RoleUserGroupAlias = "RUG"; //RoleUserGroup alias
			
			#region Inner Join
			SqlJoinBase ApiPermissionsJoin()
			{
				var join = new SqlJoinSimple()
				{
					JoinType = SqlJoinType.Inner,
					JoinTable =
						new SqlTable(new TableInfo("ApiPermissions")) { Alias = PermissionAlias }
				};
				join.AddKey(PermissionAlias, "ResourceId", RCAAlias, "Id");
				return join;
			}

			// A left outer join keeps permission rows that have no matching group row, so the OR
			// below can still match on AP.RoleUserId.
			SqlJoinBase RUGJoin()
			{
				var join = new SqlJoinSimple()
				{
					JoinType = SqlJoinType.LeftOuter,
					JoinTable =
						new SqlTable(new TableInfo("RoleUserGroup")) { Alias = RoleUserGroupAlias }
				};
				join.AddKey(RoleUserGroupAlias, "GroupId", PermissionAlias, "GroupId");
				return join;
			}

			SqlExpression RUGRoleUserIDExpression() =>
				SqlBinaryOperator.Create(RoleUserGroupAlias, "RoleUserId", userId, SqlBinaryOperatorType.Equal);

			SqlExpression APRoleUserIDExpression() =>
				SqlBinaryOperator.Create(PermissionAlias, "RoleUserId", userId, SqlBinaryOperatorType.Equal);
			#endregion

			var query = new SqlQuery
			{
				Select = new()
				{
					Distinct = new() { IsDistinct = true }
				}
			};

			query.Select.AddColumn("Name", RCAAlias);
			query.Select.AddColumn("Description", RCAAlias);
			query.From = new(new TableInfo("ResourceCatalogArtifact"), RCAAlias);

			query.AddJoin(ApiPermissionsJoin());
			query.AddJoin(RUGJoin());

			query.Where = new();
			query.Where.AddBinaryExpression("ArtifactPath", artifactPath, SqlBinaryOperatorType.Equal, RCAAlias);

			var userRelatedWhere = new SqlWhere();
			userRelatedWhere.AddBinaryExpression(RUGRoleUserIDExpression(), APRoleUserIDExpression(),
				SqlBinaryOperatorType.Or);

			// The parentheses make (RUG.RoleUserId = userId OR AP.RoleUserId = userId) combine
			// with the path condition as one unit under AND.
			query.Where.AddExpression(new SqlParantheses(userRelatedWhere.Expression), SqlBinaryOperatorType.And);

			var result = RunQuery(query, connection);
			// Null when no permitted artifact has that exact path.
			return result.FirstOrDefault();
		}
	}
}
