/*
 * Distinguishes a database entity from an attribute.
 */
namespace Selmerel.Transfer;

public enum DbItemType
{
    Entity,
    Attribute
}
