/*
 * Bit flags for insert (1), update (2) and delete (4); All is 7.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    [Flags]
    public enum ChangeTypes
    {
        Insert = 1,
        Update = 2,
        Delete = 4,
        All = Insert | Update | Delete
    }
}
