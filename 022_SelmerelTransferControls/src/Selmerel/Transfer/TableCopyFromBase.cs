/*
 * Holds the database and table that table-reading transfers read from.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class TableCopyFromBase : TableCopyBase
    {
        public DatabaseInfo Source { get; set; }

        public TableInfo SourceTable { get; set; }
    }
}
