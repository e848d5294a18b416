/*
 * Generic named list for diagram items that adds nothing to NamedObjectList.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DwcItemList<T> : NamedObjectList<T> where T : INamed
    {

    }
}
