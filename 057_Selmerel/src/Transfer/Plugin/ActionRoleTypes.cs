/*
 * Role bit flags, None as 0 plus three bits, so Input | Output is 3.
 */
using System;

namespace Selmerel.Transfer.Plugin
{
    [Flags]
    public enum ActionRoleTypes
    {
        None = 0,
        Input = 1 << 0,
        Output = 1 << 1,
        Parameter = 1 << 2,
    }
}
