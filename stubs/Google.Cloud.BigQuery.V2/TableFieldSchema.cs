// Stand-in for Google.Apis.Bigquery.v2.Data.TableFieldSchema (no registry here serves Google.Apis.Bigquery.v2),
// written from the product's calls: a plain data class holding one field of a table schema.
using System.Collections.Generic;

namespace Google.Apis.Bigquery.v2.Data
{
    /// <summary>One field of a table schema; a RECORD field holds its child fields.</summary>
    public class TableFieldSchema
    {
        public string Name { get; set; }

        /// <summary>Type name, e.g. STRING, INTEGER, RECORD.</summary>
        public string Type { get; set; }

        /// <summary>NULLABLE, REQUIRED or REPEATED.</summary>
        public string Mode { get; set; }

        public IList<TableFieldSchema> Fields { get; set; }

        public long? Precision { get; set; }

        public long? Scale { get; set; }

        public long? MaxLength { get; set; }

        public string Description { get; set; }
    }
}
