/*
 * Comparison operators with explicit int values 0 to 10, where None = 0 is the value an unset
 * field holds.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum ConditionOperator : int
{
    None = 0,
    Equals = 1,
    NotEquals = 2,
    GreaterThan = 3,
    LessThan = 4,
    GreaterThanOrEqualTo = 5,
    LessThanOrEqualTo = 6,
    Contains = 7,
    DoesNotContain = 8,
    BeginsWith = 9,
    EndsWith = 10
}
