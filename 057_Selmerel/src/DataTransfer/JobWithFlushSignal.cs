/*
 * Pairs a queued job with a completion source that carries a long result for whoever waits on the
 * job's flush.
 */
using Selmerel.Transfer.Server;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer;

internal class JobWithFlushSignal
{
    public JobWithFlushSignal(JobQueueItem item)
    {
        Item = item;
        // Continuations run asynchronously, so the code that completes the signal does not run the
        // waiters' code inline.
        FlushSignal = new TaskCompletionSource<long>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public JobQueueItem Item { get; }
    public TaskCompletionSource<long> FlushSignal { get; }
}
