/*
 * A Flags enum whose All equals 3, that is TopLevelOnly | ChildOnly; the value 0 has no name.
 */
using System;


namespace Selmerel.Core;

[Flags]
public enum JobLevelType
{
    [EnumDescription("Top Level Only")]
    TopLevelOnly = 1,

    [EnumDescription("Child Jobs Only")]
    ChildOnly = 2,

    All = TopLevelOnly | ChildOnly
}
