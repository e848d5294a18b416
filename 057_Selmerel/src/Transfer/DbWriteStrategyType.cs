/*
 * Database write strategies; only the first three carry display descriptions, and InsertNew and
 * UpdateExisting have none.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public enum DbWriteStrategyType
{
    [EnumDescription("Insert All Records")]
    AlwaysInsert,
    [EnumDescription("Apply Incremental Read Results")]
    ApplyIncrementalRead,
    [EnumDescription("Synchronize")]
    Synchronize,
    InsertNew,
    UpdateExisting,
}
