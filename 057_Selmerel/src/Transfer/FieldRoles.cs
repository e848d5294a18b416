/*
 * Flags over a long that name the roles a field holds, with one bit per member from Input (0x1) to
 * THISOBJECT (0x800), so roles combine with bitwise OR.
 */
using System;

namespace Selmerel.Transfer
{
    [Flags]
    public enum FieldRoles : long
    {
        None = 0,
        Input = 0x00001,
        Output = 0x00002,
        Lookup = 0x00004,
        Variable = 0x00008,
        GeneratedKey = 0x00010,
        Return = 0x00020,
        FilePath = 0x000040,
        RestHeaderParam = 0x000080,
        RestQueryParam = 0x000100,
        RestCookieParam = 0x000200,
        RestUrlParam = 0x000400,
        THISOBJECT = 0x800
    }
}
