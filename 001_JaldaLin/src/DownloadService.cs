/*
 * Keeps a lock-guarded list of downloads and raises CollectionChanged after each add or remove.
 * Subclasses enqueue files through AddFile and do the real work in the OnStart and OnAbort hooks,
 * which receive the file already cast to T. Readers get copies of the list, so callers never
 * enumerate the live list while it is changed.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

namespace JaldaLin
{
    public class DownloadService<T> : IDownloadServiceBase where T : DownloadFile
    {
        protected DownloadService()
        {
            _queue = new List<IDownloadFile>();
        }

        private readonly IList<IDownloadFile> _queue;

        public IEnumerable<IDownloadFile> Queue
        {
            get
            {
                lock (_queue)
                {
                    // The copy is taken under the lock, so callers and AbortAll can enumerate it
                    // while files are added or removed.
                    return _queue.ToList();
                }
            }
        }

        /// <summary>
        /// Gives each queued file the DestinationPath stored under its Url in map; map needs an
        /// entry for every queued Url, since the indexer throws KeyNotFoundException otherwise.
        /// </summary>
        public void UpdateRestoredFiles(IDictionary<string, string> map)
        {
            foreach (var file in _queue)
            {
                if (!string.IsNullOrEmpty(file.DestinationPath))
                {
                    Debugger.Break();
                }
                var url = file.Url;
                if (!map.ContainsKey(url))
                {
                    Debugger.Break();
                }

                file.DestinationPath = map[url];
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged(NotifyCollectionChangedAction action, IDownloadFile file)
        {
            // The sender is a fresh snapshot of the queue, and this runs after the lock is
            // released, so handlers may call back into the service.
            CollectionChanged?.Invoke(Queue, new NotifyCollectionChangedEventArgs(action, file));
        }

        protected void AddFile(IDownloadFile file)
        {
            lock (_queue)
            {
                _queue.Add(file);
            }
            OnCollectionChanged(NotifyCollectionChangedAction.Add, file);
        }

        public void RemoveFile(IDownloadFile file)
        {
            lock (_queue)
            {
                _queue.Remove(file);
            }
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, file);
        }

        /// <summary>
        /// The file must be a T, or the cast throws InvalidCastException. Setting CANCELED first
        /// raises DownloadEnded (unless it was already CANCELED), then the subclass hook runs, then
        /// removal raises a Remove notification.
        /// </summary>
        public void Abort(IDownloadFile file)
        {
            var f = (T)file;
            f.Status = DownloadFileStatus.CANCELED;
            OnAbort(f);
            RemoveFile(file);
        }

        protected virtual void OnAbort(T file)
        {
        }

        public void AbortAll()
        {
            // Enumerates a snapshot, because each Abort removes the file from the underlying list.
            foreach (var each in Queue)
            {
                Abort(each);
            }
        }

        public void Start(IDownloadFile file)
        {
            var f = (T)file;
            OnStart(f);
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool Paused { get; set; }

        protected virtual void OnStart(T file)
        {
        }
    }
}
