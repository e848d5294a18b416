/*
 * Buffers records in a list in arrival order and sorts only on request: GetOrderedRecords builds a
 * key for each record and orders lazily by the comparer, so the sort runs again each time the
 * result is enumerated. Add takes the lock; Count and enumeration do not.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class SortedCollection(IMetaObject meta, KeyComparer comparer)
    : ProcessorBase, IOrderedRecords, IEnumerable<RecordObject>
{
    private KeyComparer Comparer=comparer;
    private readonly object _Locker = new();
    private readonly IMetaObject Meta = meta;
    private readonly List<RecordObject> Records = [];

    public void Add(RecordObject obj)
    {
        lock (_Locker)
        {
            Records.Add(obj);
        }
    }

    public int Count => Records.Count;

    public IEnumerable<RecordWithKey> GetOrderedRecords()
    {
        return Records
            .Select(item => new RecordWithKey {Record = item, Key = Comparer.BuildKey(item)})
            .OrderBy(item => item.Key, Comparer);
    }

    public IEnumerator<RecordObject> GetEnumerator() => Records.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
