/*
 * Keeps, per file name, a queue of reusable items and evicts them when the file changes, is
 * deleted or goes unused. Keys compare case-insensitively, so two spellings of one path share an
 * entry. Add and Return enqueue items and Borrow dequeues one, so each pooled item goes to one
 * borrower at a time. A periodic sweep and file-system watcher events both remove entries from the
 * item dictionary and the access-time dictionary together and dispose the removed entry.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class FileCacheMultipleItems<T> : DisposableBase, IFileCacheMultipleItems<T>
{
    private readonly ConcurrentDictionary<string, CachedFileInfo<T>> _cache;
    /// <summary>
    /// Access times are held apart from the entries, so a name can have a time without a cached
    /// entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, DateTime> _lastAccessTimes;
    private readonly SelmerelTimer _timer;

    public FileCacheMultipleItems()
    {
        _cache = new ConcurrentDictionary<string, CachedFileInfo<T>>(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        _lastAccessTimes = new ConcurrentDictionary<string, DateTime>(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        // The timer only drives the idle sweep; the five-minute limit itself is checked in
        // TimerElapsed.
        _timer = new SelmerelTimer(60000);
        @_timer.Elapsed += TimerElapsed;
        @_timer.Start();
    }

    public void Add(string fileName, T item)
    {
        if (!_cache.TryGetValue(fileName, out var cachedItem))
        {
            // Creating the entry also queues the item and, for non-cloud paths, starts watching
            // the file.
            _cache[fileName] = new CachedFileInfo<T>(fileName, item, FileChanged);
        }
        else
        {
            cachedItem.Enqueue(item);
        }
        
        _lastAccessTimes[fileName] = DateTime.Now;
    }
    
    public T Borrow(string fileName)
    {
        // The time is recorded even on a miss, so a Borrow for an unknown name still leaves an
        // access-time entry for the sweep to clear.
        _lastAccessTimes[fileName] = DateTime.Now;
        
        if (_cache.TryGetValue(fileName, out var cachedItem)  && cachedItem.TryBorrow(out var item))
        {
            return item;
        }

        return default;
    }

    public void Return(string fileName, T item)
    {
        // Items for cloud paths are never queued, so Borrow for such a path finds nothing unless
        // it was added directly through Add.
        if(CloudPath.IsCloudPath(fileName)) return;
        
        if (_cache.TryGetValue(fileName, out var cachedItem))
        {
            cachedItem.Enqueue(item);
        }
        else
        {
            Add(fileName, item);
        }
    }
    
    private void TimerElapsed(object sender, EventArgs e)
    {
        // Identify keys to remove
        var keysToRemove = _lastAccessTimes
            .Where(kvp => (DateTime.Now - kvp.Value).TotalMinutes > 5)
            .Select(kvp => kvp.Key)
            .ToList();

        // Remove items from the cache and their access times
        foreach (var key in keysToRemove)
        {
           // The out item can be null because Borrow records times for names that were never
           // cached; the null-conditional Dispose covers that case.
           _cache.TryRemove(key, out var item);
           item?.Dispose();
           // Example: a key last touched 6 minutes before the sweep is removed, one touched
           // exactly 5 minutes before is kept, since the test is strictly greater than 5.
           _lastAccessTimes.TryRemove(key, out _);
        }
    }

    private void FileChanged(object sender, FileSystemEventArgs e)
    {
        // The watcher reports the changed file's full path, which must match the key for eviction
        // to take effect.
        _cache.TryRemove(e.FullPath, out var item);
        item?.Dispose();
        _lastAccessTimes.TryRemove(e.FullPath, out _);
    }
    
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        
        if (disposing)
        {
            _timer.Dispose();
        }
    }

    public void Clear()
    {
        _cache.Clear();
        _lastAccessTimes.Clear();
    }
}

internal class CachedFileInfo<T> : DisposableBase
{
    private ConcurrentQueue<T> Items { get; set; } = new();
    
    /// <summary>
    /// The first item is queued at once, so a Borrow right after construction succeeds.
    /// </summary>
    public CachedFileInfo(string path, T item, FileSystemEventHandler fileChanged)
    {
        // Item stores the first item, which is also put in the queue so TryBorrow can return it.
        Item = item;
        Items.Enqueue(item);
        // Cloud paths get no watcher, leaving Watcher null, which Dispose allows for.
        if (path.IsCloudPath())
        {
            return;
        }

        // The watcher covers the file's directory filtered to its name, so only that one file
        // raises events.
        Watcher = new FileSystemWatcher
        {
            Path = Path.GetDirectoryName(path),
            Filter = Path.GetFileName(path)
        };
        
        Watcher.Changed += fileChanged;
        Watcher.Deleted += fileChanged;
        Watcher.EnableRaisingEvents = true;
    }

    public T Item { get; set; }

    private FileSystemWatcher Watcher { get; set; }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Watcher?.Dispose();
        }
        
        base.Dispose(disposing);
    }
    
    public void Enqueue(T item)
    {
        Items.Enqueue(item);
    }

    public bool TryBorrow(out T item)
    {
        // Dequeuing hands the item out exclusively; it comes back only through Enqueue.
        return Items.TryDequeue(out item);
    }

    
}
