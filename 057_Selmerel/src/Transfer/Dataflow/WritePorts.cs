/*
 * Bit flags with one distinct bit per port, so ports combine; Insert | Update gives 3 and Insert |
 * Delete gives 5.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [Flags]
    public enum WritePorts
    {
        None = 0,
        Insert = 0b0000001,
        Update = 0b0000010,
        Delete = 0b0000100,
        Upsert = 0b0001000,
        Skip = 0b0010000,
        Error = 0b0100000
    }
}
