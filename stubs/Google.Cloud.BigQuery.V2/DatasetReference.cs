// Stand-in for Google.Apis.Bigquery.v2.Data.DatasetReference (no registry here serves Google.Apis.Bigquery.v2),
// written from the product's calls: a plain data class naming a dataset.
namespace Google.Apis.Bigquery.v2.Data
{
    /// <summary>Names a dataset within a project.</summary>
    public class DatasetReference
    {
        public string ProjectId { get; set; }

        public string DatasetId { get; set; }
    }
}
