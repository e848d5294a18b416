/*
 * Ways to pick a field for a dynamic map: by index, by key position, the last field, or by name
 * match.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DynamicMapFieldType
{
    FieldAtIndex,
    FirstPrimaryKeyField,
    SecondPrimaryKeyField,
    LastField,
    NameMatch
}
