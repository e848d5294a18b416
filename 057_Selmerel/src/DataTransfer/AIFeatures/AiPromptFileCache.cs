/*
 * Keeps AI prompt results as XML files, one per key, inside a Cache subfolder of the configured
 * directory, behind a lock-guarded singleton. Reads go straight to disk, and a found item is
 * passed to SetResult, which writes only when no file exists yet. A file watcher and an optional
 * daily timer remove keys from the inherited _promptCache and _lastAccessTimes dictionaries, and
 * the timer also deletes the matching file.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiPromptFileCache : AiPromptCache
{
    private static AiPromptFileCache _instance;
    private static readonly object _lock = new();
    private readonly string _cacheDirectory;
    /// <summary>
    /// One day (1 day, 0 h, 0 min, 0 s), used both as the timer period and as the idle age past
    /// which entries are removed.
    /// </summary>
    private readonly TimeSpan _cacheExpiration = new(1, 0, 0, 0);

    private AiPromptFileCache() : base (null!)
    {
        throw new InvalidOperationException(Messages.SingletonConstructorError.Text);
    }

    private AiPromptFileCache(ICreatesConnection server, string cacheDirectory) : base(server)
    {
        _cacheDirectory = cacheDirectory;
        InitializeFileWatcher();
    }

    /// <summary>
    /// The constructor does not create this timer, so expiry checks run only after this call: first
    /// one day later, then once a day.
    /// </summary>
    public void StartExpirationTimer()
    {
        CacheExpirationTimer = new Timer(CheckCacheExpiration, null, _cacheExpiration, _cacheExpiration);
    }

    public override bool TryGetResult(string key, out ResultCacheItem resultCacheItem)
    {
        resultCacheItem = LoadResultItem(key);

        if (resultCacheItem != null)
        {
            // The file the item was read from exists, so this SetResult call returns without
            // rewriting it.
            SetResult(key, resultCacheItem);
            return true;
        }

        return false;
    }

    private ResultCacheItem LoadResultItem(string key)
    {
        var filePath = GetNormalizedFilePath(key);

        if (!File.Exists(filePath))
        {
            return null;
        }

        var resultItem = XmlConverter.XmlFileToClassObject<ResultCacheItem>(filePath);

        return resultItem;
    }
    
    public static AiPromptFileCache GetInstance(ICreatesConnection server, string cacheDirectory)
    {
        lock (_lock)
        {
            // Only the first call constructs the instance; later calls return it and ignore their
            // server and directory arguments.
            return _instance ??= new AiPromptFileCache(server, cacheDirectory);
        }
    }

    public override void SetResult(string key, ResultCacheItem result)
    {
        var filePath = GetNormalizedFilePath(key);
        if (FilePath.FileExists(filePath))
        {
            return;
        }

        XmlConverter.ClassObjectToXmlFile(result, filePath);
    }

    private string GetNormalizedFilePath(string key)
    {
        // For directory D and key abc this combines D, Cache and abc.cache.
        return FilePath.Combine(_cacheDirectory,"Cache", $"{key}.cache");
    }

    // Timer callback to clear cache items not used for more than a day
    private void CheckCacheExpiration(object state)
    {
        var now = DateTime.UtcNow;

        // Removing from a ConcurrentDictionary while enumerating it does not throw, so the loop
        // can evict as it goes.
        foreach (var pair in _lastAccessTimes)
        {
            if (now - pair.Value > _cacheExpiration)
            {
                _promptCache.TryRemove(pair.Key, out _);
                _lastAccessTimes.TryRemove(pair.Key, out _);
                FilePath.DeleteFile(GetNormalizedFilePath(pair.Key));
            }
        }
    }

    private void InitializeFileWatcher()
    {
        // Watches only the top level of _cacheDirectory, and only names ending in .prompt.
        var watcher = new FileSystemWatcher
        {
            Path = _cacheDirectory,
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            Filter = "*.prompt"
        };

        watcher.Changed += OnChanged;
        watcher.Created += OnChanged;
        watcher.Deleted += OnChanged;
        watcher.Renamed += OnRenamed;

        watcher.EnableRaisingEvents = true;
    }

    // Event handler for file changes
    private void OnChanged(object sender, FileSystemEventArgs e)
    {
        // The key is the file name without its extension, so a change to x.prompt evicts entry x.
        var filePath = FilePath.GetFileNameWithoutExtension(e.Name);
        _promptCache.TryRemove(filePath, out _);
        _lastAccessTimes.TryRemove(filePath, out _);
    }

    // Event handler for file renames
    private void OnRenamed(object sender, RenamedEventArgs e)
    {
        var oldFilePath = FilePath.GetFileNameWithoutExtension(e.OldName);
        _promptCache.TryRemove(oldFilePath, out _);
        _lastAccessTimes.TryRemove(oldFilePath, out _);

        var newFilePath = FilePath.GetFileNameWithoutExtension(e.Name);
        _promptCache.TryRemove(newFilePath, out _);
        _lastAccessTimes.TryRemove(newFilePath, out _);
    }
    
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            CacheExpirationTimer.Dispose();
        }
    }
}
