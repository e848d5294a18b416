/*
 * Named collection of data model maps.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DataModelMapList : NamedObjectList<DataModelMap>
    {
    }
}
