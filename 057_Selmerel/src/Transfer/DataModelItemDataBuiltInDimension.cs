/*
 * Abstract subtype of the entity-table item data that adds no members of its own.
 */
using System.Reflection.Emit;

namespace Selmerel.Transfer
{
    public abstract class DataModelItemDataBuiltInDimension : DataModelItemDataEntityTable
    {

    }
}
