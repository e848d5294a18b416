/*
 * Carries a cached key, its value and the stored file time into ReloadIfStale, which may overwrite
 * Value and FileLastModified for Cache to store.
 */
using System;

namespace Selmerel.Core;

[Serializable]
public class CacheEventArgs<TKey, TValue> : EventArgs
{
    public CacheEventArgs(TKey key, TValue val)
    {
        Key = key;
        Value = val;
    }

    public DateTime FileLastModified { get; set; }

    public TKey Key { get; set; }

    public TValue Value { get; set; }

    public bool ObjectReloaded { get; set; }
}
