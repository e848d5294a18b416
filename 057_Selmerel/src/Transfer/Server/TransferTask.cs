namespace Selmerel.Transfer.Server;

/// <summary>
/// One unit of work in a transfer pipeline: the source records read for it and the destination
/// records built from them.
/// </summary>
public class TransferTask
{
    public RecordList Source { get; } = new RecordList();

    public RecordList Destination { get; } = new RecordList();
}
