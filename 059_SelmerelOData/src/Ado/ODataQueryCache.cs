/*
 * Keeps the open record readers of paged OData queries between requests, keyed by query id.
 * TryBorrow takes an item out of both the id index and the MRU list. Return stamps its use time
 * and appends it again, and Add wraps a new reader the same way. A timer walks the MRU list from
 * its oldest end and disposes items unused for longer than the retention period. The linked list
 * is changed only under _Locker, while lookups go through the concurrent dictionary without it.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.OData.Ado;

public class ODataQueryCache
{
    private readonly SelmerelTimer Timer;
    private readonly object _Locker = new();

    private readonly ConcurrentDictionary<long, LinkedListNode<ODataQueryCacheItem>>
        _ODataCachedItemNodes = new();

    protected readonly LinkedList<ODataQueryCacheItem> MruList = new();

    /// <summary>
    /// Retention is configured in seconds; the constructor replaces zero with 30 minutes.
    /// </summary>
    private readonly TimeSpan RetentionPeriod = new(0, 0, JaldaLinContext.ConfigParameters.ODataConfigParameters.QueryRetentionTimeInSeconds);


    public ODataQueryCache()
    {
        if (RetentionPeriod.TotalMilliseconds == 0)
            RetentionPeriod = new TimeSpan(0, 30, 0);

        // Timer interval should not be too small to avoid overhead of too frequent checks
        Timer = new SelmerelTimer(10_000);
        Timer.Start();
        Timer.Elapsed += Timer_Elapsed;
    }

    public bool TryBorrow(long id, long currentPosition, out ODataQueryCacheItem readerItem)
    {
        readerItem = null;
        bool result = false;

        // The entry leaves the index only when its position matches the request, and only if the
        // index still maps the id to the same node.
        if (_ODataCachedItemNodes.TryGetValue(id, out var node))
        {
            // The KeyValuePair overload of TryRemove removes only if the id still maps to this
            // exact node, so two threads borrowing the same id cannot both succeed. A position
            // mismatch leaves the item cached.
            if (node.Value.CurrentPosition == currentPosition
                && _ODataCachedItemNodes.TryRemove(KeyValuePair.Create(id, node)))
            {
                RemoveNode(node);
                readerItem = node.Value;
                result = true;
            }
        }

        return result;
    }

    private void RemoveNode(LinkedListNode<ODataQueryCacheItem> cachedNode)
    {
        lock (_Locker)
        {
            MruList.Remove(cachedNode);
        }
    }

    public void Return(ODataQueryCacheItem item)
    {
        // Touch comes before re-inserting, so the appended node is also the newest by LastUsed and
        // the list stays ordered for the expiry walk.
        item.Touch();
        Insert(item);
    }

    public void Remove(ODataQueryCacheItem item)
    {
        if (TryBorrow(item.QueryId, item.CurrentPosition, out ODataQueryCacheItem readerItem))
            readerItem?.Dispose();
    }

    public ODataQueryCacheItem Add(long id, IRecordReader reader, long currentPosition)
    {
        var item = new ODataQueryCacheItem(id, reader, currentPosition);
        return Insert(item);
    }

    private ODataQueryCacheItem Insert(ODataQueryCacheItem item)
    {
        LinkedListNode<ODataQueryCacheItem> node = AddToMru(item);
        // If the id is already indexed, TryAdd keeps the existing entry, and the new node is
        // reachable only through the MRU list.
        _ODataCachedItemNodes.TryAdd(item.QueryId, node);

        return item;
    }

    private LinkedListNode<ODataQueryCacheItem> AddToMru(ODataQueryCacheItem item)
    {
        lock (_Locker)
        {
            LinkedListNode<ODataQueryCacheItem> node = MruList.AddLast(item);
            return node;
        }
    }

    private void Timer_Elapsed(object sender, EventArgs e)
    {
        RemoveExpired();
    }

    private void RemoveExpired()
    {
        lock (_Locker)
        {
            // The walk stops at the first unexpired item, since items are appended in use order
            // and every later one is newer.
            LinkedListNode<ODataQueryCacheItem> node = MruList.First;

            while (node != null)
            {
                ODataQueryCacheItem item = node.Value;

                if (!IsExpired(item))
                    break;
                
                // Next is read before Remove because Remove detaches the node and clears its Next.
                // Remove takes _Locker again, which works because a C# lock is reentrant on the
                // same thread.
                LinkedListNode<ODataQueryCacheItem> next = node.Next;
                Remove(item);

                node = next;
            }
        }
    }

    private bool IsExpired(ODataQueryCacheItem item)
    {
        // With 30 minutes of retention, an item last used 31 minutes ago is expired, and exactly
        // 30 minutes also counts.
        return DateTime.Now - item.LastUsed >= RetentionPeriod;
    }
}

public class ODataQueryCacheItem : DisposableBase
{
    public readonly IRecordReader Reader;

    /// <summary>
    /// Starts at construction time, so a freshly added item has its full retention period.
    /// </summary>
    internal DateTime LastUsed { get; set; } = DateTime.Now;

    public ODataQueryCacheItem(long queryId, IRecordReader reader, long currentPosition = 0)
    {
        Reader = reader;
        QueryId = queryId;
        CurrentPosition = currentPosition;
    }

    public long QueryId { get; }
    public long CurrentPosition { get; set; }
    public TimeSpan Timeout { get; set; }
    public string NextLink { get; set; }

    public void Touch()
    {
        LastUsed = DateTime.Now;
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            Reader?.Dispose();
            base.Dispose(disposing);
        }
        catch (Exception)
        {
            // DbDataReader throws on dispose of drained reader.
        }
    }
}
