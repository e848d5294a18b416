/*
 * Runs bulk writes as a producer and consumer. Write appends records to the current container
 * under a read lock. Once BatchSize or the subclass BatchLimitReached is reached, ManageLoadFile
 * swaps in a new container under the write lock and queues the full one in a bounded queue. A
 * thread started by OnInitialize drains the queue, closes each container, sends it with the
 * subclass SendDataToDatabase and then cleans it up. OnClose flushes the last container and waits
 * without a limit for that thread, while OnTerminate waits about 30 seconds at most.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

abstract class TableWriterWithBulkDataContainer : ProcessorBase, ITableWriterWithBulkDataContainer
{
    /// <summary>
    /// Set only by the consumer thread as it exits, and polled by OnClose and OnTerminate.
    /// </summary>
    private bool _dbWriteDone;
    /// <summary>
    /// Write takes the read lock and the container swap takes the write lock, so no record is
    /// written into a container that has already been handed to the queue.
    /// </summary>
    private readonly ReaderWriterLockSlim _ReaderWriterLock = new();
    protected IBulkLoadDataContainer BulkLoadData;
    public TableWriterContext WriterContext;
    protected abstract IBulkLoadDataContainer CreateContainer();
    protected abstract void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection);

    /// <summary>
    /// Holds at most three waiting containers. Once it is full, Add blocks the producer until the
    /// consumer thread takes one, which throttles writing to the database's pace.
    /// </summary>
    private readonly BlockingCollection<IBulkLoadDataContainer> FilesToWrite =
        new(3);

    public int BatchSize = 50_000;

    protected TableWriterWithBulkDataContainer(TableWriterContext context)
    {
        WriterContext = context;
        Context = WriterContext.FlowContext;
        CancellationToken = Context.CancellationTokenSource;
        // A context batch size of zero or less keeps the default, so 0 or -1 means 50,000.
        BatchSize = context.BatchSize <= 0 ? BatchSize : context.BatchSize;
    }

    protected IDbTransaction Transaction => WriterContext.ConnectionProvider?.Transaction;
    protected DatabaseInfo DbInfo => WriterContext.DbInfo;
    protected IDbProvider Provider => WriterContext.DbInfo.GetProvider();
    protected DbLayout DbLayout => WriterContext.DbLayout;
    /// <summary>
    /// The container's long length is truncated to int.
    /// </summary>
    protected int Length => (int)BulkLoadData.Length;
    protected int WrittenCount => BulkLoadData.WrittenCount;
    protected CancellationTokenSource CancellationToken { get; }
    /// <summary>
    /// Subclasses override this to cut a batch before BatchSize is reached, for example on data
    /// length.
    /// </summary>
    protected virtual bool BatchLimitReached => false;

    public virtual void Write(RecordObject record)
    {
        _ReaderWriterLock.EnterReadLock();
        try
        {
            BulkLoadData.Write(record);
        }
        catch (Exception ex)
        {
            // Container errors are raised rather than thrown. The finally block still marks the
            // record Inserted and, unless terminating, reports it completed.
            RaiseUnhandledException(ex);
        }
        finally
        {
            _ReaderWriterLock.ExitReadLock();
            record.DatabaseAction = DatabaseAction.Inserted;
            if (!IsTerminating)
                RaiseTaskCompleted(record);
        }

        // Called only after the read lock is released, because ManageLoadFile enters the write
        // lock. ReaderWriterLockSlim does not allow taking the write lock while holding the read
        // lock.
        ManageLoadFile(false, true);
    }
    
    protected override void OnInitialize()
    {
        base.OnInitialize();
        CreateDataContainer();
        // One consumer thread per writer, started after the first container exists.
        var thread = new Thread(WriteToDatabase);
        thread.Start();
    }

    private void CreateDataContainer()
    {
        BulkLoadData = null;
        BulkLoadData = CreateContainer();
        BulkLoadData.Context = Context;
        // Exceptions from the container are forwarded to this writer's own UnhandledException
        // handling.
        BulkLoadData.UnhandledException += (_, info) =>
        {
            RaiseUnhandledException(info);
            return;
        };
        BulkLoadData.Initialize();
    }

    private void ManageLoadFile(bool forceFlush, bool createNext)
    {
        // Returns early unless at least BatchSize records are written or a flush is forced or
        // limit-driven. With BatchSize 50,000, the 49,999th record returns here and the 50,000th
        // triggers the swap.
        var batchLimitReached = forceFlush || BatchLimitReached;

        if (BulkLoadData == null)
            return;

        if (BatchSize > BulkLoadData?.WrittenCount && !batchLimitReached)
            return;

        if (BulkLoadData?.WrittenCount < BatchSize && !batchLimitReached)
            return;

        IBulkLoadDataContainer file = null;

        _ReaderWriterLock.EnterWriteLock();
        try
        {
            file = BulkLoadData;

            // OnClose passes false, so BulkLoadData keeps referring to the container that was just
            // queued.
            if (createNext)
                CreateDataContainer();
        }
        finally
        {
            _ReaderWriterLock.ExitWriteLock();

            // Queued after the lock is released, so while Add blocks on a full queue, other Write
            // calls can fill the new container.
            if (file != null)
                AddFile(file);
        }
    }

    private void AddFile(IBulkLoadDataContainer file)
    {
        try
        {
            // If cancellation is requested while waiting, the container is disposed and cleaned up
            // instead of being queued.
            FilesToWrite.Add(file, CancellationToken.Token);
        }
        catch (OperationCanceledException)
        {
            file.Dispose();
            file.Cleanup();
        }
    }

    private void WriteToDatabase()
    {
        try
        {
            // The loop ends once CompleteAdding has been called and the queue is empty, or it
            // throws OperationCanceledException when the token is cancelled.
            foreach (var file in FilesToWrite.GetConsumingEnumerable(CancellationToken.Token))
            {
                if (IsTerminating || CancellationToken.IsCancellationRequested)
                {
                    // Once terminating, each container still queued is terminated instead of sent.
                    file.Terminate();
                }
                else
                {
                    WriteToDatabase(file);
                }
            }
        }
        catch (OperationCanceledException)
        {
            CleanupFilesToWrite();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            // In finally so that the waits in OnClose and OnTerminate end on every exit path.
            _dbWriteDone = true;
        }
    }

    //We don't have to dispose these files again after writing to the database since
    //they will be disposed along with the container during close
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
                //We don't want to stop cleaning up if something like security exception decides to show up. This shouldn't arrest loading data in case
                //we don't have enough file privileges to clean the temp files.
            }
        }
    }
    
    private void WriteToDatabase(IBulkLoadDataContainer file)
    {
        IDbConnection connection = null;
        try
        {
            connection = AcquireConnection();
            // The container is closed before sending so its content is complete when
            // SendDataToDatabase reads it.
            file.Close();

            // An empty container, such as the one from OnClose's forced flush when nothing new was
            // written, is not sent but is still cleaned up in finally.
            if (file.WrittenCount > 0)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                SendDataToDatabase(file, connection);
                TraceWriter.WriteJobTrace(TraceEvent.Generic, string.Format("{0}: Bulk load batch sent to database. Record count {1}.  Time {2}", DbLayout.Name, file.WrittenCount, stopwatch.Elapsed.GetDisplayString()));
            }
        }
        catch (Exception ex)
        {
            var message = DbLayout.Name + " : " + ex.Message;
            // The layout name is prefixed to the message, and all still-queued containers are
            // cleaned up before the error is raised.
            var exception = new TransferException(message, ex);
            CleanupFilesToWrite();
            RaiseUnhandledException(exception);
        }
        finally
        {
            ReleaseConnection(connection);
            file.Dispose();
            file.Cleanup();
            if (file is BulkLoadDataContainerFile fileContainer)
            {
                // File-based containers also have their path removed from the leak tracker.
                RemoveLeakTrackerEntry(fileContainer.FilePath);
            }
        }
    }

    protected virtual string GetCommaSeparatedFieldList(DelimitedLayout layout, IDbProvider provider)
    {
        // Takes the writable fields that pass FieldFilter, if one is set, builds each header into
        // a column name through the provider, and joins them with a comma and newline. For
        // example, headers A and B give the built A, a comma and newline, then the built B.
        return layout.Fields
            .Cast<FileField>()
            .Where(item => item.IsWritable && (WriterContext.FieldFilter is null || WriterContext.FieldFilter(item)))
            .Select(item => provider.BuildColumnName(item.Header))
            .ToDelimitedString(",\n");
    }

    /// <summary>
    /// Uses FieldFilter alone when it is set, otherwise IsWritable. GetCommaSeparatedFieldList, by
    /// contrast, requires both.
    /// </summary>
    protected bool IsEligible(BaseField field) => WriterContext.FieldFilter?.Invoke(field) ?? field.IsWritable;

    protected IDbConnection AcquireConnection()
    {
        return WriterContext.ConnectionProvider.AcquireConnection();
    }

    protected void ReleaseConnection(IDbConnection connection)
    {
        WriterContext.ConnectionProvider.ReleaseConnection(connection);
    }

    protected override void OnClose()
    {
        // Queues whatever is in the current container without creating another one.
        ManageLoadFile(true, false);
        if (!FilesToWrite.IsAddingCompleted)
            FilesToWrite.CompleteAdding();

        // Polls every 100 ms with no time limit until the consumer thread has finished.
        while (!_dbWriteDone)
        {
            Thread.Sleep(100);
        }
    }

    protected override void OnTerminate()
    {
        //Wait for loader thread to finish
        //It should stop on its own because file reader will throw terminating exception
        CleanupFilesToWrite();

        BulkLoadData?.Dispose();
        BulkLoadData?.Cleanup();

        // Waits at most about 30 seconds for the consumer thread, then carries on with termination
        // regardless.
        var startTime = DateTime.UtcNow;
        while (!_dbWriteDone)
        {
            Thread.Sleep(100);

            if ((DateTime.UtcNow - startTime).TotalSeconds > 30)
                break;
        }

        base.OnTerminate();
    }

    public event EventHandler<WriteCompletedEventArgs> WriteCompleted;

    /// <summary>
    /// Raises WriteCompleted with the given record.
    /// </summary>
    protected void RaiseWriteCompleted(RecordObject record)
    {
        WriteCompleted?.Invoke(this, new WriteCompletedEventArgs(record));
    }
}
