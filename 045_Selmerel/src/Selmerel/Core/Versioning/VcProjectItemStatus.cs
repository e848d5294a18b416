/*
 * Combinable item status bits; no member uses 32, so CheckedOutElsewhere is 64.
 */
using System;

namespace Selmerel.Core.Versioning;

[Flags]
public enum VcProjectItemStatus
{
    None = 0,
    InSourceControl = 1,
    PendingAdd = 2,
    PendingEdit = 4,
    PendingDelete = 8,
    PendingRenameOrMove = 16,
    CheckedOutElsewhere = 64,
    Locked = 128
}
