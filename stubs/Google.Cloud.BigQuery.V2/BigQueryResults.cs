// Stand-in for Google.Cloud.BigQuery.V2.BigQueryResults (no registry here serves the BigQuery client), written
// from the product's calls: the rows and schema of a query, its total row count and DML affected-row count.
using System.Collections;
using System.Collections.Generic;
using Google.Apis.Bigquery.v2.Data;

namespace Google.Cloud.BigQuery.V2
{
    /// <summary>Results of a query: its schema and rows.</summary>
    public class BigQueryResults : IEnumerable<BigQueryRow>
    {
        private readonly IList<BigQueryRow> _rows;

        public BigQueryResults(TableSchema schema, IList<BigQueryRow> rows, long? numDmlAffectedRows = null)
        {
            Schema = schema;
            _rows = rows ?? new List<BigQueryRow>();
            TotalRows = (ulong)_rows.Count;
            NumDmlAffectedRows = numDmlAffectedRows;
        }

        public TableSchema Schema { get; }

        public ulong? TotalRows { get; }

        public long? NumDmlAffectedRows { get; }

        /// <summary>Returns these results; results here never hold errors, since no query can be run.</summary>
        public BigQueryResults ThrowOnAnyError() => this;

        public IEnumerator<BigQueryRow> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
