/*
 * Temporary table for Amazon Aurora MySQL that loads its rows through TableWriterAuroraMySql.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class TempTableAuroraMySql(TableWriterContext context) : TempTableWithTableWriter(context)
    {
        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterAuroraMySql(context);
        }
    }
}
