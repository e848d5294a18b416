// Stand-in for Google.Cloud.BigQuery.V2.QueryOptions (no registry here serves the BigQuery client), written from
// the product's calls: options of a query, which only hold their values.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Options for running a query.</summary>
    public class QueryOptions
    {
        public bool? FlattenResults { get; set; }

        public bool? AllowLargeResults { get; set; }

        public BigQueryParameterMode? ParameterMode { get; set; }
    }
}
