using Selmerel.Core;

namespace Selmerel.Transfer.TestData
{
    /// <summary>
    /// Defines a table schema for test data generation.
    /// </summary>
    public class TdTable : NamedBase
    {
        /// <summary>
        /// Gets the table columns in this test schema.
        /// </summary>
        public readonly TdColumnList Columns = new();

        /// <summary>
        /// Gets or sets the destination table info. if DB destination.
        /// </summary>
        public TableInfo TableInfo { get; set; }

        /// <summary>
        /// Gets or sets the number of records to generate.
        /// </summary>
        public int RecordCount { get; set; }
    }
}
