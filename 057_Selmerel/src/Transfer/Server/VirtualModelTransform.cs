/*
 * Declares an internal diff kind and two [Flags] change sets for virtual model entities. Their
 * values are powers of two, so combinations stay distinct: Schedule | CacheCreated is 1 + 16 = 17.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;

#nullable enable
namespace Selmerel.Transfer.Server
{
    internal enum VirtualModelDiffType
    {
        New,
        Modified,
        Deleted
    }

    [Flags]
    public enum VirtualModelEntityCacheChangeTypes
    {
        None = 0,
        Schedule = 1,
        IncrementalScheduleFlagChanged = 2,
        IncrementalScheduleField = 4,
        IncrementalScheduleDirectory = 8,
        CacheCreated = 16,
        CacheDropped = 32,
        CacheFieldsAdded = 64,
        CacheTableRenamed = 128,
    }

    [Flags]
    public enum VirtualModelEntityChangeTypes
    {
        None = 0,
        SourceInfo = 2,
        EntityRename = 4
    }
}
