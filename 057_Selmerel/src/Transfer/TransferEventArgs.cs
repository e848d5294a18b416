/*
 * Reports the progress of a transfer as the sender plus the number of records it has processed.
 */
namespace Selmerel.Transfer;

[Serializable]
public class TransferEventArgs : EventArgs
{
    public int RecordsProcessed;
    public object Sender;

    public TransferEventArgs(object sender, int recordsProcessed)
    {
        Sender = sender;
        RecordsProcessed = recordsProcessed;
    }
}
