/*
 * Buffers job queue items from many concurrent callers in a bounded channel and writes them to the
 * database in batches, handing each caller a task that completes with the id given to its job. One
 * background loop, started by the constructor, drains the channel into batches limited by size and
 * a time window. Each batch reserves a consecutive id range from a database sequence, then inserts
 * queue rows, job info rows and job data rows in one transaction. Transient failures are retried
 * with growing delays; a batch that still fails is split in halves recursively, inserted row by
 * row, or failed and written to a JSON dead-letter file, depending on the constructor flags.
 * Disposal completes the channel, cancels the loop and waits for it, and the loop then flushes
 * what remains without cancellation.
 */
using System.Data;
using System.Diagnostics;
using System.Threading.Channels;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;
using SqlException = Microsoft.Data.SqlClient.SqlException;

namespace Selmerel.DataTransfer;

public class JobBulkWriter : DisposableBase
{
       /// <summary>
       /// Shared serializer for JobQueueItem, used both by BuildJobData, which runs inside
       /// Parallel.For, and by the dead-letter record, so one instance is built once and reused.
       /// </summary>
       public static readonly XmlSerializer JobQueueXmlSerializer =
        new(typeof(JobQueueItem));

    /// <summary>
    /// SQL Server error numbers that IsTransientError treats as retryable when the exception is a
    /// SqlException.
    /// </summary>
    private static readonly HashSet<int> TransientSqlErrorNumbers = new HashSet<int> {
        -2,     // Timeout
        1205,   // Deadlock
        40197,  // Service error
        40501,  // Service busy
        40613 // Database unavailable (Azure)
    };

    /// <summary>
    /// Each entry pairs a queued item with the completion source its caller awaits; many callers
    /// write, and only ProcessJobsAsync reads.
    /// </summary>
    private readonly Channel<JobWithFlushSignal> _channel;
    private readonly ChannelWriter<JobWithFlushSignal> _writer;
    private readonly ChannelReader<JobWithFlushSignal> _reader;
    private readonly Task _processingTask;
    /// <summary>
    /// Cancelled by Dispose to stop the background loop and to release callers still waiting in
    /// WriteAsync.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly int _batchSize;
    private readonly TimeSpan _flushInterval;
    private readonly JobInfoPersister _jobInfoPersister;
    private readonly JobDataPersister _jobDataPersister;
    private readonly JobQueuePersister _jobQueuePersister;
    private readonly IServerComponentHost _host;
    private readonly SequenceIdGenerator _idGenerator;
    /// <summary>
    /// Total number of bulk attempts, not extra retries: with 3, a batch gets three attempts
    /// separated by 2 s and 4 s delays; with 0 or less, the loop never runs and the batch goes
    /// straight to the fallbacks.
    /// </summary>
    private readonly int _maxBatchRetries;
    private readonly bool _enableSplitRetry;
    private readonly bool _enableIndividualFallback;
    private readonly bool _enableDeadLetterQueue;
    /// <summary>
    /// Volatile so that WriteAsync and TryWrite on caller threads see the flag set by Dispose.
    /// </summary>
    private volatile bool _disposed;

    // Metrics tracking
    private long _totalBatches;
    /// <summary>
    /// Counters are incremented with Interlocked by the background work and read by GetMetrics.
    /// </summary>
    private long _successfulBatches;
    private long _failedBatches;
    private long _retriedBatches;
    private long _splitBatches;
    private long _individualFallbacks;
    private long _deadLetterJobs;

