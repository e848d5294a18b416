/*
 * Key roles a dynamic field map end can take, where None is the default.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DynamicFieldMapRoleEnd
{
    None,
    LeftJoinKey,
    RightJoinKey,
    SortKey,
    DbMatchKey
}
