/*
 * Holds the destination database and table for transfers that load data into a table; the
 * constructor requires both.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class TableImportBase : TableCopyBase
    {

        public TableImportBase(DatabaseInfo destination, TableInfo destinationTable)
        {
            Destination = destination;
            DestinationTable = destinationTable;
        }

        public DatabaseInfo Destination { get; set; }

        public TableInfo DestinationTable { get; set; }
    }
}
