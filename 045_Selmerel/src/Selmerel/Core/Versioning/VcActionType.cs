/*
 * Combinable version-control action bits, each a distinct power of two. Unknown is 0 while None is
 * its own bit, 1, so Add|Edit gives 6.
 */
using System;

namespace Selmerel.Core.Versioning
{
    [Flags]
    public enum VcActionType
    {
        Unknown = 0,
        None = 1,
        Add = 2,
        Edit = 4,
        Encoding = 8,
        Rename = 16,
        Delete = 32,
        Undelete = 64,
        Branch = 128,
        Merge = 256,
        Lock = 512,
        Rollback = 1024,
        SourceRename = 2048,
        Move = 4096,
        CheckIn = 8192,
        CheckOut = 16384,
        CheckedOutToOtherUser = 32768,
        Ignored = 65536,
        MissingOnDisk = 131072
    }
}
