/*
 * Holds the display names of data format categories as string constants, so callers compare and
 * show one spelling.
 */
namespace Selmerel.Core
{
    public class DataFormatCategories
    {
        public const string Database = "Database";
        public const string Delimited = "Delimited";
        public const string Edi = "EDI";
        public const string FixedLength = "Fixed Length";
        public const string QuickBooks = "QuickBooks";
        public const string Xml = "XML";
    }
}
