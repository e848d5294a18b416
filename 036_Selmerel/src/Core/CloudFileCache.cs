/*
 * Keeps three thread-safe in-memory caches keyed by the path that CloudPath.SubstitutePath
 * returns: whether a file exists, whether a directory exists, and which local temp copy stands for
 * a source file. Every public method normalizes its path that way first and treats a null or empty
 * result as a miss, so callers can pass raw paths. The existence lookups run the caller's check
 * only on a miss or an expired entry, and store the answer with a flag that is set when the main
 * thread of a non-server process wrote it. Only flagged entries expire, after five seconds.
 * Invalidation clears the existence and temp caches together and can sweep every file entry under
 * a directory prefix.
 */
using System.Collections.Concurrent;
using Selmerel.Core.Files;

namespace Selmerel.Core;

public class CloudFileCache
{
    /// <summary>
    /// Both the add and the update factory build a fresh entry stamped with the current time, so
    /// registering a path again replaces its temp path and restarts the freshness window that
    /// GetTempFile checks.
    /// </summary>
    public void AddTempFile(string originalPath, string tempPath)
    {
        var path = CloudPath.SubstitutePath(originalPath);
        if (string.IsNullOrEmpty(path)) return;

        CachedTempFiles.AddOrUpdate(path,
            _ => new CachedTempFile(tempPath, DateTimeOffset.Now),
            (_, _) => new CachedTempFile(tempPath, DateTimeOffset.Now));
    }

