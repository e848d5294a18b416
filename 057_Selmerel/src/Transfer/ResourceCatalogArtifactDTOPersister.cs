/*
 * Searches catalog artifacts for a web filter and pairs each hit with its glossary entries.
 * PerformSearch has BuildSearchQueryUsingAttributes turn the filter into a select on
 * ResourceCatalogArtifact, then adds fixed conditions on type, activity and name. It runs the
 * query on the caller's connection and asks the glossary persister for each row's glossary on that
 * same connection.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Oql;


namespace Selmerel.Transfer
{
	public class ResourceCatalogArtifactDTOPersister : HostDbPersisterWithParams<ResourceCatalogArtifactDTO>
	{
		#region Private Members

		private readonly ResourceCatalogWithGlossaryPersister _ResourceCatalogWithGlossaryPersister;
		
		/// <summary>
		/// Columns left out of the select generated in BuildSearchQueryUsingAttributes, so the
		/// search does not read them.
		/// </summary>
		private readonly IEnumerable<string> ExcludedSearchColumns = new List<string>()
			{ "ErrorInfo", "DataQualityDetails", "AdditionalInfo" };

		#endregion

		#region Constructors

		public ResourceCatalogArtifactDTOPersister(ICreatesConnection host)
			: base(host, false, false, true)
		{
			_ResourceCatalogWithGlossaryPersister = new ResourceCatalogWithGlossaryPersister(host);
		}

		public ResourceCatalogArtifactDTOPersister(DatabaseInfo dbInfo)
			: base(dbInfo, false, false, true)
		{
			_ResourceCatalogWithGlossaryPersister = new ResourceCatalogWithGlossaryPersister(dbInfo);
		}

		#endregion

		#region Public Methods

		public IEnumerable<ResourceCatalogArtifactWithGlossary> PerformSearch
			(CatalogArtifactWebFilter catalogArtifactWebFilter, IDbConnection connection)
		{
			var query = BuildSearchQueryUsingAttributes(catalogArtifactWebFilter);

			query.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.Metrics, SqlBinaryOperatorType.NotEqual, "");
			query.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.MetricsExternal, SqlBinaryOperatorType.NotEqual, "");
            query.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.MetricsTraffic, SqlBinaryOperatorType.NotEqual, "");
            query.Where.AddBinaryExpression("IsActive", "true", SqlBinaryOperatorType.Equal, "ResourceCatalogArtifact");
			query.Where.AddBinaryExpression("Name",new SqlSnippetExpression("('LineChart','PieChart','BarChart','PublishingLogsGrid','TotalRequest','AvgResponse','ReqPerSecond')"),SqlBinaryOperatorType.In,"ResourceCatalogArtifact");

            // Rows come back ordered by Id. The caller's connection is used but not disposed here,
            // so the caller owns its lifetime.
            query.OrderBy.AddColumn("Id",null,true);
			var artifactDTOs = RunQuery(query, connection);

			var artifactsList = new List<ResourceCatalogArtifactWithGlossary>();

			foreach (var artifactDTO in artifactDTOs)
			{
				// One glossary lookup is made per returned artifact, all on the same open
				// connection.
				var list = _ResourceCatalogWithGlossaryPersister.GetGlossaryByCatalogId(artifactDTO.Id,
					connection);

				var artifactWithGlossary = new ResourceCatalogArtifactWithGlossary(artifactDTO, list);

				artifactsList.Add(artifactWithGlossary);
			}
			// DistinctBy keeps the first item seen for each Id, so an Id the query returns more
			// than once appears only once.
			return artifactsList.DistinctBy(artifact => artifact.Id);
		}

		#endregion

		#region Private Methods
		private SqlQuery BuildSearchQueryUsingAttributes(CatalogArtifactWebFilter catalogArtifactWebFilter)
		{
			// The table is aliased under its own name, and the extra conditions added in
			// PerformSearch refer to that alias.
			var query = SqlDomBuilder.BuildSelectQueryDomWithTable(typeof(ResourceCatalogArtifact), true,
				"ResourceCatalogArtifact", ExcludedSearchColumns, "ResourceCatalogArtifact");
			var builder = new ResourceCatalogSearchQueryBuilder(query, catalogArtifactWebFilter);
			return builder.Build();
		}

		#endregion
	}
}
