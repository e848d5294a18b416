/*
 * Caches readers by file path in an MRU cache created with size 10; Get forwards to TryGet.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class DataflowPreviewSourceCache : MruCache<string, IReader>
{
    public DataflowPreviewSourceCache() : base(10)
    {
    }

    public bool Get(string filePath, out IReader reader)
    {
        return TryGet(filePath, out reader);
    }
}
