namespace Selmerel.Transfer
{
    /// <summary>
    /// Delimited batch file for MySQL LOAD DATA: comma separated, fields enclosed by '"', LF line
    /// endings and a header row, matching the FIELDS/LINES/IGNORE 1 LINES clause of the load
    /// statement.
    /// </summary>
    internal class BulkLoadFileMySql : BulkLoadDataContainerDelimitedFile
    {
        public BulkLoadFileMySql(TableWriterContext context) : base(context)
        {
        }

        protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
        {
            base.SetDelimitedWriterOptions(layout);

            var options = layout.WriterOptions;
            // LOAD DATA skips one line, so the first row must be the header.
            options.FirstRowContainsHeaders = true;
            layout.ReaderOptions.FirstRowContainsHeaders = true;
            options.FieldDelimiter = ",";
            options.RecordDelimiter = "\n";
            options.QuoteChar = '"';
            options.QuoteEscape = '\\';
            options.AlwaysWriteQuoteChar = false;
        }
    }
}
