/*
 * Comparison operators for REST filters. Each member's EnumDescription holds its symbol; for
 * example, gte maps to ">=".
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public enum RestFilterOperator
{
    [EnumDescription("=")]
    eq,
    [EnumDescription(">")]
    gt,
    [EnumDescription("<")]
    lt,
    [EnumDescription(">=")]
    gte,
    [EnumDescription("<=")]
    lte,
    [EnumDescription("!=")]
    neq
}
