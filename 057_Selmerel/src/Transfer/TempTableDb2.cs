/*
 * Db2 temporary table. Rows are loaded through a DataTable bulk-copy writer, and the temporary
 * table is referenced in the provider's temp schema instead of without a schema.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class TempTableDb2(TableWriterContext context) : TempTableWithTableWriter(context)
{
    protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
    {
        return new TableWriterWithSqlBulkCopyDataTable(context);
    }

    protected override SqlTable GetTempTable()
    {
        return new SqlTable(FullTableName, IsTemp ? Provider.TempSchemaName : TableSchema);
    }
    
}
