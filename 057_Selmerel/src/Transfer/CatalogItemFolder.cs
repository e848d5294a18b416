/*
 * A catalog folder node whose children are named folders or leaves.
 */
namespace Selmerel.Transfer;

public class CatalogItemFolder : CatalogItemNode
{
    public readonly CatalogItemList Items = new CatalogItemList();

    public CatalogItemFolder(string name)
        : base(name) { }

    /// <summary>
    /// Walks one path segment per call, starting at currentIndex. For ["a","b"] it finds or adds
    /// folder a here, then b inside a, and returns b. At the end of the array it returns this, and
    /// a segment already used by a non-folder throws.
    /// </summary>
    public CatalogItemFolder GetOrCreateFolder(string[] name, int currentIndex = 0)
    {
        if (currentIndex == name.Length)
        {
            return this;
        }

        if (Items.TryGet(name[currentIndex], out var node))
        {
            if (node is CatalogItemFolder folder)
            {
                return folder.GetOrCreateFolder(name, currentIndex + 1);
            }

            throw new TransferException($"Name '{name[currentIndex]}' already exists as a file.");
        }
        
        var childFolder = new CatalogItemFolder(name[currentIndex]);
        Items.Add(childFolder);

        return childFolder.GetOrCreateFolder(name, currentIndex + 1);
    }
}
