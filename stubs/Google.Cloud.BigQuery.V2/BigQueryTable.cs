// Stand-in for Google.Cloud.BigQuery.V2.BigQueryTable (no registry here serves the BigQuery client), written from
// the product's calls (Reference, Schema, UploadCsv). BigQuery cannot be reached from here: an upload throws
// Google.GoogleApiException saying that the service is unreachable.
using System.IO;
using Google.Apis.Bigquery.v2.Data;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>A BigQuery table: its reference and schema.</summary>
    public class BigQueryTable
    {
        public BigQueryTable(TableReference reference, TableSchema schema)
        {
            Reference = reference;
            Schema = schema;
        }

        public TableReference Reference { get; }

        public TableSchema Schema { get; }

        /// <summary>Starts a load job that appends the CSV data of the stream to this table.</summary>
        public BigQueryJob UploadCsv(Stream input, UploadCsvOptions options = null)
            => throw Unreachable.Fail(Reference?.ProjectId, "jobs.insert (load)");
    }
}
