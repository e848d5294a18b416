/*
 * Named-object list of catalog nodes, used for a folder's children.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CatalogItemList: NamedObjectList<CatalogItemNode>
{

}
