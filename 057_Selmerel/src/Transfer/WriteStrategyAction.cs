/*
 * Flags enum with one bit per action, so Insert|Update is 3; Unknown is 0, meaning no bits are
 * set.
 */
using System;

namespace Selmerel.Transfer
{
    [Flags]
    public enum WriteStrategyAction
    {
        Unknown = 0,
        Insert = 1,
        Update = 2,
        Upsert = 4,
        Delete = 8,
        Skip = 16,
        Error = 32,
        SkipIdentical = 64,
        SkipConditionFailed = 128,
    }
}
