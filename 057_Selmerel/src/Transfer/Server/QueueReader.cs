/*
 * Wraps a single TransferTask, fixed at construction, as event data.
 */
namespace Selmerel.Transfer.Server;

internal class RecordEventArgs
{
    public RecordEventArgs(TransferTask recordList)
    {
        TransferTask = recordList;
    }

    public TransferTask TransferTask { get; }
}
