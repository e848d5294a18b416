// Stand-in for Google.Cloud.BigQuery.V2.BigQueryClient, written from the product's calls (Create, ListDatasets,
// ListTables, GetTable, ExecuteQuery). BigQuery cannot be reached from here: each call that would reach the
// service throws Google.GoogleApiException saying that it is unreachable.
using System.Collections.Generic;
using Google.Apis.Auth.OAuth2;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Client for the BigQuery service of one project.</summary>
    public class BigQueryClient
    {
        private readonly GoogleCredential _credential;

        private BigQueryClient(string projectId, GoogleCredential credential)
        {
            ProjectId = projectId;
            _credential = credential;
        }

        /// <summary>The project that requests are billed to.</summary>
        public string ProjectId { get; }

        /// <summary>Makes a client for the project; no request is sent until a call is made.</summary>
        public static BigQueryClient Create(string projectId, GoogleCredential credential = null)
            => new BigQueryClient(projectId, credential);

        public IEnumerable<BigQueryDataset> ListDatasets() => throw Unreachable.Fail(ProjectId, "datasets.list");

        public IEnumerable<BigQueryTable> ListTables(string datasetId) => throw Unreachable.Fail(ProjectId, "tables.list");

        public BigQueryTable GetTable(string datasetId, string tableId) => throw Unreachable.Fail(ProjectId, "tables.get");

        public BigQueryResults ExecuteQuery(string sql, IEnumerable<BigQueryParameter> parameters, QueryOptions queryOptions = null)
            => throw Unreachable.Fail(ProjectId, "jobs.query");
    }
}
