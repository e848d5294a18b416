using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Reads only the rows that changed since the last run. The rows come sorted by the incremental
/// key fields and are merged with the key-hash file the previous run left: a new key is an insert,
/// a changed hash an update, and a saved key no longer read a delete; unchanged rows are not
/// returned. The keys read are written to a new hash file, which replaces the old one on close. A
/// full load ignores the old file, and a terminated read keeps it.
/// </summary>
internal class IncrementalHashReader : DbReader
{
    private readonly DbLayout _Layout;
    private readonly int[] _KeyIndexes;
    private readonly KeyComparer _Comparer;
    private RecordHashFileReader _HashReader;
    private RecordHashFileWriter _HashWriter;

    /// <summary>
    /// A row held back while the saved keys that sort before it are returned as deletes.
    /// </summary>
    private RecordObject _PendingRecord;

    public IncrementalHashReader(DbLayout layout, IFlowRuntimeContext context)
        : base(layout, context, null)
    {
        _Layout = layout;
        _KeyIndexes = layout.ReaderOptions.IncrementalTransferIndexes;
        _Comparer = KeyComparer.Create(_KeyIndexes, true, null, -1);
    }

    private string HashFilePath => _Layout.ReaderOptions.IncrementalTransferFilePath?.UncPath;

    protected override void OnInitialize()
    {
        base.OnInitialize();

        try
        {
            if (FilePath.FileExists(HashFilePath, Context?.DocumentContext) && !_Layout.ReaderOptions.PerformFullLoad)
            {
                _HashReader = new RecordHashFileReader(HashFilePath, _Layout, _KeyIndexes, Context.IsPreviewing)
                {
                    Context = Context
                };
                _HashReader.UnhandledException += (_, info) => RaiseUnhandledException(info);
                _HashReader.ValidateHashFile(HashFilePath);
                _HashReader.Initialize();
            }

            // A preview keeps no hash file, so the next real run still sees every change.
            _HashWriter = Context.IsPreviewing
                ? new NullHashWriter(_Layout, _KeyIndexes, HashFilePath) { Context = Context }
                : new RecordHashFileWriterWithRollback(_Layout, _KeyIndexes, HashFilePath) { Context = Context };
            _HashWriter.UnhandledException += (_, info) => RaiseUnhandledException(info);
            _HashWriter.Initialize();
        }
        catch (Exception ex)
        {
            throw new ReaderException(ex.Message, ex);
        }
    }

    protected override RecordObject ReadNextRecord()
    {
        while (true)
        {
            var record = _PendingRecord ?? base.ReadNextRecord();
            _PendingRecord = null;

            // Once the rows are read, the saved keys left over were deleted at the source.
            if (record == null)
            {
                var leftKey = _HashReader?.GetNextKey();
                return leftKey == null ? null : BuildDeleteRecord(leftKey);
            }

            var hashKey = _HashReader?.PeekNextKey();
            if (hashKey == null)
            {
                return Release(record, WriteStrategyAction.Insert, new RecordHashKey(record, _KeyIndexes, -1));
            }

            int result;
            try
            {
                result = _Comparer.Compare(hashKey, record);
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorDuringComparisonOfIncomingDataWithTheSavedDataSet_DataFieldsOrTypesMayHaveChangedAfterTheSavedDataSetWasCreated_P0.Text, ex.Message), ex);
            }

            if (result < 0)
            {
                _PendingRecord = record;
                return BuildDeleteRecord(_HashReader.GetNextKey());
            }

            if (result > 0)
            {
                return Release(record, WriteStrategyAction.Insert, new RecordHashKey(record, _KeyIndexes, -1));
            }

            hashKey = _HashReader.GetNextKey();
            var hash = Record.ComputeHash(record);
            var unchanged = Record.HashesEqual(hashKey.Hash, hash);

            // The saved key keeps its place in the new file either way, with this run's hash.
            hashKey.Hash = hash;
            _HashWriter.WriteKeyData(hashKey);

            if (!unchanged)
            {
                record.WriteStrategyAction = WriteStrategyAction.Update;
                return record;
            }
        }
    }

    private RecordObject Release(RecordObject record, WriteStrategyAction action, RecordHashKey key)
    {
        key.Hash ??= Record.ComputeHash(record);
        _HashWriter.WriteKeyData(key);
        record.WriteStrategyAction = action;
        return record;
    }

    /// <summary>
    /// A delete carries only the key values of the saved key, and its key drops out of the new
    /// hash file.
    /// </summary>
    private RecordObject BuildDeleteRecord(RecordHashKey key)
    {
        var record = new Record(_Layout);
        var i = 0;
        foreach (var keyIndex in _KeyIndexes)
        {
            record[keyIndex] = key.KeyValues[i++];
        }

        record.WriteStrategyAction = WriteStrategyAction.Delete;
        return record;
    }

    protected override void OnClose()
    {
        try
        {
            _HashReader?.Close();
            _HashWriter?.Close();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        base.OnClose();
    }

    protected override void OnTerminate()
    {
        try
        {
            _HashReader?.Close();
            _HashWriter?.Terminate();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        base.OnTerminate();
    }
}
