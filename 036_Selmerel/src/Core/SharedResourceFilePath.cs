/*
 * A FilePath that also carries a CatalogItemName; each constructor defers to FilePath's, and the
 * string constructor passes true as the second argument.
 */
namespace Selmerel.Core
{
    public class SharedResourceFilePath : FilePath
    {
        public SharedResourceFilePath()
        {
        }

        public SharedResourceFilePath(SharedResourceFilePath other) : base(other)
        {
        }

        public SharedResourceFilePath(FilePath other) : base(other)
        {
        }

        public SharedResourceFilePath(string filePath) : base(filePath, true)
        {
        }

        public string CatalogItemName { get; set; }
    }
}
