/*
 * Aurora MySQL data file that reuses the MySQL bulk-load file unchanged.
 */
namespace Selmerel.Transfer
{
    internal class BulkLoadFileAuroraMySql : BulkLoadFileMySql
    {
        public BulkLoadFileAuroraMySql(TableWriterContext context) : base(context)
        {
        }
    }
}
