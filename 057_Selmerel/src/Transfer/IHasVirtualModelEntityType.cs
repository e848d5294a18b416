/*
 * Exposes a read-only virtual data model entity type.
 */
namespace Selmerel.Transfer
{
    public interface IHasVirtualModelEntityType
    {
        DataModelVirtualEntityType EntityType { get; }
    }
}
