// Stand-in for Google.Cloud.BigQuery.V2.BigQueryDataset (no registry here serves the BigQuery client), written
// from the product's calls: a dataset as listed by the service, read through its Reference.
using Google.Apis.Bigquery.v2.Data;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>A BigQuery dataset.</summary>
    public class BigQueryDataset
    {
        public BigQueryDataset(DatasetReference reference)
        {
            Reference = reference;
        }

        public DatasetReference Reference { get; }
    }
}
