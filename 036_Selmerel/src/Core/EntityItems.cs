/*
 * Picks entity item groups; values are distinct powers of two: 1, 2 and 4.
 */
namespace Selmerel.Core;

public enum EntityItems
{
    None,
    Users = 1,
    Mappings = 2,
    DestFlows = 4,
}
