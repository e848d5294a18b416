// Stand-in for Google.Cloud.BigQuery.V2.BigQueryParameterMode (no registry here serves the BigQuery client),
// written from the product's calls: how query parameters are bound.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>How parameters are bound to a query.</summary>
    public enum BigQueryParameterMode
    {
        /// <summary>Parameters are bound by name.</summary>
        Named,
        /// <summary>Parameters are bound by position (each "?").</summary>
        Positional
    }
}
