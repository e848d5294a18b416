/*
 * Builds writer options for delimited, database, fixed-length and Excel destinations, either fresh
 * for a given layout or as a copy of existing options. Any other layout or options type, or null,
 * gives null.
 */
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
    internal class WriterOptionsFactory
    {
        public static WriterOptions? CreateWriterOptions(BaseLayout layout)
        {
            WriterOptions? writerOptions = null;

            if (layout is DelimitedLayout)
            {
                writerOptions = new DelimitedWriterOptions();
            }
            else if (layout is DbLayout)
            {
                writerOptions = new DbWriterOptions();
            }
            else if (layout is FixedLayout)
            {
                writerOptions = new FixedWriterOptions();
            }
            else if (layout is ExcelLayout)
            {
                writerOptions = new ExcelWriterOptions();
            }

            if (writerOptions != null)
            {
                // The layout is attached only when one of the four layout types matched.
                writerOptions.Layout = layout;
            }

            return writerOptions;
        }

        public static WriterOptions? Create(WriterOptions obj)
        {
            WriterOptions? options = null;

            // DbWriterOptions is tested first, and each branch uses that type's copy constructor.
            if (obj is DbWriterOptions dbs)
            {
                options = new DbWriterOptions(dbs);
            }
            else if (obj is DelimitedWriterOptions d)
            {
                options = new DelimitedWriterOptions(d);
            }
            else if (obj is FixedWriterOptions f)
            {
                options = new FixedWriterOptions(f);
            }
            else if (obj is ExcelWriterOptions e)
            {
                options = new ExcelWriterOptions(e);
            }

            return options;
        }
    }
}
