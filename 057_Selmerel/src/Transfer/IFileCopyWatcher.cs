/*
 * Watches file copies: files are queued with Enqueue, watching begins with Start, and
 * FileCopyCompleted fires with a PendingFileDrop.
 */
using System;
using Selmerel.Scheduler;

namespace Selmerel.Transfer
{
    public interface IFileCopyWatcher : IDisposable, IAsyncDisposable
    {
        event Action<PendingFileDrop> FileCopyCompleted;

        bool Enqueue(PendingFileDrop file);

        void Start();
    }
}
