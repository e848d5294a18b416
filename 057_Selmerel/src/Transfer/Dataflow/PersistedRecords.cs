using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Sorts more records than fit in memory: records are kept serialised, each full run of them is
/// sorted and written to a temp file, and the ordered records are read back by merging the runs.
/// </summary>
internal class PersistedRecords : ProcessorBase, IOrderedRecords
{
    /// <summary>
    /// Records held in memory before a sorted run is written to disk.
    /// </summary>
    private const int RunSize = 50_000;

    private readonly IMetaObject Meta;
    private readonly KeyComparer Comparer;
    private readonly object _Locker = new();
    private readonly List<RecordDataWithKey> Buffer = [];
    private readonly List<string> RunFiles = [];

    public PersistedRecords(IMetaObject meta, KeyComparer comparer, IFlowRuntimeContext context)
        : base(meta?.Name)
    {
        Meta = meta;
        Comparer = comparer;
        Context = context;
    }

    public void Add(RecordObject obj)
    {
        var item = Serialize(obj);

        lock (_Locker)
        {
            Buffer.Add(item);

            if (Buffer.Count >= RunSize)
                WriteRun();
        }
    }

    /// <summary>
    /// Merges the runs on disk with the records still in memory; records with equal keys keep
    /// the order in which they were added.
    /// </summary>
    public IEnumerable<RecordWithKey> GetOrderedRecords()
    {
        lock (_Locker)
        {
            if (RunFiles.Count == 0)
                return Buffer.Select(item => item.GetRecordAndKey(Meta)).OrderBy(item => item.Key, Comparer).ToList();

            if (Buffer.Count > 0)
                WriteRun();
        }

        return Merge();
    }

    private RecordDataWithKey Serialize(RecordObject obj)
    {
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
        obj.WriteData(writer);
        writer.Flush();

        return new RecordDataWithKey { Key = Comparer.BuildKey(obj), Data = stream.ToArray() };
    }

    /// <summary>
    /// Sorts the buffered records and writes them to a new run file, each as its length and
    /// bytes.
    /// </summary>
    private void WriteRun()
    {
        var path = GetTempFileName("sort", ".run") ?? Path.GetTempFileName();
        var ordered = Buffer.Select((item, index) => (item, index))
                            .OrderBy(pair => pair.item.Key, Comparer)
                            .ThenBy(pair => pair.index);

        using (var stream = CreateWriteStream(path))
        using (var writer = new BinaryWriter(stream))
        {
            foreach (var (item, _) in ordered)
            {
                writer.Write(item.Data.Length);
                writer.Write(item.Data);
            }
        }

        RunFiles.Add(path);
        Buffer.Clear();
    }

    private IEnumerable<RecordWithKey> Merge()
    {
        var readers = RunFiles.Select(path => new BinaryReader(CreateReadStream(path))).ToList();
        try
        {
            // One current record per run; the smallest key goes first, and on equal keys the
            // earlier run, so the merge is stable.
            var heads = readers.Select(ReadNext).ToList();

            while (true)
            {
                var best = -1;
                for (var i = 0; i < heads.Count; i++)
                {
                    if (heads[i] == null)
                        continue;

                    if (best < 0 || Comparer.Compare(heads[i].Value.Key, heads[best].Value.Key) < 0)
                        best = i;
                }

                if (best < 0)
                    yield break;

                yield return heads[best].Value;
                heads[best] = ReadNext(readers[best]);
            }
        }
        finally
        {
            readers.ForEach(reader => reader.Dispose());
        }
    }

    private RecordWithKey? ReadNext(BinaryReader reader)
    {
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
            return null;

        var length = reader.ReadInt32();
        var data = reader.ReadBytes(length);
        var record = new RecordDataWithKey { Data = data }.GetRecord(Meta);

        return new RecordWithKey { Record = record, Key = Comparer.BuildKey(record) };
    }

    private void DeleteRuns()
    {
        lock (_Locker)
        {
            foreach (var path in RunFiles)
                CallWithExceptionSuppress(() => File.Delete(path));

            RunFiles.Clear();
            Buffer.Clear();
        }
    }

    protected override void OnClose()
    {
        DeleteRuns();
        base.OnClose();
    }

    protected override void OnTerminate()
    {
        DeleteRuns();
        base.OnTerminate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            DeleteRuns();

        base.Dispose(disposing);
    }
}
