// Stand-in for Google.Cloud.BigQuery.V2.UploadCsvOptions (no registry here serves the BigQuery client), written
// from the product's calls: options of a CSV load, which only hold their values.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Options for loading CSV data into a table.</summary>
    public class UploadCsvOptions
    {
        public string FieldDelimiter { get; set; }

        public string Quote { get; set; }

        public string NullMarker { get; set; }

        public bool? AllowQuotedNewlines { get; set; }

        public bool? Autodetect { get; set; }
    }
}
