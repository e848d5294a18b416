/*
 * Drop position relative to a target, with explicit values where None = 0.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DropAction
{
    None = 0,
    InsertBefore = 1,
    InsertAfter = 2,
}
