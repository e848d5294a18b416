/*
 * Oracle temp table that uses the bare TableName as its full name and builds parameter markers
 * from the index. CreateWriter picks the writer by write type: SQLLoader uses the Oracle SQL
 * loader writer and Array the parameter array insert. Any other type, including Bulk, uses the
 * SqlBulkCopy data reader writer.
 */
namespace Selmerel.Transfer
{
    internal class TempTableOracle : TempTableWithTableWriter
    {
        public TempTableOracle(TableWriterContext context)
            : base(context)
        {
        }

        public override string FullTableName => TableName;
        protected override string GetParameterMarker(int index)
        {
            return Provider.GetParameterMarker(index.ToString());
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            ITableWriterWithBulkDataContainer result;
            switch (context.WriteType)
            {
                case TableWriteType.SQLLoader:
                    result = new TableWriterOracleSqlLoader(context);
                    break;
                case TableWriteType.Array:
                    result = new TableWriterParameterArrayInsert(context);
                    break;
                default:
                    result = new TableWriterWithSqlBulkCopyDataReader(context);
                    break;
            }

            return result;
        }
    }
}
