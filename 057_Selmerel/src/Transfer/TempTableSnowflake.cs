/*
 * A Snowflake temp table whose rows are loaded through TableWriterSnowflake's staged file and
 * cloud storage bulk load.
 */
namespace Selmerel.Transfer
{
    class TempTableSnowflake : TempTableWithTableWriter
    {
        public TempTableSnowflake(TableWriterContext context) : base(context) { }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterSnowflake(context);
        }
    }
}
