/*
 * Catalog tree leaf that wraps one shared item and is named by the item's catalog name.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CatalogItemLeaf : CatalogItemNode
{
    public CatalogItemLeaf(ISharedItemInfo item)
        : base(item.CatalogName)
    {
        Item = item;
    }
    
    public ISharedItemInfo Item { get; }
}
