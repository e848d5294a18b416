// Stand-in for Google.Cloud.BigQuery.V2.BigQueryDbType (no registry here serves the BigQuery client), written
// from the product's calls: the BigQuery types a parameter can have.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Types of BigQuery values.</summary>
    public enum BigQueryDbType
    {
        String,
        Date,
        DateTime,
        Timestamp,
        Float64,
        Bool,
        Int64,
        Time,
        Bytes
    }
}
