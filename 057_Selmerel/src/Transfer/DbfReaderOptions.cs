/*
 * Adds no settings of its own; both constructors hand everything to FileReaderOptions.
 */
namespace Selmerel.Transfer
{
    internal class DbfReaderOptions: FileReaderOptions
    {
        public DbfReaderOptions(){}

        public DbfReaderOptions(ReaderOptions source)
            :base(source)
        {
        }
    }
}
