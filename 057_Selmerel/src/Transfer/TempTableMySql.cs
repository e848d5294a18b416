/*
 * Temporary table for MySQL that loads its rows through TableWriterMySql.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TempTableMySql(TableWriterContext context) : TempTableWithTableWriter(context)
    {
        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterMySql(context);
        }
    }
}
