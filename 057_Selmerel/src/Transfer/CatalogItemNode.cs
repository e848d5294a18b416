/*
 * Base catalog tree node that holds only a name given at construction.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CatalogItemNode : NamedBase
{
    public CatalogItemNode(string name)
    {
        Name = name;
    }
}
