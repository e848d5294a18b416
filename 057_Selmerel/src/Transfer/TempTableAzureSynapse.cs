/*
 * Temporary-table helper for Azure Synapse whose bulk loading is done by an Azure Synapse table
 * writer it creates.
 */
namespace Selmerel.Transfer
{
    internal class TempTableAzureSynapse : TempTableWithTableWriter
    {
        public TempTableAzureSynapse(TableWriterContext context) : base(context)
        {
        }

        protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
        {
            return new TableWriterAzureSynapse(context);
        }
    }
}
