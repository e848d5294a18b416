// Stand-in for Google.Apis.Bigquery.v2.BigqueryService (no registry here serves Google.Apis.Bigquery.v2), written
// from the product's calls: only its OAuth scope names, used to ask for BigQuery access.
namespace Google.Apis.Bigquery.v2
{
    /// <summary>The BigQuery API service.</summary>
    public class BigqueryService
    {
        /// <summary>OAuth 2.0 scopes of the BigQuery API.</summary>
        public class Scope
        {
            /// <summary>View and manage BigQuery data.</summary>
            public const string Bigquery = "https://www.googleapis.com/auth/bigquery";
        }
    }
}
