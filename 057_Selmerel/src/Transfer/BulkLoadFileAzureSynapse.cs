/*
 * Delimited bulk-load file for Azure Synapse that keeps the base writer options but writes a
 * header row and uses a bare newline between records.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class BulkLoadFileAzureSynapse : BulkLoadDataContainerDelimitedFile
    {
        public BulkLoadFileAzureSynapse(TableWriterContext context) : base(context)
        {
        }

        protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            // Base options first, so the two settings below override them.
            base.SetDelimitedWriterOptions(layout);
            var options = layout.WriterOptions;
            options.RecordDelimiter = "\n";
            options.FirstRowContainsHeaders = true;
        }
    }
}
