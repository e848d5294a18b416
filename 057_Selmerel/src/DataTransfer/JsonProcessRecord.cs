/*
 * Merges all records in the collection into one: a new root whose single child meta is the first
 * record's meta, with every record added under that child. An empty collection gives null.
 */
using Selmerel.Transfer;
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public static class JsonProcessRecord
{
    public static RecordObject ProcessRecords(BlockingCollection<RecordObject> records)
    {
        var newRecord = records.FirstOrDefault();

        if (newRecord == null)
            return null;

        var m = newRecord.Meta.CreateMetaObject();
        var root = new MetaObject(m.Name);
        root.AddChildMeta(m, m.Name);

        newRecord = new RecordObject(root);
        records.ForEach(x => newRecord.Children[0].Add(x));

        return newRecord;
    }
}
