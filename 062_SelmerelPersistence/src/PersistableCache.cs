/*
 * Caches persistable objects of one type in memory, so they can be found by numeric Id or by
 * CacheKey without regard to case. A miss on either indexer loads the object through the supplied
 * persister on a fresh connection and enters it in both dictionaries; a hit only updates usage
 * data. MaintainCache evicts entries unused past the retention time, then entries whose database
 * UpdateDtTm is newer than the cached copy, then the least recently used entries beyond capacity.
 * Connections and the provider come from the host when one was given, otherwise from the
 * DatabaseInfo.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Persistence;

public sealed class PersistableCache<TClass, TPersister>
    where TClass : class, IPersistableCacheItem
    where TPersister : IObjectLoader<TClass>
{
    /// <summary>
    /// Both dictionaries point at the same CacheInfo for an item, so usage recorded through one
    /// lookup is seen through the other. RemoveItem clears both entries.
    /// </summary>
    private readonly ConcurrentDictionary<long, CacheInfo<TClass>> CachedObjects = [];
    private readonly ConcurrentDictionary<string, CacheInfo<TClass>> CachedObjectsName = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);

    private readonly ICreatesConnection _host;
    /// <summary>
    /// Counts maintenance passes that had to trim, not the number of items removed.
    /// </summary>
    private int _overCapacityCount;
    private TPersister _persister;
    private int _totalHits;
    private int _totalLoads;
    private long _totalLoadTime;
    private readonly int _capacity;
    private readonly TimeSpan _retentionTime;

    private readonly DatabaseInfo _dbInfo;
    public PersistableCache(ICreatesConnection host, TPersister persister, int capacity, TimeSpan retentionTime)
    {
        _host = host;
        _dbInfo = host.DbInfo;
        _persister = persister;
        _capacity = capacity;
        _retentionTime = retentionTime;
    }

    public PersistableCache(DatabaseInfo dbInfo, TPersister persister, int capacity, TimeSpan retentionTime)
    {
        _dbInfo = dbInfo;
        _persister = persister;
        _capacity = capacity;
        _retentionTime = retentionTime;
    }

    IDbProvider Provider => _host?.Provider ?? _dbInfo.GetProvider();

    public int TotalHits => _totalHits;

    int TotalLoads => _totalLoads;
    public TimeSpan TotalLoadTime => TimeSpan.FromTicks(_totalLoadTime);

    public TimeSpan AverageLoadTime
    {
        get
        {
            if (TotalLoads != 0)
            {
                // The average is total ticks divided by the number of loads; for example, 3 loads
                // taking 30 ms in all give 10 ms. With no loads, TimeSpan.MinValue is returned
                // rather than dividing by zero.
                return TimeSpan.FromTicks(Interlocked.Read(in _totalLoadTime) / TotalLoads);
            }

            return TimeSpan.MinValue;
        }
    }

    public int OverCapacityCount => _overCapacityCount;

    /// <summary>
    /// Name keys are stored lowercased, so the name is lowercased before the lookup.
    /// </summary>
    public TClass this[string name] =>
        CachedObjectsName.TryGetValue(name.ToLower(), out var cachedInfo)
            ? Touch(cachedInfo)
            : LoadAndAdd(() => Load(name));

    public TClass this[long id] =>
        CachedObjects.TryGetValue(id, out var item) ? Touch(item) : LoadAndAdd(id);

    private string TableName => typeof(TClass).Name;

    public IReadOnlyCollection<TClass> CachedItems => CachedObjects.Values.Select(info => info.Value).ToArray();

    public void MaintainCache()
    {
        // Unused and stale entries are removed first, so the capacity trim counts only what is
        // left.
        RemoveUnusedObjects();
        RemoveStaleObjects();
        RemoveLeastRecentlyOverCapacityItems();
    }

    private void RemoveLeastRecentlyOverCapacityItems()
    {
        // A capacity of zero means no limit. For example, capacity 100 with 130 entries removes
        // the 30 with the oldest LastUsed.
        var overCapacityCount = CachedObjects.Count - _capacity;
        if (_capacity == 0 || overCapacityCount <= 0) return;

        Interlocked.Increment(ref _overCapacityCount);
        foreach (var item in CachedObjects.Values.OrderBy(item => item.LastUsed).Take(overCapacityCount))
        {
            RemoveItem(item.Value);
        }
    }

    private void RemoveUnusedObjects()
    {
        // An entry counts as unused when the time since its LastUsed, in local time, exceeds the
        // retention time.
        foreach (var item in CachedObjects.Values.Where(item => DateTime.Now - item.LastUsed > _retentionTime)
                     .Select(item => item.Value))
        {
            RemoveItem(item);
        }
    }

    private void RemoveItem(TClass item)
    {
        CachedObjects.TryRemove(item.Id, out _);
        CachedObjectsName.TryRemove(item.CacheKey.ToLower(), out _);
    }

    public void RemoveFromCache(string name)
    {
        CachedObjectsName.TryRemove(name, out _);
    }

    public void RemoveFromCache(long id)
    {
        CachedObjects.TryRemove(id, out _);
    }

    /// <summary>
    /// Every hit, and every freshly added item, increments the total hit count and the entry's use
    /// count and stamps LastUsed.
    /// </summary>
    private TClass Touch(CacheInfo<TClass> cacheInfo)
    {
        Interlocked.Increment(ref _totalHits);
        cacheInfo.LastUsed = DateTime.Now;
        Interlocked.Increment(ref cacheInfo.UseCount);
        return cacheInfo.Value;
    }

    private TClass LoadAndAdd(Func<TClass> loader)
    {
        var stopWatch = Stopwatch.StartNew();
        // A null result from the loader is returned without being cached or counted as a load.
        var result = loader();

        if (result == null)
        {
            return null!;
        }

        stopWatch.Stop();
        // Only successful loads add to the load time and to the count that AverageLoadTime divides
        // by.
        Interlocked.Add(ref _totalLoadTime, stopWatch.Elapsed.Ticks);
        Interlocked.Increment(ref _totalLoads);

        return AddToDictionaries(result);
    }

    private TClass LoadAndAdd(long id)
    {
        return LoadAndAdd(() => Load(id));
    }

    private TClass AddToDictionaries(TClass item)
    {
        // Touching the new entry sets its LastUsed, so the next maintenance pass does not treat it
        // as unused right away. This also counts the load as a hit.
        var info = new CacheInfo<TClass> { Value = item };
        Touch(info);
        CachedObjects[item.Id] = info;
        CachedObjectsName[item.CacheKey.ToLower()] = info;
        return info.Value;
    }

    private void RemoveStaleObjects()
    {
        foreach (var (id, updateDtTm) in GetUpdateDates())
        {
            if (CachedObjects.TryGetValue(id, out var cpItem) && cpItem != null)
            {
                // An entry is removed when its database row was updated after the cached copy's
                // UpdateDtTm.
                if (cpItem.Value is IPersistableCacheItem item && item.UpdateDtTm < updateDtTm)
                {
                    RemoveItem(cpItem.Value);
                }
            }
        }
    }

    private IEnumerable<(long Id, DateTime UpdateDate)> GetUpdateDates()
    {
        var info = new List<(long Id, DateTime UpdateDate)>();
        // With nothing cached, no query is sent.
        if (!CachedObjects.Keys.Any())
        {
            return info.ToArray();
        }

        var sql = new SqlQuery(TableName);
        sql.Select.AddColumns("Id", "UpdateDtTm");
        // Selects Id and UpdateDtTm from the table named after TClass for every cached Id in one
        // IN list, on a connection opened for ReadNoWait.
        var sqlInList = new SqlInList(CachedObjects.Keys.Cast<object>(), DataType.Integer);
        sql.Where.AddBinaryExpression("Id", sqlInList, SqlBinaryOperatorType.In);
        using var cnn = CreateAndOpenConnection(HostConnectionUsage.ReadNoWait);
        using var cmd = Provider.CreateCommand(sql.Generate(_dbInfo), cnn);
        using var reader = Provider.ExecuteReader(cmd);

        while (reader.Read())
        {
            var id = reader.GetInt64Safe(0);
            var updateDate = reader.GetDateTimeSafe(1);
            info.Add((id, updateDate));
        }

        return info.ToArray();
    }

    private TClass Load(string name)
    {
        try
        {
            using var cnn = CreateAndOpenConnection();
            // The column to match comes from a PersistableColumnAttribute on TClass's CacheKey
            // property, falling back to the name CacheKey.
            var keyProperty = typeof(TClass).GetProperty(nameof(IPersistableCacheItem.CacheKey));
            var attribute = keyProperty!.GetCustomAttribute<PersistableColumnAttribute>();
            var columnName = attribute?.ColumnName ?? nameof(IPersistableCacheItem.CacheKey);
            return _persister.LoadWithNameValue(columnName, name, cnn);
        }
        catch (CPObjectNotFoundException ex)
        {
            throw new CacheManagerException(ex.Message, ex);
        }
        catch (CPObjectPersistenceException ex)
        {
            throw new CacheManagerException(ex.Message, ex);
        }
    }

    private TClass Load(long id)
    {
        try
        {
            using var cnn = CreateAndOpenConnection();
            return _persister.Load(id, cnn);
        }
        catch (CPObjectNotFoundException ex)
        {
            throw new CacheManagerException(ex.Message, ex);
        }
        catch (CPObjectPersistenceException ex)
        {
            throw new CacheManagerException(ex.Message, ex);
        }
    }

    private System.Data.IDbConnection CreateAndOpenConnection(Selmerel.Core.HostConnectionUsage usage = Selmerel.Core.HostConnectionUsage.None)
    {
        return _host?.CreateAndOpenConnection(usage) ?? _dbInfo.CreateAndOpenConnection(usage);
    }
}

internal class CacheInfo<TClass>
{
    public DateTime LastUsed;
    /// <summary>
    /// UseCount is a field so that Interlocked can update it by reference.
    /// </summary>
    public int UseCount;
    public TClass Value;
}