    public bool IsFileCached(string path)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        return !string.IsNullOrEmpty(normalizedPath) && CachedTempFiles.ContainsKey(normalizedPath);
    }
    /// <summary>
    /// Returns the cached temp path only while that file still exists and lastWriteTime is not
    /// later than the time it was cached. For example, an entry cached at T with the source written
    /// at T minus 2 seconds gives the temp path, while one written at T plus 1 second is removed
    /// and null comes back.
    /// </summary>
    public string GetTempFile(string originalPath, DateTimeOffset lastWriteTime)
    {
        var path = CloudPath.SubstitutePath(originalPath);
        if (string.IsNullOrEmpty(path)) return null;

        if (!CachedTempFiles.TryGetValue(path, out var file))
            return null;

        // If the temp file still exists and the source hasn't changed since caching, reuse the temp file
        if (File.Exists(file.TempFilePath) && lastWriteTime <= file.CachedAt)
            return file.TempFilePath;

        // Otherwise invalidate/remove
        CachedTempFiles.TryRemove(path, out _);
        return null;
    }


    public bool FileExistsCached(string path, Func<string, bool> check)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return false;

        if (FileExistsCache.TryGetValue(normalizedPath, out var cached))
        {
            // Entries not flagged as main-thread never expire here. A flagged entry cached at 0s
            // is returned at 3s but checked again at 6s, after the file, its temp mapping, the
            // same-named directory entry and all file keys starting with this path are cleared.
            if (!cached.CachedByMain || (DateTime.UtcNow - cached.CachedAt).TotalSeconds < 5)
                return cached.Value;

            // Expired - fall through to re-check
            InvalidateFile(normalizedPath);
            InvalidateDirectory(normalizedPath);
        }

        var exists = check(normalizedPath);

        // The flag is false on a server and on worker threads, so the stored entry stays until
        // something invalidates it.
        var cacheInThisThread = !JaldaLinContext.IsServer && IsMainThread();

        FileExistsCache[normalizedPath] = new(exists, DateTime.UtcNow, cacheInThisThread);
        return exists;
    }

    public async Task<bool> FileExistsCachedAsync(string path, Func<string, Task<bool>> check)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return false;

        if (FileExistsCache.TryGetValue(normalizedPath, out var cached))
        {
            if (!cached.CachedByMain || (DateTime.UtcNow - cached.CachedAt).TotalSeconds < 5)
                return cached.Value;

            InvalidateFile(normalizedPath);
            InvalidateDirectory(normalizedPath);
        }

        var exists = await check(normalizedPath);

        var cacheInThisThread = !JaldaLinContext.IsServer && IsMainThread();

        FileExistsCache[normalizedPath] = new(exists, DateTime.UtcNow, cacheInThisThread);

        return exists;
    }

    public bool DirectoryExistsCached(string path, Func<string, bool> check)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return false;

        if (DirectoryExistsCache.TryGetValue(normalizedPath, out var cached))
        {
            if (!cached.CachedByMain || (DateTime.UtcNow - cached.CachedAt).TotalSeconds < 5)
                return cached.Value;

            // Unlike the file variant, an expired directory entry removes only itself, and file
            // entries under it stay cached.
            DirectoryExistsCache.TryRemove(normalizedPath, out _);
        }

        var exists = check(normalizedPath);

        var cacheInThisThread = !JaldaLinContext.IsServer && IsMainThread();

        DirectoryExistsCache[normalizedPath] = new(exists, DateTime.UtcNow, cacheInThisThread);
        return exists;
    }

    public async Task<bool> DirectoryExistsCachedAsync(string path, Func<string, Task<bool>> check)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return false;

        if (DirectoryExistsCache.TryGetValue(normalizedPath, out var cached))
        {
            if (!cached.CachedByMain || (DateTime.UtcNow - cached.CachedAt).TotalSeconds < 5)
                return cached.Value;

            DirectoryExistsCache.TryRemove(normalizedPath, out _);
        }

        var exists = await check(normalizedPath);

        var cacheInThisThread = !JaldaLinContext.IsServer && IsMainThread();

        DirectoryExistsCache[normalizedPath] = new(exists, DateTime.UtcNow, cacheInThisThread);
        return exists;
    }

    /// <summary>
    /// Also drops any temp-file mapping for the path, so a following GetTempFile misses.
    /// </summary>
    public void InvalidateFile(string path)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return;

        FileExistsCache.TryRemove(normalizedPath, out _);
        CachedTempFiles.TryRemove(normalizedPath, out _);
    }

    public void InvalidateFile(ContainerAndPath path, IFSConnection connection)
    {
        var fullPath = GetFullPath(path, connection);
        InvalidateFile(fullPath);
    }

    public void InvalidateDirectory(string path, bool invalidateFiles = true)
    {
        var normalizedPath = CloudPath.SubstitutePath(path);
        if (string.IsNullOrEmpty(normalizedPath)) return;
        if (normalizedPath.Contains("Current Directory")) 
            Console.WriteLine("Invalidating directory " + normalizedPath);

        // Ensure directory paths end without trailing slash for consistent matching
        normalizedPath = normalizedPath.TrimEnd(Path.DirectorySeparatorChar);

        DirectoryExistsCache.TryRemove( normalizedPath, out _);

        if (!invalidateFiles) return;

        // Also invalidate file check results for files in this directory.
        foreach (var filePath in FileExistsCache.Keys)
        {
            // ConcurrentDictionary.Keys returns a snapshot, so removing entries inside this loop
            // does not disturb the enumeration.
            if (filePath.StartsWith(normalizedPath))
                InvalidateFile(filePath);
        }
    }

    /// <summary>
    /// Invalidates the parent directory of the given item, not the item itself, by taking the
    /// directory name of its full path.
    /// </summary>
    public void InvalidateDirectory(ContainerAndPath path, IFSConnection connection, bool invalidateFiles = true)
    {
        var fullPath = GetFullPath(path, connection);
        var dir = CloudPath.GetDirectoryName(fullPath);                 
        InvalidateDirectory(dir, invalidateFiles);
    }

    /// <summary>
    /// Uses the platform form of the path when conversion succeeds, otherwise the raw path. It
    /// replaces every occurrence of the connection root between two separators with a single
    /// separator, then combines the result with the protocol prefix and the shared connection name.
    /// With root data and separator /, /x/data/f.txt becomes /x/f.txt before combining.
    /// </summary>
    private static string GetFullPath(ContainerAndPath path, IFSConnection connection)
    {
        var converted = CloudPath.ConvertToPlatformPath(path.FullPath);
        var fullPath = converted ?? path.FullPath;

        fullPath = fullPath.Replace(Path.DirectorySeparatorChar + connection.ConnectInfo.RootPath + Path.DirectorySeparatorChar,
            $"{Path.DirectorySeparatorChar}");

        return FilePath.Combine([UriPath.STR_Prot_Cp, connection.SharedConnectionName, fullPath]);
    }

    private static bool IsMainThread()
    {
        return Thread.CurrentThread == JaldaLinContext.MainThread;
    }

    // Cached: path -> (exists, cache_time)
    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, ItemExistsCacheEntry>
        FileExistsCache = new();

    // Cached: path -> (exists, cache_time)
    private readonly System.Collections.Concurrent.ConcurrentDictionary<string, ItemExistsCacheEntry>
        DirectoryExistsCache = new();

    // Cached: original_path -> temp_path
    private readonly ConcurrentDictionary<string, CachedTempFile> CachedTempFiles = new();

    /// <summary>
    /// CachedByMain decides expiry: true applies the five-second limit, false keeps the value until
    /// it is invalidated.
    /// </summary>
    private record ItemExistsCacheEntry(bool Value, DateTime CachedAt, bool CachedByMain);
    private record CachedTempFile(string TempFilePath, DateTimeOffset CachedAt);
}
