/*
 * Caches lookup results in a multi-key cache keyed by the mapper's field values, and keeps a pool
 * of database commands that Initialize fills with CommandPoolSize commands built by the abstract
 * InitCommand. Close shuts the pool and disposes its commands. Derived classes supply the number
 * of key parts through NumberOfFields and build each command.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.RulesEngine;
using Selmerel.Threading;

namespace Selmerel.Transfer;

public abstract class CachedLookupMapperBase : LookupMapperBase
{
    private ResourcePool<IDbCommand> _CommandPool;
    private MultiKeyCache _LookupCache;

    [XmlAttribute] public bool CacheLookupItems { get; set; } = true;
    [XmlAttribute] public int LookupCacheSize { get; set; } = 5000;
    [XmlAttribute] public int CommandPoolSize { get; set; } = 5;

    protected CachedLookupMapperBase()
    {
    }

    /// <summary>
    /// Copies the cache and pool settings so the clone behaves like the source; the cache and the
    /// pool themselves are not copied and are built again on demand.
    /// </summary>
    protected CachedLookupMapperBase(CachedLookupMapperBase source)
        : base(source)
    {
        CacheLookupItems = source.CacheLookupItems;
        LoadAllItemsAtStart = source.LoadAllItemsAtStart;
        LookupCacheSize = source.LookupCacheSize;
        CommandPoolSize = source.CommandPoolSize;
    }

    [XmlAttribute] public bool LoadAllItemsAtStart { get; set; }

    [XmlIgnore]
    internal MultiKeyCache LookupCache
    {
        get
        {
            // Double-checked creation: the cache gets NumberOfFields key parts, and MaxItems is
            // read from LookupCacheSize only on this slow path, so a later change to
            // LookupCacheSize doesn't reach a cache that already exists.
            if (_LookupCache != null) return _LookupCache;

            lock (this)
            {
                if (_LookupCache == null)
                    _LookupCache = new MultiKeyCache(NumberOfFields);

                _LookupCache.MaxItems = LookupCacheSize;
            }

            return _LookupCache;
        }
    }

    [XmlIgnore]
    internal ResourcePool<IDbCommand> CommandPool
    {
        get
        {
            if (_CommandPool != null) return _CommandPool;

            lock (this)
            {
                if (_CommandPool == null)
                    InitCommand();
            }

            return _CommandPool;
        }
    }

    internal abstract int NumberOfFields { get; }

    public override void Initialize(NetInterpreter interpreter)
    {
        base.Initialize(interpreter);

        _CommandPool = new ResourcePool<IDbCommand>();

        for (int index = 0; index < CommandPoolSize; index++)
        {
            _CommandPool.Add(InitCommand());
        }
    }

    public override void Close()
    {
        // There is nothing to release if Initialize never ran.
        if (_CommandPool == null) return;

        // The pool is closed before its commands are disposed.
        _CommandPool.Close();
        foreach (IDbCommand cmd in _CommandPool) cmd.Dispose();
    }

    /// <summary>
    /// Joins the key values with commas for messages, e.g. {5, "A", null} gives "5,A," because
    /// Convert.ToString turns null into an empty string; an empty array gives "".
    /// </summary>
    protected string GetString(object[] paramValues)
    {
        string val = string.Empty;

        for (int i = 0; i < paramValues.Length; i++)
        {
            if (i != 0) val += ",";

            val += Convert.ToString(paramValues[i]);
        }

        return val;
    }

    internal abstract IDbCommand InitCommand();
}
