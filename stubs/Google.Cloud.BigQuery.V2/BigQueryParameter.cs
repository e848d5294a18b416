// Stand-in for Google.Cloud.BigQuery.V2.BigQueryParameter (no registry here serves the BigQuery client), written
// from the product's calls: a query parameter, which only holds its name, type and value.
namespace Google.Cloud.BigQuery.V2
{
    /// <summary>A parameter of a query.</summary>
    public class BigQueryParameter
    {
        public BigQueryParameter(string name, BigQueryDbType? type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }

        public BigQueryDbType? Type { get; set; }

        public object Value { get; set; }
    }
}
