/*
 * Five output flags, each a separate bit from 1 to 16, so outputs combine; no member is named for
 * 0.
 */
using System;

namespace Selmerel.Transfer.Match
{
    [System.Flags]
    public enum MatchOutputTypes
    {
        MatchingPairs = 1 << 0,
        GroupMatchingPairs = 1 << 1,
        MatchingGroups = 1 << 2,
        DedupedData = 1 << 3,
        DuplicateData = 1 << 4,
    }
}
