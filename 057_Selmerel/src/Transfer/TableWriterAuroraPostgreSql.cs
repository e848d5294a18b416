/*
 * Aurora PostgreSQL table writer that reuses the PostgreSQL writer unchanged.
 */
namespace Selmerel.Transfer
{
    internal class TableWriterAuroraPostgreSql : TableWriterPostgreSql
    {
        public TableWriterAuroraPostgreSql(TableWriterContext context) : base(context)
        {
        }
    }
}