    /// <summary>
    /// Only the persisters and host are null-checked; the loop starts before the constructor
    /// returns, so the writer accepts items right away.
    /// </summary>
    public JobBulkWriter(
        JobQueuePersister jobQueuePersister,
        JobInfoPersister jobInfoPersister,
        JobDataPersister jobDataPersister,
        IServerComponentHost host,
        int capacity,
        int batchSize,
        int flushIntervalMs,
        int maxBatchRetries = 3,
        bool enableSplitRetry = true,
        bool enableIndividualFallback = true,
        bool enableDeadLetterQueue = true)
    {
        _jobQueuePersister = jobQueuePersister ?? throw new ArgumentNullException(nameof(jobQueuePersister));
        _jobInfoPersister = jobInfoPersister ?? throw new ArgumentNullException(nameof(jobInfoPersister));
        _jobDataPersister = jobDataPersister ?? throw new ArgumentNullException(nameof(jobDataPersister));
        _host = host ?? throw new ArgumentNullException(nameof(host));
        _maxBatchRetries = maxBatchRetries;
        _enableSplitRetry = enableSplitRetry;
        _enableIndividualFallback = enableIndividualFallback;
        _enableDeadLetterQueue = enableDeadLetterQueue;
        _batchSize = batchSize;
        _flushInterval = TimeSpan.FromMilliseconds(flushIntervalMs);
        _cancellationTokenSource = new CancellationTokenSource();

        // The sequence lives in the configured schema, or the provider's default schema when none
        // is set.
        var schema = host.DbInfo.Schema;
        if (string.IsNullOrEmpty(schema))
        {
            schema = host.DbInfo.GetProvider().GetDefaultSchema();
        }

        // For a schema "dbo", the sequence name becomes "dbo.JobQueueSequence".
        _idGenerator = new SequenceIdGenerator(host.DbInfo, $"{schema}.JobQueueSequence");

        // Create bounded channel for backpressure control
        var channelOptions = new BoundedChannelOptions(capacity)
        {
            FullMode = BoundedChannelFullMode.Wait,
            SingleReader = true,
            SingleWriter = false
        };

        // Wait mode makes writers pause while the channel holds capacity items; SingleReader is
        // allowed because ProcessJobsAsync is the only reader.
        _channel = Channel.CreateBounded<JobWithFlushSignal>(channelOptions);
        _writer = _channel.Writer;
        _reader = _channel.Reader;

        // The loop runs for the writer's lifetime; CompleteAsync awaits this task and Dispose
        // waits on it.
        _processingTask = Task.Run(async () => await ProcessJobsAsync(), _cancellationTokenSource.Token);
    }

    /// <summary>
    /// Returns only after the batch holding the item has been inserted, giving the assigned id, or
    /// rethrows the error set on the item's signal.
    /// </summary>
    public async Task<long> WriteAsync(JobQueueItem item, CancellationToken cancellationToken = default)
    {
        if (_disposed)
        {
            throw new InvalidOperationException("JobBulkWriter has been disposed");
        }

        ArgumentNullException.ThrowIfNull(item);

        var jobWithSignal = new JobWithFlushSignal(item);

        // When the queue is at capacity, this waits for room, which applies backpressure.
        await _writer.WriteAsync(jobWithSignal, cancellationToken);

        // Wait for flush completion
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
            cancellationToken,
            _cancellationTokenSource.Token);

