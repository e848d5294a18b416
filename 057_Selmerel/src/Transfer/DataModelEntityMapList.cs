/*
 * Named collection that holds the entity maps of a data model map.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DataModelEntityMapList : NamedObjectList<DataModelEntityMap>
    {

    }
}
