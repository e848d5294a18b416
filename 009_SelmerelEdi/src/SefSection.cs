/*
 * Section kinds numbered implicitly from Sets at 0 to ValLists at 14, so reordering members
 * changes their numbers.
 */
using System;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSection
    {
        Sets,
        Segs,
        Codes,
        Coms,
        Ver,
        Ini,
        Public,
        Private,
        Date,
        Elms,
        Text_Sets,
        ObjVars,
        SemRefs,
        ValRefs,
        ValLists
    }
}
