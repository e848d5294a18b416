/*
 * Pairs a serialized record with its key and rebuilds a RecordObject by reading the bytes,
 * attaching the given metadata; null data is read as an empty stream.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class RecordDataWithKey
{
    public byte[] Data;
    public ObjectKey Key;

    public RecordObject GetRecord(IMetaObject meta)
    {
        using var stream = new MemoryStream(Data ?? Array.Empty<byte>());
        using var reader = new BinaryReader(stream);
        return new RecordObject(reader) {Meta = meta};
    }

    public RecordWithKey GetRecordAndKey(IMetaObject meta)
    {
        return new RecordWithKey {Key = Key, Record = GetRecord(meta)};
    }
}
