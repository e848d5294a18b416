/*
 * Redshift variant of the bulk-copy temporary table. Before the base builds the create script, it
 * makes the first key column the table's sort key, and it writes rows through TableWriterRedshift.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class RedshiftTempTableWithBulkCopyDataReader(TableWriterContext context)
        : TempTableWithBulkCopyDataReader(context)
    {
        public override SqlCommandWithDescription[] GenerateCreateTableScript()
        {
            if (KeyFields is { Length: > 0 })
                Table.SortKey = KeyFields[0].ColumnName;

            return base.GenerateCreateTableScript();
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterRedshift(context);
        }
    }
}
