/*
 * Download queue contract: queued files, collection change events, start, abort and pause, and
 * remapping of restored files through a string dictionary.
 */
using System.Collections.Specialized;

namespace JaldaLin
{
    public interface IDownloadServiceBase
    {
        IEnumerable<IDownloadFile> Queue { get; }
        event NotifyCollectionChangedEventHandler CollectionChanged;

        void UpdateRestoredFiles(IDictionary<string, string> map);
        void Abort(IDownloadFile file);
        void AbortAll();
        void Start(IDownloadFile file);
        bool Paused { get; set; }
    }
}
