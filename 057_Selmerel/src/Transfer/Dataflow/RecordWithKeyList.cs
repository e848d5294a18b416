/*
 * Two in-memory collections gather records with a sort key built by a KeyComparer and hand them
 * back ordered by that key. RecordWithKeyList keeps the record objects themselves.
 * RecordDataWithKeyList keeps only their serialized bytes and rebuilds each record with the meta
 * object when ordering.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal interface IOrderedRecords
{
    IEnumerable<RecordWithKey> GetOrderedRecords();

    void Add(RecordObject obj);
}

internal class RecordWithKeyList : List<RecordWithKey>, IOrderedRecords
{
    private readonly IMetaObject Meta;
    private readonly KeyComparer Comparer;
    private readonly object _Locker = new object();

    public RecordWithKeyList(IMetaObject meta, KeyComparer comparer)
    {
        Meta = meta;
        Comparer = comparer;
    }

    public IEnumerable<RecordWithKey> GetOrderedRecords()
    {
        // Sorting happens when the result is enumerated, without taking the lock used by Add.
        return this.OrderBy((RecordWithKey item) =>
        {
            return item.Key;
        }, Comparer);
    }

    public void Add(RecordObject obj)
    {
        lock (_Locker)
        {
            Add(new RecordWithKey
            {
                Record = obj,
                Key = Comparer.BuildKey(obj)
            });
        }
    }
}

internal class RecordDataWithKeyList : List<RecordDataWithKey>, IOrderedRecords
{
    private readonly IMetaObject Meta;
    private readonly KeyComparer Comparer;
    private readonly object _Locker = new object();

    public RecordDataWithKeyList(IMetaObject meta, KeyComparer comparer)
    {
        Meta = meta;
        Comparer = comparer;
    }

    public void Add(RecordObject obj)
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding))
        {
            obj.WriteData(writer);
            writer.Flush();

            // Serialization and key building run outside the lock; only the list insertion is
            // serialized.
            var key = Comparer.BuildKey(obj);
            lock (_Locker)
            {
                Add(new RecordDataWithKey
                {
                    Key = key,
                    Data = stream.ToArray(),
                });
            }
        }
    }

    public IEnumerable<RecordWithKey> GetOrderedRecords()
    {
        // Each stored blob is deserialized before sorting, so every call rebuilds all records.
        return this.Select(item => item.GetRecordAndKey(Meta))
                   .OrderBy(item => item.Key, Comparer);
    }
}
