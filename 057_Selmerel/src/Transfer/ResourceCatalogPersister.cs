/*
 * Builds and runs permission-aware queries that join catalog artifacts (alias RCA) with
 * ApiPermissions rows (alias AP). GetArtifactsBasedOnType and GetResourceCatalogArtifactList start
 * from the artifacts and left-join a filtered ApiPermissions subquery. An artifact without a
 * matching permission row therefore still appears, with null AP columns.
 * GetGroupdPermittedResources works the other way: it starts from a group's permission rows,
 * returns one page of them, and pairs that page with a count from ApiPermissionsPersister. Each
 * method opens its own connection and materializes the results before the connection is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
	public class ResourceCatalogPersister : DbPersisterWithParams<ResourceCatalogDTO>
	{
		private readonly IServerComponentHost _Host;
		private readonly ApiPermissionsPersister _apiPermissionsPersister;

		/// <summary>
		/// Only this constructor creates the ApiPermissionsPersister that
		/// GetGroupdPermittedResources uses for its count.
		/// </summary>
		public ResourceCatalogPersister(IServerComponentHost host) : base(host.DbInfo, false, false, true)
		{
			_Host = host;
			_apiPermissionsPersister = new ApiPermissionsPersister(host);
		}

		public ResourceCatalogPersister(DatabaseInfo dbInfo)
			: base(dbInfo, false, false, true)
		{
		}

		/// <summary>
		/// Returns every artifact whose ArtifactType equals type. The AP columns come from the
		/// permission subquery and are null where no permission row matches the artifact's Id.
		/// </summary>
		public List<ResourceCatalogDTO> GetArtifactsBasedOnType(string type, long groupId)
		{
			// Subquery for PermissionsSubQ
			SqlBase GetSubQuery()
			{
				var apSubQ = new SqlQuery()
				{
					Select = new SqlSelect()
				};

				apSubQ.Select.AddColumn("GroupId", "APSQ");
				apSubQ.Select.AddColumn("PermissionLevel", "APSQ");
				apSubQ.Select.AddColumn("ResourcePermissionsID", "APSQ");
				apSubQ.Select.AddColumn("ResourceId", "APSQ");
				apSubQ.From = new(new TableInfo("ApiPermissions"), "APSQ");

				// groupId enters the SQL as a text snippet of its decimal value, so 42 gives the
				// literal 42.
				var groupExpression = new SqlBinaryOperator(new SqlColumn("GroupId", "APSQ"), new SqlSnippetExpression(groupId.ToString()), SqlBinaryOperatorType.Equal);
				var nullExpression = new SqlBinaryOperator(new SqlColumn("GroupId", "APSQ"), new SqlSnippetExpression("NULL"), SqlBinaryOperatorType.Is);
				var groupAndCondition = new SqlBinaryOperator(groupExpression, nullExpression, SqlBinaryOperatorType.And);

				var expressionWithParentheses = new SqlParantheses(groupAndCondition);
				apSubQ.Where.AddExpression(expressionWithParentheses, SqlBinaryOperatorType.Or);

				return apSubQ;
			}

			var query = new SqlQuery()
			{
				Select = new SqlSelect()
			};

			query.Select.AddColumn("Id", "RCA");
			query.Select.AddColumn("Name", "RCA");
			query.Select.AddColumn("ArtifactPath", "RCA");
			query.Select.AddColumn("Description", "RCA");
			query.Select.AddColumn("ArtifactType", "RCA");
			query.Select.AddColumn("GroupId", "AP");
			query.Select.AddColumn("PermissionLevel", "AP");
			query.Select.AddColumn("ResourcePermissionsID", "AP");

			query.From = new SqlFrom(new TableInfo("ResourceCatalogArtifact"), "RCA");
			var derivedTable = new SqlDerivedTable
			{
				Alias = "AP",
				Sql = GetSubQuery()
			};

			var join = new SqlJoinEx
			{
				JoinType = SqlJoinType.LeftOuter,
				JoinQuery = derivedTable
			};
			// The join key is RCA.Id = AP.ResourceId. Under a left outer join, an artifact that
			// matches several permission rows appears once per row.
			join.JoinKeys.Add(new SqlJoinKey(new SqlColumn("Id", "RCA"), new SqlColumn("ResourceId", "AP")));
			query.AddJoin(join);

			// This filter sits on the outer query, so it limits artifacts without changing the
			// subquery's permission rows.
			query.Where.AddBinaryExpression("ArtifactType", type, SqlBinaryOperatorType.Equal, "RCA");

			// The connection is disposed when the method returns, which is why ToList reads every
			// row first.
			using var connection = CreateAndOpenConnection();
			return RunQuery(query, connection).ToList();
		}

		/// <summary>
		/// Returns one page of a group's permission rows, each with its artifact's details,
		/// together with a separately fetched count.
		/// </summary>
		public GroupPermittedResourcesResponseDTO GetGroupdPermittedResources(long groupId,
			GroupPermittedResourcesRequestDTO requestDTO)
		{
			SqlJoinBase ResourceCatalogjoin()
			{
				var join = new SqlJoinSimple()
				{
					JoinType = SqlJoinType.LeftOuter,
					JoinTable = new SqlTable(new TableInfo("ResourceCatalogArtifact"))
					{
						Alias = "RCA"
					}
				};

				// Here AP drives the query and RCA is joined by AP.ResourceId = RCA.Id, the
				// reverse of the other two methods.
				join.AddKey("AP", "ResourceId", "RCA", "Id");
				return join;
			}

			var query = new SqlQuery()
			{
				Select = new SqlSelect()
			};

			query.Select.AddColumn("Id", "RCA");
			query.Select.AddColumn("Name", "RCA");
			query.Select.AddColumn("ArtifactPath", "RCA");
			query.Select.AddColumn("Description", "RCA");
			query.Select.AddColumn("ArtifactType", "RCA");
			query.Select.AddColumn("GroupId", "AP");
			query.Select.AddColumn("PermissionLevel", "AP");
			query.Select.AddColumn("ResourcePermissionsID", "AP");

			query.From = new SqlFrom(new TableInfo("ApiPermissions"), "AP");
			query.AddJoin(ResourceCatalogjoin());
			query.OrderBy.AddColumn("ResourcePermissionsID", "AP", false);
			// Skip and Take come straight from the request: page 3 at 20 per page needs Skip 40
			// and Take 20, applied in the ResourcePermissionsID order set just above.
			query.Skipn = new SqlSkipN(requestDTO.Skip);
			query.Topn = new SqlTopn(requestDTO.Take);

			query.Where.AddBinaryExpression("GroupId", new SqlSnippetExpression(groupId.ToString()), SqlBinaryOperatorType.Equal, "AP");
			// Only rows that carry a PermissionLevel are returned.
			query.Where.AddBinaryExpression("PermissionLevel", new SqlSnippetExpression("NULL"), SqlBinaryOperatorType.IsNot, "AP");
			// SearchedText is wrapped for a contains match, so "api" becomes %api%. A null
			// SearchedText gives %%, which matches any non-null path.
			query.Where.AddBinaryExpression("ArtifactPath", "%" + requestDTO.SearchedText + "%", SqlBinaryOperatorType.Like, "RCA");

			using var connection = CreateAndOpenConnection();

			var resources = RunQuery(query, connection).ToList();
			// Count comes from ApiPermissionsPersister with the same groupId and search text, not
			// from the length of this page.
			var resourcesCount = _apiPermissionsPersister.GetCount(groupId, requestDTO.SearchedText);
			var groupPermittedResourcesResponseDTO = new GroupPermittedResourcesResponseDTO()
			{
				Data = resources,
				Count = resourcesCount
			};

			return groupPermittedResourcesResponseDTO;
		}

		/// <summary>
		/// Lists artifacts of type CMD, URI or Portal. The AP columns are null where no qualifying
		/// permission row exists.
		/// </summary>
		public List<ResourceCatalogDTO> GetResourceCatalogArtifactList(long groupId)
		{
			SqlBase GetSubQuery()
			{
				var apSubQ = new SqlQuery()
				{
					Select = new SqlSelect()
				};

				apSubQ.Select.AddColumn("GroupId", "APSQ");
				apSubQ.Select.AddColumn("PermissionLevel", "APSQ");
				apSubQ.Select.AddColumn("ResourcePermissionsID", "APSQ");
				apSubQ.Select.AddColumn("ResourceId", "APSQ");
				apSubQ.From = new(new TableInfo("ApiPermissions"), "APSQ");

				var groupExpression = new SqlBinaryOperator(new SqlColumn("GroupId", "APSQ"), new SqlSnippetExpression(groupId.ToString()), SqlBinaryOperatorType.Equal);
				var nullExpression = new SqlBinaryOperator(new SqlColumn("GroupId", "APSQ"), new SqlSnippetExpression("NULL"), SqlBinaryOperatorType.Is);
				// Rows of this group or of no group; the RoleUserId filter below drops the per-user
				// grants among the latter.
				var groupAndCondition = new SqlBinaryOperator(groupExpression, nullExpression, SqlBinaryOperatorType.Or);

				var expressionWithParentheses = new SqlParantheses(groupAndCondition);
				apSubQ.Where.AddExpression(expressionWithParentheses, SqlBinaryOperatorType.Or);

				apSubQ.Where.AddBinaryExpression("RoleUserId", new SqlSnippetExpression("NULL"), SqlBinaryOperatorType.Is, "APSQ");

				return apSubQ;
			}

			var query = new SqlQuery()
			{
				Select = new SqlSelect()
			};

			query.Select.AddColumn("Id", "RCA");
			query.Select.AddColumn("Name", "RCA");
			query.Select.AddColumn("ArtifactPath", "RCA");
			query.Select.AddColumn("Description", "RCA");
			query.Select.AddColumn("ArtifactType", "RCA");
			query.Select.AddColumn("GroupId", "AP");
			query.Select.AddColumn("PermissionLevel", "AP");
			query.Select.AddColumn("ResourcePermissionsID", "AP");

			query.From = new SqlFrom(new TableInfo("ResourceCatalogArtifact"), "RCA");
			var derivedTable = new SqlDerivedTable
			{
				Alias = "AP",
				Sql = GetSubQuery()
			};

			var join = new SqlJoinEx
			{
				JoinType = SqlJoinType.LeftOuter,
				JoinQuery = derivedTable
			};
			join.JoinKeys.Add(new SqlJoinKey(new SqlColumn("Id", "RCA"), new SqlColumn("ResourceId", "AP")));
			query.AddJoin(join);

			// The IN list is a literal snippet, so changing the allowed types means editing this
			// text.
			query.Where.AddBinaryExpression("ArtifactType", new SqlSnippetExpression("('CMD','URI','Portal')"), SqlBinaryOperatorType.In, "RCA");

			using var connection = CreateAndOpenConnection();
			// ToList reads every row before the using declaration disposes the connection.
			return RunQuery(query, connection).ToList();
		}
	}
}
