/*
 * Reports the data model entity type of an object, read-only.
 */
namespace Selmerel.Core;

public interface IHasEntityType
{
    DataModelEntityType EntityType { get; }
}
