/*
 * Cached lookup that also commits its cache, adding a persistent cache file name and a flag
 * requesting a rebuild on the next run.
 */
using Selmerel.Core;
using System.Security.Cryptography;

namespace Selmerel.Transfer
{
    public interface IPersistedCachedLookup : ICachedLookup, ICommitsCache
    {
        // public by intent
        string PersistentCacheFileName { get; set; }
        bool RebuildPersistentCacheOnNextRun { get; set; }
    }
}
