/*
 * Buffers incoming records in a bulk-load container and sends each filled container to the
 * database through the subclass's SendDataToDatabase. When a container reaches BatchSize records,
 * or BatchLimitReached is true, it is swapped for a new one under a write lock and placed on a
 * bounded queue. A background thread started in OnInitialize takes containers from that queue and
 * loads them. When BulkInsertBatchSize is Int32.MaxValue no thread is started, and
 * OnCompleteWriting drains the queue on the calling thread. OnCompleteWriting queues the last
 * container, closes the queue and then waits for loading to finish.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal abstract class DbWriterCommandBulkLoadWithFile : DbWriterCommandBase
{
    /// <summary>
    /// Execute holds the read side while writing into BulkLoadData, and ManageLoadFile holds the
    /// write side while replacing it. A swap therefore waits until no write into the old container
    /// is still in progress.
    /// </summary>
    private readonly ReaderWriterLockSlim _ReaderWriterLock = new ReaderWriterLockSlim();
    /// <summary>
    /// Capacity 5: once five containers are waiting, Add blocks the producing thread until the
    /// database thread catches up.
    /// </summary>
    private readonly BlockingCollection<IBulkLoadDataContainer> FilesToWrite = new BlockingCollection<IBulkLoadDataContainer>(5);
    /// <summary>
    /// Set only in the consumer's finally block, so OnCompleteWriting can poll it to know that
    /// loading has ended, whether it succeeded, was cancelled or failed.
    /// </summary>
    private bool _DbWriteDone;

    /// <summary>
    /// Built once in OnInitialize from the layout, keeping the fields that the writer reports as
    /// writeable.
    /// </summary>
    protected Selmerel.Core.BulkInsertConfigTableColumnCollection ConfigColumns;

    protected DbWriterCommandBulkLoadWithFile(CommandSetBase commandSet) : base(commandSet)
    {
    }

    /// <summary>
    /// Int32.MaxValue marks single-batch mode: no background thread is started and the one
    /// container is loaded from OnCompleteWriting.
    /// </summary>
    protected bool WriteAllRecordsInASingleBatch => WriterOptions.BulkInsertBatchSize == Int32.MaxValue;

    protected IBulkLoadDataContainer BulkLoadData { get; private set; }

    protected CancellationTokenSource CancellationTokenSource { get; private set; }

    protected abstract IBulkLoadDataContainer CreateBulkLoadDataContainer();

    protected abstract void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection);

    public int BatchSize { get; set; }

    /// <summary>
    /// Lets a subclass force a container switch before BatchSize records are written; with the
    /// default of false, only the count decides.
    /// </summary>
    protected virtual bool BatchLimitReached => false;

    /// <summary>
    /// Every value the consumer thread reads is set before the thread starts.
    /// </summary>
    protected override void OnInitialize()
    {
        base.OnInitialize();
        CancellationTokenSource = Context.CancellationTokenSource;
        BatchSize = CommandSet.Options.BulkInsertBatchSize;
        BulkLoadData = CreateBulkLoadDataContainer();
        CreateConfigColumns(CommandSet.Layout);
        if (!WriteAllRecordsInASingleBatch)
        {
            var thread = new Thread(WriteToDatabase);
            thread.Start();
        }
    }

    /// <summary>
    /// The record is marked Inserted and reported as written once it is buffered, before its batch
    /// reaches the database.
    /// </summary>
    public override void Execute(RecordObject record)
    {
        _ReaderWriterLock.EnterReadLock();
        try
        {
            BulkLoadData.Write(record);
        }
        finally
        {
            _ReaderWriterLock.ExitReadLock();
            record.DatabaseAction = DatabaseAction.Inserted;
            RaiseWriteCompleted(record);
        }

        ManageLoadFile(false);
    }

    /// <summary>
    /// Example: with BatchSize 1000, the 1000th write swaps containers and queues the full one.
    /// With completeWriting true, the current container is queued whatever its count and
    /// BulkLoadData becomes null. Add runs after the write lock is released, so a producer blocked
    /// on a full queue does not hold the lock.
    /// </summary>
    private void ManageLoadFile(bool completeWriting)
    {
        var finalize = completeWriting || BatchLimitReached;
        if (BatchSize <= BulkLoadData.WrittenCount || finalize)
        {
            if (BulkLoadData.WrittenCount >= BatchSize || finalize)
            {
                _ReaderWriterLock.EnterWriteLock();
                IBulkLoadDataContainer prevBulkLoadData;
                try
                {
                    prevBulkLoadData = BulkLoadData;
                    BulkLoadData = completeWriting ? null : CreateBulkLoadDataContainer();
                }
                finally
                {
                    _ReaderWriterLock.ExitWriteLock();
                }
                if (prevBulkLoadData != null)
                {
                    FilesToWrite.Add(prevBulkLoadData, CancellationTokenSource.Token);
                }
            }
        }
    }

    /// <summary>
    /// The loop ends once CompleteAdding has been called and the queue is empty. After termination
    /// or cancellation, the remaining containers are terminated instead of loaded.
    /// </summary>
    private void WriteToDatabase()
    {
        try
        {
            foreach (var file in FilesToWrite.GetConsumingEnumerable(CancellationTokenSource.Token))
            {
                if (IsTerminating || CancellationTokenSource.IsCancellationRequested)
                    file.Terminate();
                else
                    WriteToDatabase(file);
            }
        }
        catch (OperationCanceledException)
        {
            CleanupFilesToWrite();
        }
        finally
        {
            _DbWriteDone = true;
        }
    }

    /// <summary>
    /// Enumerates the collection without consuming it. A failure on one container is swallowed so
    /// that the rest are still released.
    /// </summary>
    private void CleanupFilesToWrite()
    {
        foreach (var file in FilesToWrite)
        {
            try
            {
                file.Dispose();
                file.Cleanup();
            }
            catch (Exception)
            {
                // silently ignored
            }
        }
    }

    /// <summary>
    /// The container is closed before its count is read. A container with no records is released
    /// without contacting the database. Failures other than cancellation are wrapped with the
    /// writer name and passed to RaiseUnhandledException rather than thrown from here.
    /// </summary>
    private void WriteToDatabase(IBulkLoadDataContainer file)
    {
        IDbConnection connection = null;
        try
        {
            connection = AcquireConnection();
            file.Close();
            if (file.WrittenCount > 0)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                SendDataToDatabase(file, connection);
                TraceWriter.WriteJobTrace(TraceEvent.NodeState, string.Format("{0}: Bulk load batch sent to database. Record count {1}. Time {2}", Layout.Name, file.WrittenCount, stopwatch.Elapsed.GetDisplayString()));
            }
            else
            {
                file.Dispose();
                file.Cleanup();
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception ex)
        {
            var exMessage = string.Format("{0} : {1}", CommandSet.Writer.Name, ex.Message);
            var tEx = new TransferException(exMessage, ex, null);
            RaiseUnhandledException(tEx);
        }
        finally
        {
            ReleaseConnection(connection);
            file.Dispose();
            file.Cleanup();
        }
    }

    private void CreateConfigColumns(DbLayout layout)
    {
        BulkInsertConfigColumnBuilder builder = new BulkInsertConfigColumnBuilder(layout, DbInfo, field => CommandSet.WriteStrategy.Writer.IsWriteable(field.Index));
        ConfigColumns = builder.Build();
    }

    protected virtual void ExecuteBulkCommand(IDbConnection connection, Selmerel.Core.BulkInsertOptions options)
    {
        Provider.ExecuteBulkCommandInsert(connection, CommandSet.Transaction, options);
    }

    /// <summary>
    /// The last container must be queued before CompleteAdding, because a BlockingCollection
    /// rejects Add calls once adding is complete. The code then waits, checking every 100 ms, until
    /// the database thread finishes or termination starts.
    /// </summary>
    protected override void OnCompleteWriting()
    {
        ManageLoadFile(true);

        if (!FilesToWrite.IsAddingCompleted)
            FilesToWrite.CompleteAdding();

        if (WriteAllRecordsInASingleBatch)
            WriteToDatabase();
        else
            while (!_DbWriteDone && !IsTerminating)
            {
                Thread.Sleep(100);
            }

        base.OnCompleteWriting();
    }

    /// <summary>
    /// The null-conditional calls cover BulkLoadData being null after completion.
    /// </summary>
    protected override void OnTerminate()
    {
        CleanupFilesToWrite();

        BulkLoadData?.Terminate();
        BulkLoadData?.Cleanup();

        base.OnTerminate();
    }
}
