namespace Selmerel.Core;

public interface IPersistableFileCache
{
    /// <summary>
    /// Registers a loader per file type; lookups through the indexer need a loader registered for
    /// that type.
    /// </summary>
    void AddDocumentType(FileType fileType, Func<string, IArchive, IFileContext, PersistableBase> loader);

    /// <summary>
    /// Resolving a key may load the file through the registered loader.
    /// </summary>
    PersistableBase this[string key, IArchive archive, IFileContext context] { get; }

    /// <summary>
    /// The maximum file content stream capacity of the cache. 
    /// If the total file capacity of loaded files exceeds this limit, the oldest cache files will be discarded.
    /// </summary>
    int MaximumCapacity { get; }
}
