/*
 * Internal setting for when dynamic update statements apply, including a case based on a threshold
 * of modified columns.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
internal enum DynamicUpdateStatementUsage
{
    Never,
    Always,
    OnlyWhenModifiedColumnsAboveThreshold
}
