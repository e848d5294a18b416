using Selmerel.Core;

namespace Selmerel.Transfer.TestData
{
    /// <summary>
    /// Root of a test data generation setup: the tables to fill and, if a database is the target,
    /// where to write them.
    /// </summary>
    public class TdProject : PersistableBase
    {
        /// <summary>
        /// Gets the test data generation tables.
        /// </summary>
        public readonly TdTableList Tables = new();

        /// <summary>
        /// Gets or sets the database destination table information for test data (if applicable).
        /// </summary>
        public DatabaseInfo DbInfo { get; set; }
    }
}
