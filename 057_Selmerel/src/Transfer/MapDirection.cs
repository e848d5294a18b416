/*
 * Flags enum that gives Inbound, Outbound and Both separate bits: 1, 2 and 4, with no zero member.
 */
using System;

namespace Selmerel.Transfer
{
    [Flags]
    public enum MapDirection
    {
        Inbound = 0b001,
        Outbound = 0b010,
        Both = 0b100
    }

}
