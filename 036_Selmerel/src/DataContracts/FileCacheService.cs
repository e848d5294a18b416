/*
 * Keeps cache entries and counters as text files in one directory, each named after its key with
 * ".cache" added. Values are serialised with Newtonsoft JSON unless a converter is passed in. An
 * entry expires by its file's last write time: a read made after the TTL (30 minutes by default)
 * deletes the file and reports a miss. The counter methods wait on one static semaphore, so their
 * read-then-write steps don't interleave anywhere in the process. The plain get, set and remove
 * methods don't take that semaphore.
 */
using System;
using Newtonsoft.Json;
#pragma warning disable CS8625

namespace Selmerel.DataContracts;

using System.IO;
using System.Threading;
using System.Threading.Tasks;

public class FileCacheService : ICacheService
{
    private readonly string _cacheDirectory;
    /// <summary>
    /// Used whenever no TTL is passed; GetAsync never passes one.
    /// </summary>
    private const int DefaultExpiryMinutes = 30;
    /// <summary>
    /// Static with a count of 1, so it acts as a single lock across every instance and directory in
    /// the process.
    /// </summary>
    private static readonly SemaphoreSlim FileLock = new(1, 1);

    /// <summary>
    /// Creates the directory up front so that later writes don't fail on a missing folder.
    /// </summary>
    public FileCacheService(string cacheDirectory)
    {
        _cacheDirectory = cacheDirectory;
        if (!Directory.Exists(_cacheDirectory))
        {
            Directory.CreateDirectory(_cacheDirectory);
        }
    }

    /// <summary>
    /// The key is put into the file name unchanged, so it must be valid as a file name.
    /// </summary>
    private string GetCacheFilePath(string key) => Path.Combine(_cacheDirectory, key + ".cache");

    /// <summary>
    /// A missing file counts as expired. Otherwise the last write time is compared with now minus
    /// the TTL, both in local time. With the 30-minute default, a file written at 10:00 is expired
    /// once now is past 10:30, and this method deletes it, so the check has a side effect.
    /// </summary>
    private bool IsCacheExpired(string filePath, TimeSpan? ttl)
    {
        if (!File.Exists(filePath))
        {
            return true;
        }

        var fileInfo = new FileInfo(filePath);
        var expired = fileInfo.LastWriteTime < DateTime.Now.Subtract(ttl ?? TimeSpan.FromMinutes(DefaultExpiryMinutes));

        if (expired)
            File.Delete(filePath);


        return expired;
    }

    public async Task<T?> GetAsync<T>(string key, Func<string, T> convertToObject = null, CancellationToken cancellationToken = default) where T : class
    {
        var filePath = GetCacheFilePath(key);
        // No TTL is passed, so plain reads always use the 30-minute default, whatever ttl
        // GetOrAddAsync was given for the same key.
        if (IsCacheExpired(filePath,null) || !File.Exists(filePath))
        {
            return null;
        }
        var content = await File.ReadAllTextAsync(filePath,cancellationToken);
        // A custom converter replaces JSON deserialisation entirely and receives the raw file
        // text.
        return convertToObject == null ? JsonConvert.DeserializeObject<T>(content) : convertToObject(content);
    }

    /// <summary>
    /// Overwrites the whole file. The new write time restarts the entry's expiry clock.
    /// </summary>
    public async Task SetAsync<T>(string key, T value, Func<object, string> convertToString = null, CancellationToken cancellationToken = default) where T : class
    {
        ArgumentNullException.ThrowIfNull(value);

        var filePath = GetCacheFilePath(key);
        // The converter receives the value typed as object.
        var content = convertToString == null ? JsonConvert.SerializeObject(value) : convertToString(value);
        await File.WriteAllTextAsync(filePath, content, cancellationToken);
    }

