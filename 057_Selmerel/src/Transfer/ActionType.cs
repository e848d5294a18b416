/*
 * Classifies an action as a source, a destination or a lookup.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum ActionType
{
    Source,
    Destination,
    Lookup,
}
