/*
 * Carries what a session cache needs to store a reader's output: the action, the reader and the
 * target file, which defaults to a new temporary file with the "cache" prefix.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ReaderProperties 
    {
        private const string TempCacheFilePrefix = "cache";
        public FlowDocumentItemAction Action { get; }
        public IReader Reader { get; } 
        public string CacheFilePath { get; } 

        public ReaderProperties(FlowDocumentItemAction action, IReader reader, string cacheFilePath=null) 
        {
            Action = action;
            Reader = reader;
            CacheFilePath = cacheFilePath ?? TempFileManager
                .GetTempFileName(TempCacheFilePrefix);
        }
    }
}
