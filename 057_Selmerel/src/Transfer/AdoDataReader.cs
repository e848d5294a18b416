/*
 * Feeds an ADO-style record reader from a serialized binary record file. The constructor opens a
 * BinaryRecordReader over the file, and each Read pulls the next RecordObject from it. Only the
 * layout fields picked by fieldIndexes are exposed.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class AdoDataReader : AdoRecordReader
{
    private readonly BaseReader Reader;

    public AdoDataReader(string filePath, DbLayout layout, IDbProvider provider, int[] fieldIndexes,
        bool deleteOnClose, IFlowRuntimeContext context)
        : base(layout, provider, fieldIndexes)
    {
        Reader = new BinaryRecordReader(filePath, layout, deleteFileWhenDone: deleteOnClose, context);
        Reader.Open();
    }

    protected override RecordObject GetNextRecord() => Reader.Read();

    public override void Close()
    {
        base.Close();
        Reader?.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Reader?.Close();
        }
        base.Dispose(disposing);
    }
}
