/*
 * Temporary-table helper for Aurora PostgreSQL whose bulk loading is done by an Aurora PostgreSQL
 * table writer it creates.
 */
namespace Selmerel.Transfer
{
    internal class TempTableAuroraPostgreSql : TempTableWithTableWriter
    {
        public TempTableAuroraPostgreSql(TableWriterContext context) : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterAuroraPostgreSql(context);
        }
    }
}
