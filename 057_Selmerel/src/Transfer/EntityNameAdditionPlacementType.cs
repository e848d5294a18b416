/*
 * Whether an entity name addition goes before or after the name.
 */
namespace Selmerel.Transfer;

public enum EntityNameAdditionPlacementType
{
    Prefix,
    Suffix
}
