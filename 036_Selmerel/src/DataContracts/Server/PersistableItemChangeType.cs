/*
 * Change kinds for a persistable item: add, delete or update.
 */
namespace Selmerel.DataContracts.Server;

public enum PersistableItemChangeType
{
    Add,
    Delete,
    Update,
}
