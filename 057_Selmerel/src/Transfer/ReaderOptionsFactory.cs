/*
 * Creates reader options by type. CreateReaderOptions builds default options for a layout's type
 * and links the layout to them. Create copies existing options through the matching copy
 * constructor. Both return null for types they do not list, and each takes the first matching type
 * in the order written.
 */
namespace Selmerel.Transfer
{
    internal class ReaderOptionsFactory
    {
        public static ReaderOptions CreateReaderOptions(BaseLayout layout)
        {
            ReaderOptions options = null;
            if (layout is DelimitedLayout)
            {
                options = new DelimitedReaderOptions();
            }
            else if (layout is DbLayout)
            {
                options = new DbReaderOptions();
            }
            else if (layout is FixedLayout)
            {
                options = new FixedReaderOptions();
            }
            else if (layout is ExcelLayout)
            {
                options = new ExcelReaderOptions();
            }
            else if (layout is QueryLayout)
            {
                options = new QueryReaderOptions();
            }
            else if (layout is JsonLayout)
            {
                options = new JsonReaderOptions();
            }

            if (options != null)
            {
                // The new options point back to the layout they were made for.
                options.Layout = layout;
            }

            return options;
        }

        public static ReaderOptions Create(ReaderOptions obj)
        {
            // Patterns are tried from top to bottom against the runtime type of obj.
            return obj switch
            {
                DelimitedReaderOptions opt => new DelimitedReaderOptions(opt),
                DbReaderOptions opt
                    => new DbReaderOptions(opt),
                DbfReaderOptions opt
                    => new DbfReaderOptions(opt),
                FixedReaderOptions opt
                    => new FixedReaderOptions(opt),
                ExcelReaderOptions opt
                    => new ExcelReaderOptions(opt),
                QueryReaderOptions opt
                    => new QueryReaderOptions(opt),
                JsonReaderOptions opt => new JsonReaderOptions(opt),
                _ => null
            };
        }
    }
}
