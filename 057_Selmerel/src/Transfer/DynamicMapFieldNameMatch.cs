/*
 * Field name matching rules for dynamic maps, where Default is 0.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DynamicMapFieldNameMatch
{
    Default,
    SameAsOriginal,
    MatchesPattern,
    StartsWith,
    EndsWith,
    Contains
}
