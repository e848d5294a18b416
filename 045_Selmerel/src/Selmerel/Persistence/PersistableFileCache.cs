/*
 * Caches loaded persistable documents, choosing how to load each file from a table of loaders
 * keyed by file type. The constructor sets the cache limits to 100 entries and 30 minutes.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Persistence;

public class PersistableFileCache : CacheWithFileTimestamp<PersistableBase>, IPersistableFileCache
{
    private readonly ConcurrentDictionary<FileType, Func<string, IArchive, IFileContext, PersistableBase>> _loaders =
        new ConcurrentDictionary<FileType, Func<string, IArchive, IFileContext, PersistableBase>>();

    public PersistableFileCache()
    {
        MaximumCapacity = 100;
        MaximumCacheTime = TimeSpan.FromMinutes(30);
    }

    public void AddDocumentType(FileType fileType, Func<string, IArchive, IFileContext, PersistableBase> loader)
    {
        AddLoader(fileType, loader);
    }

    private void AddLoader(FileType fileType, Func<string, IArchive, IFileContext, PersistableBase> loader)
    {
        // Registering the same type again replaces its earlier loader.
        _loaders[fileType] = loader;
    }

    protected override PersistableBase Load(string key, IArchive archive, IFileContext context)
    {
        // First loads and reloads share one path, so a registered loader serves both.
        return Reload(key, archive, context);
    }

    protected override PersistableBase Reload(string filePath, IArchive archive, IFileContext context)
    {
        var fileType = filePath.GetFileType();
        if (_loaders.TryGetValue(fileType, out var loader))
        {
            return loader(filePath, archive, context);
        }

        // A path whose file type has no registered loader throws here.
        throw new InvalidOperationException($"No loader found for file type {fileType}");
    }
}
