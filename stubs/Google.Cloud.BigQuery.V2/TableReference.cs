// Stand-in for Google.Apis.Bigquery.v2.Data.TableReference (no registry here serves Google.Apis.Bigquery.v2),
// written from the product's calls: a plain data class naming a table.
namespace Google.Apis.Bigquery.v2.Data
{
    /// <summary>Names a table within a dataset of a project.</summary>
    public class TableReference
    {
        public string ProjectId { get; set; }

        public string DatasetId { get; set; }

        public string TableId { get; set; }
    }
}
