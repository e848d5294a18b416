// Stand-in for Google.Apis.Bigquery.v2.Data.TableSchema (no registry here serves Google.Apis.Bigquery.v2), written
// from the product's calls: a plain data class holding a table's fields.
using System.Collections.Generic;

namespace Google.Apis.Bigquery.v2.Data
{
    /// <summary>Schema of a table.</summary>
    public class TableSchema
    {
        public IList<TableFieldSchema> Fields { get; set; }
    }
}