    /// <summary>
    /// Deletes at once and returns a completed task. A missing file is not an error.
    /// </summary>
    public Task RemoveAsync(string key, CancellationToken cancellationToken = default)
    {
        var filePath = GetCacheFilePath(key);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// On a miss (file absent, or older than ttl or the default) this calls the factory, writes its
    /// value as JSON and returns it. On a hit it reads the file back as JSON.
    /// </summary>
    public async Task<T> GetOrAddAsync<T>(string key, Func<T> addValueFactory, TimeSpan? ttl = null, CancellationToken cancellationToken = default) where T : class
    {
        var filePath = GetCacheFilePath(key);
        if (IsCacheExpired(filePath, ttl) || !File.Exists(filePath))
        {
            var value = addValueFactory();
            // No converter is passed, so the file is JSON and matches the JSON read on the hit
            // path.
            await SetAsync(key, value, cancellationToken: cancellationToken);
            return value;
        }

        var cachedContent = await File.ReadAllTextAsync(filePath, cancellationToken);
        return JsonConvert.DeserializeObject<T>(cachedContent);
    }

    public async Task<long> IncrementAsync(string key, CancellationToken cancellationToken = default)
    {
        return await UpdateCounterAsync(key, 1, cancellationToken);
    }

    public async Task<long> DecrementAsync(string key, CancellationToken cancellationToken = default)
    {
        return await UpdateCounterAsync(key, -1, cancellationToken);
    }

    /// <summary>
    /// Counters are plain decimal text in the same kind of file as entries. Under the lock this
    /// reads the current value, adds delta and writes the result back. A missing file, or text
    /// TryParse rejects, counts as 0. Example: a file holding "41" with delta -1 is rewritten as
    /// "40", and 40 is returned.
    /// </summary>
    private async Task<long> UpdateCounterAsync(string key, int delta, CancellationToken cancellationToken)
    {
        var filePath = GetCacheFilePath(key);

        // The wait comes before the try, so a cancelled wait throws without reaching the finally.
        // Release therefore only runs after the semaphore was really taken.
        await FileLock.WaitAsync(cancellationToken);
        try
        {
            long currentValue = 0;

            if (File.Exists(filePath))
            {
                var fileContent = await File.ReadAllTextAsync(filePath, cancellationToken);
                long.TryParse(fileContent, out currentValue);
            }

            var updatedValue = currentValue + delta;
            await File.WriteAllTextAsync(filePath, updatedValue.ToString(), cancellationToken);

            return updatedValue;
        }
        finally
        {
            FileLock.Release();
        }
    }

    /// <summary>
    /// Deletes every file in the directory, counters included. Any exception stops the loop at that
    /// file and is written to the console instead of being thrown.
    /// </summary>
    public void ClearAll()
    {
        try
        {
            var directory = Directory.GetFiles(_cacheDirectory);

            foreach (var filePath in directory)
            {
                File.Delete(filePath);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Reports 0 for a missing file or non-numeric text. It holds the lock so it can't run between
    /// another counter method's read and write.
    /// </summary>
    public async Task<long> GetCounterValueAsync(string key, CancellationToken cancellationToken = default)
    {
        var filePath = GetCacheFilePath(key);

        await FileLock.WaitAsync(cancellationToken);
        try
        {
            if (!File.Exists(filePath))
            {
                return 0L;
            }
            var fileContent = await File.ReadAllTextAsync(filePath, cancellationToken);
            return long.TryParse(fileContent, out var currentValue) ? currentValue : 0L;
        }
        finally
        {
            FileLock.Release();
        }
    }

    /// <summary>
    /// Writes "0" instead of deleting, so the file exists afterwards even if it was missing before.
    /// </summary>
    public async Task SetCounterToZeroAsync(string key, CancellationToken cancellationToken = default)
    {
        var filePath = GetCacheFilePath(key);

        await FileLock.WaitAsync(cancellationToken);
        try
        {
            await File.WriteAllTextAsync(filePath, 0.ToString(), cancellationToken);
        }
        finally
        {
            FileLock.Release();
        }
    }

    /// <summary>
    /// The check and the increment happen under the one lock, so two callers can't both pass the
    /// limit from the same value. Example with maxLimit 3: a file holding "2" becomes "3" and true
    /// is returned; the next call sees 3 and returns false without writing. No token is taken, so
    /// the wait can't be cancelled.
    /// </summary>
    public async Task<bool> TryIncrementIfBelowLimitAsync(string key, int maxLimit)
    {
        var filePath = GetCacheFilePath(key);
        await FileLock.WaitAsync();
        try
        {
            long currentValue = 0;
            if (File.Exists(filePath))
            {
                var fileContent = await File.ReadAllTextAsync(filePath);
                long.TryParse(fileContent, out currentValue);
            }

            if (currentValue < maxLimit)
            {
                currentValue++;
                await File.WriteAllTextAsync(filePath, currentValue.ToString());
                return true;
            }
            return false;
        }
        finally
        {
            FileLock.Release();
        }
    }
}
