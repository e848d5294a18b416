using System;

namespace Selmerel.Transfer;

/// <summary>
/// Indicate which tables will be included for common dimension materialization
/// </summary>
[Flags]
public enum CommonDimensionFieldInclusion
{
    /// <summary>
    /// Bit 0 is not used by any named flag, yet AllTables sets every low bit, so AllTables differs
    /// from the union of the SCD flags.
    /// </summary>
    None = 0b_0000_0000,
    TablesWithScd1Fields = 0b_0000_0010,
    TablesWithScd2Fields = 0b_0000_0100,
    /// <summary>
    /// Combines SCD1 and SCD2, value 6.
    /// </summary>
    TablesWithAnyScdFields = TablesWithScd1Fields | TablesWithScd2Fields,
    AllTables = 0b_1111_1111
}
