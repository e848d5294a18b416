/*
 * Hands out archives by path. Empty paths and project files get a new object on every call. Other
 * paths are opened once and held through weak references keyed without regard to case, so a live
 * archive is reused and one the garbage collector has reclaimed is reopened. Every project archive
 * shares one persistable file cache that loads flow documents. RemoveArchive drops an entry and
 * closes its archive if that archive is still alive.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    public class LorlaviaArchiveCache : IArchiveCache
    {
        private readonly ConcurrentDictionary<string, WeakReference> _Items = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        private PersistableFileCache _persistableFileCache { get; set; } = CreateCache();


        public IArchive Get(string path, bool isRunTime = false, bool isReadOnly = true, IFileContext context = null)
        {
            if (string.IsNullOrWhiteSpace(path))
                return new LorlaviaArchiveFileSystem(path, isRunTime: isRunTime, isReadOnly: isReadOnly);

            if (path.GetFileType() == FileType.SelmerelProj)
            {
                return new LorlaviaArchiveProject(path, isRunTime, isReadOnly, context) { PersistableFileCache = _persistableFileCache };
            }

            if (_Items.TryGetValue(path, out var weakReference))
            {
                if (weakReference.Target is IArchive Arc)
                    return Arc;
                // The target has been collected, so the stale entry is removed and a new archive
                // is opened below.
                _Items.TryRemove(path, out weakReference);
            }

            var ca = OpenRepository(path, isRunTime, isReadOnly, context);
            weakReference = new WeakReference(ca);
            // If another thread added this path first, TryAdd keeps that entry, and this call
            // still returns its own archive.
            _Items.TryAdd(path, weakReference);
            return ca;
        }

        internal static PersistableFileCache CreateCache()
        {
            var cache = new PersistableFileCache();
            cache.AddDocumentType(FileType.SinkFlow, FlowDocument.Load);
            return cache;
        }

        public void RemoveArchive(string repositoryPath, bool isRunTime = false)
        {
            if (!_Items.TryRemove(repositoryPath, out var value))
                return;

            var archive = (LorlaviaArchive)value.Target;
            archive?.Close();
        }

        private LorlaviaArchive OpenRepository(string repositoryPath, bool isRunTime, bool isReadOnly = false, IFileContext context = null)
        {
            return LorlaviaArchive.Create(repositoryPath, isReadonly: isReadOnly, isRunTime: isRunTime, fileContext: context);
        }
    }
}
