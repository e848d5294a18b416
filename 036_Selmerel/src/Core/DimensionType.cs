/*
 * Bit flags describing dimension and fact kinds, so one value can combine several, such as Date
 * and Scd2.
 */
using System;

namespace Selmerel.Core;

[Flags]
public enum DimensionType
{
    None = 0,
    General = 1,
    Date = 2,
    Time = 4,
    DvHub = 8,
    DvLink = 16,
    DvSatellite = 32,
    Week = 64,
    Month = 128,
    Quarter = 256,
    Year = 512,
    /// <summary>
    /// Sum of six distinct bits, 2+4+64+128+256+512 = 966, the same as combining them with OR.
    /// </summary>
    AllDateTime = Date + Time + Week + Month + Quarter + Year,
    LookupTable = 1024,
    Composite = 2048,
    Flexible = 4096,
    InferredMember = 8192,
    Scd1 = 16384,
    Scd2 = 32768,
    Scd4 = 65536,
    Dimension = 1048576,
    Fact = 2097152,
    Hierarchy = 4194304,
    Level = 8388608,
    TimeHour = 67108864,
    TimeMilliSeconds = 134217728,
    TimeMinute = 268435456,
    TimeSeconds = 536870912
}
