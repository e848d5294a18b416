// Stand-in for Google.Cloud.BigQuery.V2.BigQueryRow (no registry here serves the BigQuery client), written from
// the product's calls: one result row, its schema and its values by position.
using Google.Apis.Bigquery.v2.Data;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>One row of query results.</summary>
    public class BigQueryRow
    {
        private readonly object[] _values;

        public BigQueryRow(TableSchema schema, object[] values)
        {
            Schema = schema;
            _values = values;
        }

        public TableSchema Schema { get; }

        public object this[int index] => _values[index];
    }
}