        try
        {
            // Either the caller's token or disposal ends the wait; cancelling does not take the
            // item back out of the channel, so it may still be inserted.
            return await jobWithSignal.FlushSignal.Task.WaitAsync(linkedCts.Token);
        }
        catch (OperationCanceledException) when (_disposed)
        {
            // Only cancellation seen after disposal becomes InvalidOperationException; the
            // caller's own cancellation surfaces as OperationCanceledException.
            throw new InvalidOperationException("JobBulkWriter was disposed while waiting for flush");
        }
    }

    /// <summary>
    /// Non-blocking variant: returns null when disposed or when the channel is full or already
    /// completed, so callers must check for null before awaiting.
    /// </summary>
    public Task<long> TryWrite(JobQueueItem item)
    {
        if (_disposed)
        {
            return null;
        }

        ArgumentNullException.ThrowIfNull(item);

        var jobWithSignal = new JobWithFlushSignal(item);

        if (_writer.TryWrite(jobWithSignal))
        {
            return jobWithSignal.FlushSignal.Task;
        }

        return null;
    }

    /// <summary>
    /// Waits a fixed 100 ms; it does not look at the channel or at any batch in progress.
    /// </summary>
    public async Task FlushAsync()
    {
        if (_disposed)
        {
            return;
        }

        // Wait a bit to allow pending items to be processed
        await Task.Delay(100);
    }

    /// <summary>
    /// Completing the writer makes WaitToReadAsync return false once the channel is drained, so the
    /// loop ends normally after flushing every queued item.
    /// </summary>
    public async Task CompleteAsync()
    {
        if (_disposed)
        {
            return;
        }

        _writer.Complete();
        await _processingTask;
    }

    /// <summary>
    /// The buffer is reused for every batch and holds the items whose signals must be completed if
    /// processing fails.
    /// </summary>
    private async Task ProcessJobsAsync()
    {
        var buffer = new List<JobWithFlushSignal>(_batchSize);
        try
        {
            // Returns false once the channel is completed and empty, ending the loop; cancellation
            // of the token throws and leads to the final flush below.
            while (await _reader.WaitToReadAsync(_cancellationTokenSource.Token).ConfigureAwait(false))
            {
                buffer.Clear();

                var sw = Stopwatch.StartNew();

                // Takes only items already waiting and never waits for more: with batch size 500
                // and 3 items queued, a batch of 3 is flushed at once; the flush interval only
                // caps time spent draining.
                while (buffer.Count < _batchSize && sw.Elapsed < _flushInterval)
                {
                    if (!_reader.TryRead(out var jobWithSignal))
                    {
                        break;
                    }

                    buffer.Add(jobWithSignal);
                }

                if (buffer.Count > 0)
                {
                    try
                    {
                        await FlushBatchAsync(buffer, _cancellationTokenSource.Token);
                    }
                    catch (Exception ex) when (ex is not OperationCanceledException)
                    {
                        _host.RaiseErrorEvent(new ErrorInfo($"Error processing job queue bulk writer: {ex.Message}", ex));

                        foreach (var failedJob in buffer)
                        {
                            // TrySetException leaves signals already completed by a partial
                            // success untouched.
                            failedJob.FlushSignal.TrySetException(ex);
                        }
                    }

                    buffer.Clear();
                }
            }
        }
        catch (OperationCanceledException)
        {
            // shutting down,
            // Final flush
            while (_reader.TryRead(out var remainingJob))
            {
                // The buffer is not cleared here, so a batch interrupted by cancellation is
                // flushed again together with the items still queued.
                buffer.Add(remainingJob);
            }

            if (buffer.Count > 0)
            {
                // CancellationToken.None keeps the shutdown flush from being cancelled by the
                // token that triggered it; an exception here faults _processingTask, which Dispose
                // reports.
                await FlushBatchAsync(buffer, CancellationToken.None);
            }
        }
        catch (Exception ex)
        {
            // Any other error ends the loop; the items of the current batch receive the exception.
            _host.RaiseErrorEvent(new ErrorInfo($"Error processing job queue bulk writer: {ex.Message}", ex));

            // Notify all waiting callers of failure
            foreach (var jobWithSignal in buffer)
            {
                jobWithSignal.FlushSignal.TrySetException(ex);
            }
        }
    }

    private async Task FlushBatchAsync(IReadOnlyList<JobWithFlushSignal> batch, CancellationToken cancellationToken)
    {
        if (batch == null || batch.Count == 0)
        {
            return;
        }

        // This connection serves the id reservation and every bulk attempt; the split and
        // individual fallbacks open connections of their own.
        using var connection = _jobQueuePersister.DbInfo.CreateAndOpenConnection();

        // Step 1: Get first ID and update all IDs in batch
        AssignIdsToJobBatch(batch, connection);

        // Step 2: Attempt bulk insert with retries
        var retryCount = 0;

        // Trace with the default of 3: a transient failure sets retryCount to 1 and waits 2 s, the
        // next sets 2 and waits 4 s, and a third failure goes to the general catch.
        while (retryCount < _maxBatchRetries)
        {
            try
            {
                await BulkInsertBatchAsync(batch, connection, cancellationToken);

                // SUCCESS - notify all waiting callers
                Interlocked.Increment(ref _successfulBatches);

                if (retryCount > 0)
                {
                    Interlocked.Increment(ref _retriedBatches);
                }

                foreach (var jobWithSignal in batch)
                {
                    // The id comes from AssignIdsToJobBatch, so each caller gets its own row's id.
                    jobWithSignal.FlushSignal.TrySetResult(jobWithSignal.Item.Id);
                }

                return;
            }
            catch (Exception ex) when (IsTransientError(ex) && retryCount < _maxBatchRetries - 1)
            {
                retryCount++;
                // Delay doubles with each retry, 2^retryCount seconds; the token can cut the wait
                // short with an OperationCanceledException.
                await Task.Delay(TimeSpan.FromSeconds(Math.Pow(2, retryCount)), cancellationToken);
            }
            catch (Exception ex)
            {
                // Reached for non-transient errors or on the last attempt; retryCount counts the
                // delays taken, not the attempts.
                _host.RaiseErrorEvent(new ErrorInfo($"Bulk insert failed after {retryCount} retries for {batch.Count} jobs", ex));
                break;
            }
        }

        // Step 3: Bulk insert failed - try fallback strategies
        Interlocked.Increment(ref _failedBatches);

        // A single-item batch cannot be split, so it goes to the individual fallback when that is
        // enabled.
        if (_enableSplitRetry && batch.Count > 1)
        {
            // Strategy 1: Split batch and retry
            Interlocked.Increment(ref _splitBatches);
            await SplitAndRetryAsync(batch, cancellationToken);
        }
        else if (_enableIndividualFallback)
        {
            // Strategy 2: Fall back to individual inserts
            foreach (var jobWithSignal in batch)
            {
                await FallbackToIndividualInsertAsync(jobWithSignal, cancellationToken);
            }
        }
        else
        {
            // One exception instance is shared by every job of the batch.
            var exception = new Exception("Bulk insert failed with no fallback");
            _host.RaiseErrorEvent(new ErrorInfo($"Bulk insert failed and fallback disabled - {batch.Count} jobs lost"));

            foreach (var jobWithSignal in batch)
            {
                jobWithSignal.FlushSignal.TrySetException(exception);

                if (_enableDeadLetterQueue)
                {
                    await WriteToDeadLetterQueueAsync(jobWithSignal.Item, exception);
                }
            }
        }
    }

    /// <summary>
    /// Reserves batch.Count ids in one call and numbers items consecutively: a start of 1000 for 3
    /// items gives 1000, 1001 and 1002. Split and individual retries reuse these ids without
    /// reserving a new range.
    /// </summary>
    private void AssignIdsToJobBatch(IReadOnlyList<JobWithFlushSignal> batch, IDbConnection connection)
    {
        var startingId = _idGenerator.GetIdentityStart(batch.Count, connection);

        for (var i = 0; i < batch.Count; i++)
        {
            var item = batch[i].Item;
            item.Id = startingId + i;

            if (item.Job != null)
            {
                item.Job.Id = item.Id;
            }
        }
    }

    /// <summary>
    /// Builds all rows first, then writes the three tables on the given connection inside one
    /// transaction, so either every row of the batch is stored or none is.
    /// </summary>
    private async Task BulkInsertBatchAsync(
        IReadOnlyList<JobWithFlushSignal> batch,
        IDbConnection connection,
        CancellationToken cancellationToken)
    {
        var jobs = batch.Select(b => b.Item).ToList();

        // CONCURRENT BUILD - Parallel JobData serialization
        var jobInfoList = new Core.JobInfo[batch.Count];
        var jobDataList = new JobData[batch.Count];

        // Each index writes only its own slot, so the XML serialization can run in parallel
        // without locks.
        Parallel.For(0, batch.Count, i =>
        {
            // Build JobData (XML serialization)
            jobDataList[i] = BuildJobData(batch[i].Item);
        });

        // Kept sequential because BuildJobInfo changes item.Job and writes trace entries.
        for (var i = 0; i < batch.Count; i++)
        {
            // Build JobInfo (sequential)
            jobInfoList[i] = BuildJobInfo(jobs[i]);
        }

        IDbTransaction transaction = null;

        try
        {
            transaction = connection.BeginTransaction();
            
            // Queue rows are inserted with the ids set earlier; the 240-second command timeout
            // applies only to this insert, through a DatabaseInfo built from the queue
            // persister's.
            var jobQueuePersister = new KeepIdentityDbPersister<JobQueueItem>(new DatabaseInfo(_jobQueuePersister.DbInfo)
            {
                CommandTimeOut = 240
            });

            await jobQueuePersister.BulkInsertAsync(jobs, connection, transaction, jobs.Count, cancellationToken);
 
            var jobInfoPersister = new KeepIdentityDbPersister<Core.JobInfo>(_jobInfoPersister.DbInfo);

            await jobInfoPersister
                .BulkInsertAsync(jobInfoList, connection, transaction, batch.Count, cancellationToken);

            // Identity insertion is allowed so job data rows are written with the keys already on
            // them.
            var jobDataPersister = new DbPersister2<JobData>(_jobDataPersister.DbInfo, allowIdentityKeyInsertion: true);

            await jobDataPersister
                .BulkInsertAsync(jobDataList, connection, transaction, batch.Count, cancellationToken);
                
            transaction.Commit();
        }
        catch
        {
            // Any failure, cancellation included, rolls back, so a retry or split starts with none
            // of this batch's rows stored.
            transaction?.Rollback();
            throw;
        }
        finally
        {
            transaction?.Dispose();
        }
    }

    /// <summary>
    /// Halves with mid = Count / 2: 5 items give 2 and 3. Each half uses its own connection and
    /// transaction, so one failing half does not undo the other, and no transient-retry delay is
    /// applied here.
    /// </summary>
    private async Task SplitAndRetryAsync(IReadOnlyList<JobWithFlushSignal> batch, CancellationToken cancellationToken)
    {
        var mid = batch.Count / 2;
        var firstHalf = batch.Take(mid).ToList();
        var secondHalf = batch.Skip(mid).ToList();

        // Try first half
        try
        {
            using var connection = _jobQueuePersister.DbInfo.CreateAndOpenConnection();
            await BulkInsertBatchAsync(firstHalf, connection, cancellationToken);

            foreach (var jobWithSignal in firstHalf)
            {
                jobWithSignal.FlushSignal.TrySetResult(jobWithSignal.Item.Id);
            }
        }
        catch (Exception ex)
        {
            // If first half still fails and has >1 items, recursively split
            if (firstHalf.Count > 1 && _enableSplitRetry)
            {
                // Recursion stops when a half reaches one item; halves are never empty because
                // this path is entered only with more than one item.
                await SplitAndRetryAsync(firstHalf, cancellationToken);
            }
            else if (_enableIndividualFallback)
            {
                // Split is enabled on every call that reaches this method, so this branch is
                // reached only with a single-item half and index 0 is its only item.
                await FallbackToIndividualInsertAsync(firstHalf[0], cancellationToken);
            }
            else
            {
                // Reached only when individual fallback is disabled.
                foreach (var jobWithSignal in firstHalf)
                {
                    jobWithSignal.FlushSignal.TrySetException(ex);

                    if (_enableDeadLetterQueue)
                    {
                        await WriteToDeadLetterQueueAsync(jobWithSignal.Item, ex);
                    }
                }
            }
        }

        // Try second half
        try
        {
            using var connection = _jobQueuePersister.DbInfo.CreateAndOpenConnection();
            await BulkInsertBatchAsync(secondHalf, connection, cancellationToken);

            foreach (var jobWithSignal in secondHalf)
            {
                jobWithSignal.FlushSignal.TrySetResult(jobWithSignal.Item.Id);
            }
        }
        catch (Exception ex)
        {
            // If second half still fails and has >1 items, recursively split
            if (secondHalf.Count > 1 && _enableSplitRetry)
            {
                // Same rules as the first half: recursion until single items.
                await SplitAndRetryAsync(secondHalf, cancellationToken);
            }
            else if (_enableIndividualFallback)
            {
                await FallbackToIndividualInsertAsync(secondHalf[0], cancellationToken);
            }
            else
            {
                foreach (var jobWithSignal in secondHalf)
                {
                    jobWithSignal.FlushSignal.TrySetException(ex);

                    if (_enableDeadLetterQueue)
                    {
                        await WriteToDeadLetterQueueAsync(jobWithSignal.Item, ex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inserts one job through parameterised persisters in its own connection and transaction, on a
    /// thread-pool thread because those calls are synchronous.
    /// </summary>
    private async Task FallbackToIndividualInsertAsync(JobWithFlushSignal jobWithSignal, CancellationToken cancellationToken)
    {
        Interlocked.Increment(ref _individualFallbacks);

        var item = jobWithSignal.Item;

        try
        {
            // Use existing non-bulk insert logic
            await Task.Run(() =>
            {
                using var connection = _jobQueuePersister.DbInfo.CreateAndOpenConnection();
                using var transaction = connection.BeginTransaction();

                // These persisters take the host's DbInfo while the connection comes from the
                // queue persister's.
                var jobQueueService = new JobQueueItemPersisterWithParams(_host.DbInfo);
                var jobInfoService = new Selmerel.Transfer.Server.JobInfoPersisterWithParams(_host.DbInfo, false);

                jobQueueService.InsertWithParameters(item, true, connection, transaction);

                var info = BuildJobInfo(item);
                info.Id = item.Id;

                jobInfoService.InsertWithParameters(info, false, connection, transaction);

                var jobData = BuildJobData(item);
                // Job data goes through the same connection and transaction so all three rows
                // commit together.
                _jobDataPersister.SaveOrUpdate(
                    jobData,
                    connection,
                    transaction);

                // If any step before this throws, the transaction is disposed without commit.
                transaction.Commit();
            }, cancellationToken);

            jobWithSignal.FlushSignal.TrySetResult(item.Id);
        }
        catch (Exception ex)
        {
            // A failed single insert is reported, failed to its caller and, if enabled,
            // dead-lettered.
            _host.RaiseErrorEvent(new ErrorInfo($"Failed to insert job {item.JobSubmissionId}", ex));
            jobWithSignal.FlushSignal.TrySetException(ex);

            if (_enableDeadLetterQueue)
            {
                await WriteToDeadLetterQueueAsync(item, ex);
            }
        }
    }

    /// <summary>
    /// Writes an indented JSON record of the job, the error and the serialized item to a file;
    /// every failure here is swallowed so error handling cannot throw.
    /// </summary>
    private async Task WriteToDeadLetterQueueAsync(JobQueueItem item, Exception ex)
    {
        try
        {
            Interlocked.Increment(ref _deadLetterJobs);

            var deadLetterRecord = new
            {
                JobSubmissionId = item.JobSubmissionId,
                JobQueueId = item.Id,
                JobName = item.Name,
                ErrorMessage = ex.Message,
                StackTrace = ex.StackTrace,
                Timestamp = DateTime.UtcNow,
                SerializedItem = SerializeJobQueueItem(item)
            };

            // Serialize to JSON
            var json = JsonConvert.SerializeObject(deadLetterRecord, Newtonsoft.Json.Formatting.Indented);

            // Write to file in dead letter queue folder
            var baseDirectory = _host.DbInfo.ConnectionString ?? ".";
            // The connection string is treated as a file path: when it has no directory part,
            // GetDirectoryName yields an empty string and the folder becomes "FailedJobs" relative
            // to the working directory.
            var deadLetterFolder = Path.Combine(
                Path.GetDirectoryName(baseDirectory) ?? ".",
                "FailedJobs");

            Directory.CreateDirectory(deadLetterFolder);

            // Timestamps have one-second resolution, so two failures of one submission id within
            // the same second share a path and the later write replaces the earlier file.
            var fileName = $"failed_job_{item.JobSubmissionId}_{DateTime.UtcNow:yyyyMMddHHmmss}.json";
            var filePath = Path.Combine(deadLetterFolder, fileName);

            await File.WriteAllTextAsync(filePath, json);

            // The file path is reported through the host's error event.
            _host.RaiseErrorEvent(new ErrorInfo($"Failed job written to dead letter queue: {filePath}", ex));
        }
        catch (Exception)
        {
            // Even dead letter queue failed - don't throw
        }
    }

    /// <summary>
    /// Message checks come first and apply to any exception type, so any error whose message
    /// mentions timeout, network or deadlock is retried whatever its type.
    /// </summary>
    private bool IsTransientError(Exception ex)
    {
        if (ex == null)
        {
            return false;
        }

        // Check for common transient error patterns
        if (ex.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase) ||
            ex.Message.Contains("network", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (ex.Message.Contains("deadlock", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // SQL Server specific error codes
        int? sqlErrorNumber = ex switch
        {
            SqlException sqlEx2 => sqlEx2.Number,
            _ => null
        };

        // For a SqlException the error number alone decides, for example 1205 is transient and a
        // constraint violation number is not.
        if (sqlErrorNumber.HasValue)
        {
            return TransientSqlErrorNumbers.Contains(sqlErrorNumber.Value);
        }

        // PostgreSQL errors - check message
        return ex.GetType().FullName?.Contains("Npgsql") == true &&
               (ex.Message.Contains("deadlock", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Requires item.Job to be set, because it is dereferenced without a check; copies queue values
    /// onto the job before building the monitoring info from it.
    /// </summary>
    private Core.JobInfo BuildJobInfo(JobQueueItem item)
    {
        item.Job.UserInfo = item.UserInfo;
        item.Job.Host = _host;
        item.Job.Id = item.Id;
        item.Job.JobId = item.JobSubmissionId;
        item.Job.ParentId = item.ParentId;
        item.Job.CreateDtTm = item.CreateDtTm;
        
        var info = JobQueue.CreateMonitoringInfo(item);

        var jobInfo = new Core.JobInfo(info)
        {
            Id = item.Id,
            JobSubmissionId = item.JobSubmissionId != Guid.Empty ? item.JobSubmissionId : Guid.NewGuid(),
            ParentId = info.ParentId,
            SessionId = info.SessionId == 0
                ? info.ParentId == 0
                    ? info.Id
                    : info.ParentId
                : info.SessionId,
            IsNewRecord = true,
            Priority = item.Priority,
            JobGroup = item.JobGroup,
            ServerName = item.ServerName,
            ScheduleItemId = item.ScheduleItemId,
            QueuedTime = item.QueuedTime,
            CreateDtTm = item.CreateDtTm != default ? item.CreateDtTm : DateTime.UtcNow,
            Description = item.Description
        };

        if (!string.IsNullOrWhiteSpace(item.Name))
        {
            // Only the file name part of the job name is stored.
            jobInfo.Name = FilePath.GetFileName(item.Name);
        }

        // Adds the queued trace entries; errors there are swallowed inside the method.
        AddJobQueuedTraceItem(item, jobInfo);

        return jobInfo;
    }

    /// <summary>
    /// Reads the item only, so it can run inside Parallel.For; CreatedBy falls back to "System"
    /// when the item has no user.
    /// </summary>
    private JobData BuildJobData(JobQueueItem item)
    {
        var jobData = new JobData
        {
            JobSubmissionId = item.JobSubmissionId,
            XmlData = SerializeJobQueueItem(item),
            AsyncJobResponse = item.AsyncJobResponse,
            Name = item.Name,
            Description = item.Description,
            CreateDtTm = DateTime.UtcNow,
            CreatedBy = item.UserInfo?.UserName ?? "System"
        };

        return jobData;
    }

    /// <summary>
    /// Returns XML, or its compressed base64 form when the global compression flag is on; a
    /// serialization error is reported and an empty string returned, so the batch still inserts
    /// with empty XmlData.
    /// </summary>
    private string SerializeJobQueueItem(JobQueueItem item)
    {
        try
        {
            using var writer = new StringWriter();
            JobQueueXmlSerializer.Serialize(writer, item);
            var xmlString = writer.ToString();
            
            return JaldaLinContext.IsXmlDataCompressionActive 
                ? XmlConverter.CompressXmlToBase64(xmlString) 
                : xmlString;
        }
        catch (Exception ex)
        {
            _host.RaiseErrorEvent(new ErrorInfo($"Failed to serialize JobQueueItem {item.JobSubmissionId}", ex));
            return string.Empty;
        }
    }


    /// <summary>
    /// Writes two trace entries for the job, the queued message and then the trace file path; any
    /// error is swallowed so tracing never fails an insert.
    /// </summary>
    private void AddJobQueuedTraceItem(JobQueueItem item, Core.JobInfo info)
    {
        // Create a new trace item for the job queue activity which we cannot do further in the JobQueue
        try
        {
            if (item.Job == null)
            {
                return;
            }

            using var writer = new TraceWriterRepository(item.Job);

            // Dataflow jobs are named after their schedule item when it has a name, otherwise
            // after the job.
            var jobName = string.IsNullOrWhiteSpace(item.Job.ScheduleItem?.Name)
                ? item.Job.Name
                : item.Job.ScheduleItem.Name;

            var message = string.Format(
                Localization.Localizable.Messages.JobP0Queued_JobIdP1.Text,
                FilePath.ToClient(item.Job.Host, item.Job.FilePathResolved.UncPath) +
                (item.Job.TransferJobType == ServerJobType.Dataflow ? " : " + jobName : ""),
                item.Id
            );

            var traceItem = new TraceItem
            {
                Message = message,
                CreateDtTm = item.QueuedTime,
                Severity = TraceSeverity.Info,
                TraceEvent = TraceEvent.JobQueued
            };

            // The entry carries the queued time, not the time of writing.
            writer.Write(traceItem);

            // add the file path too
            writer.WriteTraceWithFilePath(TraceEvent.JobQueued,
                Localization.Localizable.Messages.JobTraceFilePath.Text,
                info.MonitoringInfo.TraceWriter.FilePath);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Each counter is read separately, so the snapshot is not consistent as a set while batches
    /// are running.
    /// </summary>
    public BulkInsertMetrics GetMetrics()
    {
        return new BulkInsertMetrics
        {
            TotalBatches = _totalBatches,
            SuccessfulBatches = _successfulBatches,
            FailedBatches = _failedBatches,
            RetriedBatches = _retriedBatches,
            SplitBatches = _splitBatches,
            IndividualFallbacks = _individualFallbacks,
            DeadLetterJobs = _deadLetterJobs
        };
    }

    /// <summary>
    /// Completing the writer first stops new items; cancelling then makes WaitToReadAsync throw,
    /// which triggers the final flush; the wait is capped at 30 seconds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!_disposed && disposing)
        {
            _writer.TryComplete();
            _cancellationTokenSource.Cancel();

            try
            {
                _processingTask.Wait(TimeSpan.FromSeconds(30));
            }
            catch (Exception ex)
            {
                // Exceptions from a faulted processing task arrive here wrapped in an
                // AggregateException and are reported, not rethrown.
                _host.RaiseErrorEvent(new ErrorInfo($"Error during bulk writer shutdown: {ex.Message}", ex));
            }

            _cancellationTokenSource.Dispose();
            // Set only after the wait, so calls made during shutdown still pass the disposed
            // checks.
            _disposed = true;
        }

        base.Dispose(disposing);
    }
}
