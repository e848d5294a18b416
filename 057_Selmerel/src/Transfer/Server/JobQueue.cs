/*
 * Keeps a database-backed queue of jobs. It inserts new items and hands out the next job, child
 * job, endpoint request or batch to run, and it also updates priority, status and async responses.
 * Builder methods turn a Job into a JobQueueItem, and each item then gets a submission Guid and
 * some metadata. The item goes to the shared bulk writer when bulk insert is on; otherwise, or
 * when that write fails, a synchronous transaction writes the JobQueue and JobInfo rows together.
 * The _useBulkInsert flag and the one bulk writer are shared by every insert path, and
 * FlushPendingJobsAsync and CompleteAsync drain that writer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

internal class JobQueue
{
    private readonly IServerComponentHost Host;
    private readonly JobInfoPersisterWithParams JobInfoPersisterWithParams;
    private readonly JobQueueItemPersisterWithParams JobQueuePersisterWithParams;
    private readonly JobQueuePersister Persister;
    /// <summary>
    /// Assigned only in the constructor. Each use still checks for null, and a null writer sends
    /// every insert to the synchronous paths.
    /// </summary>
    private JobBulkWriter _jobBulkWriter;
    /// <summary>
    /// Holds the last database count for GetCount. It stays 0 until the first refresh.
    /// </summary>
    private int _CachedCount;
    /// <summary>
    /// Can be switched at runtime by SetBulkInsertEnabled. It only applies when _jobBulkWriter is
    /// also non-null.
    /// </summary>
    private bool _useBulkInsert = true;
    /// <summary>
    /// Starts at construction time, so GetCount returns the cached 0 without querying for the first
    /// 5 seconds.
    /// </summary>
    private DateTime _LastCountTime = DateTime.UtcNow;

    public JobQueue(IServerComponentHost host)
    {
        ServerName = host.Name;
        // Host must be assigned before the next lines, because DbInfo reads Host.DbInfo.
        Host = host;
        Persister = new JobQueuePersister(host);
        JobQueuePersisterWithParams = new JobQueueItemPersisterWithParams(DbInfo);
        JobInfoPersisterWithParams = new JobInfoPersisterWithParams(DbInfo);
        var jobInfoPersister = new JobInfoPersister(host);
        var jobDataPersister = new JobDataPersister(host.DbInfo);
        // Buffer capacity, batch size and flush interval come from the cluster's runtime config,
        // so the writer's buffering is tuned there.
        _jobBulkWriter = new JobBulkWriter(Persister, jobInfoPersister, jobDataPersister, host,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoBufferCapacity,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoBatchSize,
            host.ClusterSettings.ServerRuntimeAdvanceConfig.JobInfoFlushInterval);
    }

    /// <summary>
    /// Read from Host on every access rather than captured once.
    /// </summary>
    private DatabaseInfo DbInfo => Host.DbInfo;

    [PersistableColumn(DbType = CoreDbType.NVarChar, Length = 100)]
    private string ServerName { get; }

    /// <summary>
    /// Any failure from the persister is rethrown as a TransferException that keeps the original
    /// message and inner exception.
    /// </summary>
    public JobQueueItem GetNextJob()
    {
        try
        {
            return Persister.GetItemToRun();
        }
        catch (Exception exc)
        {
            throw new TransferException(exc.Message, exc);
        }
    }

    public JobQueueItem GetNextEndpointRequest()
    {
        try
        {
            // Same wrapping as GetNextJob, but for async endpoint items.
            return Persister.GetAsyncItemsToRun();
        }
        catch (Exception exc)
        {
            throw new TransferException(exc.Message, exc);
        }
    }

    public async Task<long> AddJobAsync(Job job, UserInfo userInfo)
    {
        // BuildQueueItem copies job.Id and lets a schedule item override priority, description and
        // server name.
        var item = BuildQueueItem(job, userInfo);

        return await AddJobAsync(item);
    }

    /// <summary>
    /// Blocking insert. Unlike the async overload, it does not call SetJobItemMetadata, so the
    /// item's times and the Job's links are kept as given.
    /// </summary>
    internal long AddJob(JobQueueItem item)
    {
        if (item.JobSubmissionId == Guid.Empty)
            item.JobSubmissionId = Guid.NewGuid();

        if (_useBulkInsert && _jobBulkWriter != null)
        {
            var idTask = _jobBulkWriter.TryWrite(item);
            
            // A null task means the writer did not take the item. Control then drops to the
            // synchronous insert with no error event.
            if (idTask != null)
            {
                try
                {
                    // Block and wait for result (backward compatibility)
                    // Old code expects immediate return with ID
                    item.Id = idTask.GetAwaiter().GetResult();
                    return item.Id;
                }
                catch (Exception ex)
                {
                    // Host is null-checked here, although the synchronous path below dereferences
                    // it.
                    Host?.RaiseErrorEvent(new ErrorInfo(
                        $"Bulk insert failed for job {item.JobSubmissionId}, falling back to synchronous insert: {ex.Message}", ex));
                    // Fall through to synchronous insert below
                }
            }
        }

        // Fallback to synchronous insert if bulk insert disabled or failed
        AddJobSynchronous(item);
        return item.Id;
    }

    /// <summary>
    /// Sets the metadata, then awaits the bulk writer. If the writer throws, including on
    /// cancellation, the error is reported and the insert runs on the thread pool instead.
    /// </summary>
    internal async Task<long> AddJobAsync(JobQueueItem item, CancellationToken cancellationToken = default)
    {
        if (item.JobSubmissionId == Guid.Empty)
            item.JobSubmissionId = Guid.NewGuid();

        // Overwrites QueuedTime and CreateDtTm with the current time and needs item.Job to be
        // non-null.
        SetJobItemMetadata(item);

        if (_useBulkInsert && _jobBulkWriter != null)
        {
            try
            {
                item.Id = await _jobBulkWriter.WriteAsync(item, cancellationToken);

                return item.Id;
            }
            catch (Exception ex)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(
                    $"Bulk insert failed for job {item.JobSubmissionId}, falling back to synchronous insert: {ex.Message}", ex));
            }
        }

        // If cancellationToken is already cancelled, Task.Run returns a cancelled task and the
        // synchronous insert does not run.
        return await Task.Run(() =>
        {
            AddJobSynchronous(item);
            return item.Id;
        }, cancellationToken);
    }

    /// <summary>
    /// Writes the queue row, the JobInfo row and the serialized JobData row in one transaction.
    /// While the repository reports itself down, it waits and tries again without limit; once the
    /// repository reports working, a failure is thrown as a TransferException.
    /// </summary>
    private void AddJobSynchronous(JobQueueItem item)
    {
        while (true)
        {
            try
            {
                // A new connection and transaction are opened on each attempt. Disposing an
                // uncommitted transaction rolls back that attempt's writes.
                using var connection = DbInfo.CreateAndOpenConnection(item.Id);
                using var transaction = connection.BeginTransaction();

                // The id is drawn only while it is 0, so a retry reuses the id taken by an earlier
                // failed attempt.
                if (item.Id == 0)
                {
                    var sequenceGenerator = new SequenceIdGenerator(Host.DbInfo, Host.DbInfo.Schema + ".JobQueueSequence");
                    // One id is drawn from the JobQueueSequence in the host's schema.
                    item.Id = sequenceGenerator.GetNextId(1);
                }
                
                JobQueuePersisterWithParams.InsertWithParameters(item, true, connection, transaction);

                // The Job gets the same id so that the trace message and the JobInfo refer to the
                // same number.
                item.Job.Id = item.Id;
                
                // Build JobInfo from the same item that was used for JobQueue insertion
                JobInfo info = BuildJobInfo(item);
                
                // Writes the queued trace entry using item.Id, so it must follow the id assignment
                // above.
                AddJobQueuedTraceItem(item, info);

                // A non-blank item name replaces the monitoring name with just its file-name part;
                // otherwise the name from CreateMonitoringInfo stays.
                if (!string.IsNullOrWhiteSpace(item.Name))
                {
                    info.Name = FilePath.GetFileName(item.Name);
                }

                // Ensure both IDs are set - but they should already match from BuildJobInfo
                info.Id = item.Id;
                info.JobSubmissionId = item.JobSubmissionId;

                info.Description = item.Description;
                info.Priority = item.Priority;
                JobInfoPersisterWithParams.InsertWithParameters(info, false, connection, transaction);
                
                // Save XmlData to JobData table
                var xmlWriter = new StringWriter();
                try
                {
                    // Uses the static serializer from JobBulkWriter, so both insert paths produce
                    // the same XML for an item.
                    JobBulkWriter.JobQueueXmlSerializer.Serialize(xmlWriter, item);
                    var xmlData = xmlWriter.ToString();

                    // The XML is stored as compressed Base64 when the context flag is on.
                    // CreatedBy falls back to "System" when the item has no user.
                    var jobData = new JobData
                    {
                        JobSubmissionId = item.JobSubmissionId,
                        XmlData = JaldaLinContext.IsXmlDataCompressionActive
                            ? XmlConverter.CompressXmlToBase64(xmlData)
                            : xmlData,
                        AsyncJobResponse = item.AsyncJobResponse,
                        Name = item.Name,
                        Description = item.Description,
                        CreateDtTm = DateTime.UtcNow,
                        CreatedBy = item.UserInfo?.UserName ?? "System"
                    };
                    
                    var jobDataPersister = new JobDataPersister(Host.DbInfo);
                    jobDataPersister.SaveOrUpdate(jobData, connection, transaction);
                }
                finally
                {
                    xmlWriter.Dispose();
                }
                
                // Commits all three rows together. The break then leaves the retry loop.
                transaction.Commit();
                break;
            }
            catch (Exception exc)
            {
                // A failure is only retried when the host says the repository is not working.
                if (Host.IsRepositoryWorking)
                    throw new TransferException(exc.Message, exc);

                Host.WaitForRepository();
            }
        }
    }

    /// <summary>
    /// Does nothing when the item has no Job. Otherwise it writes two trace entries: the queued
    /// message and the trace file path taken from the JobInfo built for this item.
    /// </summary>
    private static void AddJobQueuedTraceItem(JobQueueItem item, JobInfo info)
    {
        if (item.Job == null)
        {
            return;
        }

        using var traceWriter = new TraceWriterRepository(item.Job);
        // Prefers the schedule item's name when it is non-blank, else the job's own name.
        var jobName = string.IsNullOrWhiteSpace(item.Job.ScheduleItem?.Name)
            ? item.Job.Name
            : item.Job.ScheduleItem.Name;

        // The message argument is the client form of the job's UNC path, and only Dataflow jobs
        // get " : " plus the job name appended. The second argument is the queue id.
        string traceMessage = string.Format(
            Localization.Localizable.Messages.JobP0Queued_JobIdP1.Text,
            FilePath.ToClient(item.Job.Host, item.Job.FilePathResolved.UncPath) +
            ( item.Job.TransferJobType == ServerJobType.Dataflow ? " : " + jobName : "" ),
            item.Id);

        // CreateDtTm uses QueuedTime so that the trace entry is stamped with the queue time, not
        // the write time.
        var queueTraceItem = new TraceItem
        {
            Message = traceMessage,
            CreateDtTm = item.QueuedTime,
            Severity = TraceSeverity.Info,
            TraceEvent = TraceEvent.JobQueued
        };

        traceWriter.Write(queueTraceItem);

        traceWriter.WriteTraceWithFilePath(
            TraceEvent.JobQueued,
            Localization.Localizable.Messages.JobTraceFilePath.Text,
            info.MonitoringInfo.TraceWriter.FilePath);
    }

    public JobQueueItem Load(long jobId)
    {
        // Uses a new persister per call rather than the shared Persister.
        var persister = new JobQueuePersister(Host);

        return persister.Load(jobId);
    }

    /// <summary>
    /// Refreshes from the database at most once every 5 seconds. For example, if a refresh at t=0
    /// reads 12, calls at t=3 return 12 without a query, and a call at t=5 queries again. Only
    /// DbProviderException is wrapped; other errors propagate as they are.
    /// </summary>
    public int GetCount()
    {
        try
        {
            if ((DateTime.UtcNow - _LastCountTime).TotalSeconds >= 5)
            {
                _CachedCount = Persister.GetCount();
                _LastCountTime = DateTime.UtcNow;
            }

            return _CachedCount;
        }
        catch (DbProviderException exc)
        {
            throw new TransferException(exc.Message, exc);
        }
    }

    public int ChangeJobPriority(long[] jobIds, JobPriority newPriority)
    {
        return Persister.ChangeJobPriority(jobIds, newPriority);
    }

    /// <summary>
    /// Unlike BuildQueueItem, it leaves Id, SessionId and JobGroup unset. Description falls back to
    /// the job name, and a schedule item does not override priority, server name or status.
    /// </summary>
    private static JobQueueItem BuildBasicQueueItem(Job job, UserInfo userInfo)
    {
        var item = new JobQueueItem
        {
            Name = job.Name ?? job.FilePathResolved.UncPath,
            Description = job.ScheduleItem?.Name ?? job.Name,
            UserInfo = userInfo,
            ProcessType = job.TransferJobType,
            QueuedTime = DateTime.UtcNow,
            CreateDtTm = DateTime.UtcNow,
            ParentId = job.ParentId,
            Job = job,
            Priority = job.JobPriority,
            ScheduleItemId = job.ScheduledJobId,
            ServerName = job.ServerName
        };

        return item;
    }

    /// <summary>
    /// Saves an item already flagged as Taken, plus its JobInfo row, in one transaction. No bulk
    /// writer, sequence id or retry is used, and item.Id is whatever BuildQueueItem copied from
    /// job.Id.
    /// </summary>
    public JobQueueItem InsertTaken(Job job, UserInfo userInfo)
    {
        var item = BuildQueueItem(job, userInfo);
        item.Taken = true;

        using (var db = DbInfo.CreateAndOpenConnection())
        {
            using var trans = db.BeginTransaction();

            Persister.Save(item, db, trans);
            var info = BuildJobInfo(item);
            info.Id = item.Id;
            info.JobSubmissionId = item.JobSubmissionId;
            info.Description = item.Description;
            info.Priority = item.Priority;
            JobInfoPersisterWithParams.InsertWithParameters(info, false, db, trans);
            trans.Commit();
            return item;
        }
    }

    private static JobQueueItem BuildQueueItem(Job job, UserInfo userInfo)
    {
        // A job that carries a queued time keeps it, and otherwise the current time is used. The
        // same value goes into both QueuedTime and CreateDtTm.
        var queuedTime = job.QueuedTime == default ? DateTime.UtcNow : job.QueuedTime;
        var item = new JobQueueItem
        {
            Id = job.Id,
            Name = job.Name ?? job.FilePathResolved.UncPath,
            Description = job.ScheduleItem?.Name,
            UserInfo = userInfo,
            ProcessType = job.TransferJobType,
            QueuedTime = queuedTime,
            CreateDtTm = queuedTime,
            Job = job,
            ParentId = job.ParentId,
            SessionId = job.SessionId,
            JobGroup = job.JobGroup,
            Priority = job.JobPriority,
            ServerName = job.ServerName,
            ScheduleItemId = job.ScheduledJobId
        };

        // A schedule item overrides description, priority and server name. Its error message
        // becomes the status only when it is non-blank.
        if (job.ScheduleItem != null)
        {
            if (!string.IsNullOrWhiteSpace(job.ScheduleItem.ErrorMessage))
                item.Status = job.ScheduleItem.ErrorMessage;
            item.Description = job.ScheduleItem.Name;
            item.Priority = job.ScheduleItem.Priority;
            item.ServerName = job.ScheduleItem.ServerName;
        }

        return item;
    }

    /// <summary>
    /// Wraps CreateMonitoringInfo's result. A missing submission Guid becomes a new Guid. For
    /// SessionId, a value of 0 resolves to the item's own id when ParentId is 0 (Id 42 gives 42),
    /// otherwise to ParentId (ParentId 7 gives 7). A nonzero SessionId is kept.
    /// </summary>
    private JobInfo BuildJobInfo(JobQueueItem item)
    {
        var monInfo = CreateMonitoringInfo(item);

        var info = new JobInfo(monInfo)
        {
            Id = monInfo.Id,
            JobSubmissionId = item.JobSubmissionId != Guid.Empty
                ? item.JobSubmissionId
                : Guid.NewGuid(),
            ParentId = monInfo.ParentId,
            SessionId = monInfo.SessionId == 0
                ? (monInfo.ParentId == 0 ? monInfo.Id : monInfo.ParentId)
                : monInfo.SessionId,
            IsNewRecord = true,
            Priority = item.Priority,
            JobGroup = item.JobGroup,
            ServerName = item.ServerName,
            ScheduleItemId = item.ScheduleItemId,
            QueuedTime = item.QueuedTime,
            CreateDtTm = item.CreateDtTm != default ? item.CreateDtTm : DateTime.UtcNow
        };

        return info;
    }

    /// <summary>
    /// Returns false only when the persister gives back no item. Any exception is raised as a
    /// TransferException rather than reported as false.
    /// </summary>
    public bool TryDequeue(long id, out JobQueueItem item)
    {
        try
        {
            item = Persister.TakeSpecified(id);
            return item != null;
        }
        catch (Exception exc)
        {
            throw new TransferException(exc.Message, exc);
        }
    }

    internal JobQueueItem GetQueueChild()
    {
        try
        {
            // Same exception wrapping as GetNextJob, but for child items.
            return Persister.GetChildItemToRun();
        }
        catch (Exception exc)
        {
            throw new TransferException(exc.Message, exc);
        }
    }

    internal JobQueueItem FindJobForScheduledItem(long scheduledItemId)
    {
        return Persister.FindForScheduledJobId(scheduledItemId, 1);
    }

    /// <summary>
    /// The name prefers the job's name, then the item's name. Only when both are null is it taken
    /// from the file-name part of the resolved UNC path. For example, no names and a path ending in
    /// a.xml give "a.xml". The status starts as Queued, and ProcessType is stored as the enum's
    /// name text.
    /// </summary>
    public static QueuedJobMonitoringInfo CreateMonitoringInfo(JobQueueItem item)
    {
        var fileName = item.Job?.Name ?? item.Name;
        var uncPath = item.Job?.FilePathResolved?.UncPath ?? item.Name;
        
        return new QueuedJobMonitoringInfo
        {
            Name = fileName ?? FilePath.GetFileName(uncPath),  
            Id = item.Id,
            ParentId = item.ParentId,
            SessionId = item.SessionId,
            Status = JobStatus.Queued,
            UserInfo = item.UserInfo,
            ProcessType = item.ProcessType.ToString(),
            QueuedTime = item.QueuedTime,
            TraceFilePath = item.Job?.TraceFilePath,
            JobGroup = item.JobGroup,
            TraceWriter = item.Job?.TraceWriter
        };
    }

    public void WriteAsyncProcessingResponse(long id, AsyncEndpointResult result)
    {
        // The result is serialized to XML here, and the persister stores it against the given id.
        var resultXml = XmlConverter.ClassObjectToXml(result);
        Persister.WriteAsyncProcessingResponse(id, resultXml);
    }

    internal AsyncEndpointResult GetAsyncJobResponse(long id)
    {
        return Persister.GetAsyncJobResponse(id);
    }

    public JobQueueItem InsertJobItem(Job job, UserInfo userInfo)
    {
        // Uses the basic builder, so the job's id and schedule overrides are not carried over.
        var item = BuildBasicQueueItem(job, userInfo);
        return InsertJobItem(item);
    }

    /// <summary>
    /// Same choice of paths as AddJob, with two differences: a null task from TryWrite raises a
    /// buffer-full error event before falling back, and the fallback is InsertJobItemSynchronous,
    /// which writes no trace entry or JobData row and does not retry.
    /// </summary>
    public JobQueueItem InsertJobItem(JobQueueItem item)
    {
        if (item.JobSubmissionId == Guid.Empty)
            item.JobSubmissionId = Guid.NewGuid();

        SetJobItemMetadata(item);

        if (_useBulkInsert && _jobBulkWriter != null)
        {
            var idTask = _jobBulkWriter.TryWrite(item);
            if (idTask != null)
            {
                try
                {
                    item.Id = idTask.GetAwaiter().GetResult();
                    // After a bulk write, the id is copied to the Job here; the synchronous
                    // fallback does the same inside its own method.
                    item.Job.Id = item.Id;
                }
                catch (Exception ex)
                {
                    Host?.RaiseErrorEvent(new ErrorInfo(
                        $"Bulk writer failed for job {item.JobSubmissionId}, falling back to synchronous insert: {ex.Message}", ex));
                    InsertJobItemSynchronous(item);
                }
            }
            else
            {
                // Buffer full, fall back to synchronous insert
                Host?.RaiseErrorEvent(new ErrorInfo(
                    $"Bulk writer buffer full for job {item.JobSubmissionId}, falling back to synchronous insert"));
                InsertJobItemSynchronous(item);
            }
        }
        else
        {
            InsertJobItemSynchronous(item);
        }

        return item;
    }

    /// <summary>
    /// Replaces any queued time already on the item with the current time. It also links the Job to
    /// this host, user, parent and submission Guid, so item.Job must be set.
    /// </summary>
    private void SetJobItemMetadata(JobQueueItem item)
    {
        item.QueuedTime = DateTime.UtcNow;
        item.CreateDtTm = DateTime.UtcNow;
        item.Job.UserInfo = item.UserInfo;
        item.Job.Host = Host;
        item.Job.JobId = item.JobSubmissionId;
        item.Job.ParentId = item.ParentId;
    }

    /// <summary>
    /// A single attempt with no retry. Exceptions propagate unwrapped, and the using declarations
    /// roll back uncommitted writes.
    /// </summary>
    private void InsertJobItemSynchronous(JobQueueItem item)
    {
        using var db = DbInfo.CreateAndOpenConnection();

        using var trans = db.BeginTransaction();

        // Generate ID from sequence before saving if not already set
        if (item.Id == 0)
        {
            var sequenceGenerator = new SequenceIdGenerator(Host.DbInfo, Host.DbInfo.Schema + ".JobQueueSequence");
            item.Id = sequenceGenerator.GetNextId(1);
        }

        Persister.Save(item, db, trans);
        // Built after item.Id is set, so the JobInfo ids match the queue row.
        var info = BuildJobInfo(item);

        item.Job.Id = item.Id;
        item.Job.JobId = item.JobSubmissionId;

        info.Id = item.Id;
        info.JobSubmissionId = item.JobSubmissionId;

        info.Description = item.Description;
        info.Priority = item.Priority;

        JobInfoPersisterWithParams.InsertWithParameters(info, false, db, trans);
        trans.Commit();
    }

    /// <summary>
    /// Rebuilds the item from the job but keeps the stored row's Id and submission Guid, marks it
    /// Taken, and saves it together with an update of the JobInfo row. It throws when either the
    /// queue row or the JobInfo row is missing.
    /// </summary>
    public JobQueueItem UpdateJobItemToTaken(Job job, UserInfo userInfo)
    {
        // Get the existing item from queue to reuse its ids
        var existingItem = Persister.GetById(job.Id);
        if (existingItem == null)
        {
            throw new ServerException($"JobQueueItem with Id {job.Id} not found.");
        }

        var item = BuildQueueItem(job, userInfo);
        item.Id = existingItem.Id;
        item.JobSubmissionId = existingItem.JobSubmissionId;
        item.Taken = true;

        using var db = DbInfo.CreateAndOpenConnection();
        using var trans = db.BeginTransaction();

        Persister.Save(item, db, trans);
        var info = BuildJobInfo(item);
        info.Id = item.Id;
        info.JobSubmissionId = item.JobSubmissionId;
        info.Description = item.Description;
        info.Priority = item.Priority;
        var ok = JobInfoPersisterWithParams.Update(info, db, trans);
        // Throwing before Commit leaves the queue save uncommitted, so the rollback on disposal
        // discards it.
        if (ok == 0)
        {
            throw new ServerException($"JobQueueItem with Id {job.Id} not found or already taken.");
        }
        trans.Commit();

        return item;
    }

    public void UpdateJobStatus(long jobId, JobStatus status)
    {
        // The Status column gets the enum's description text, not its name or number. The update
        // runs without a transaction.
        var sqlUpdate = new SqlUpdate("JobQueue");
        sqlUpdate.AddSet("Status", status.GetDescription());
        sqlUpdate.Where.AddBinaryExpression("Id", jobId, SqlBinaryOperatorType.Equal);

        using var db = DbInfo.CreateAndOpenConnection();
        JobInfoPersisterWithParams.RunSqlNonQuery(sqlUpdate, db, null);
    }

    public void EnsureJobLoaded(JobQueueItem item)
    {
        Persister.EnsureJobLoaded(item, null);
    }
    
    /// <summary>
    /// Flushes any pending jobs in the bulk writer buffer to the database.
    /// Use this after adding jobs to ensure they are immediately available for processing.
    /// </summary>
    public async Task FlushPendingJobsAsync()
    {
        // No-op when there is no bulk writer.
        if (_jobBulkWriter != null)
        {
            await _jobBulkWriter.FlushAsync();
        }
    }

    public async Task CompleteAsync()
    {
        if (_jobBulkWriter != null)
        {
            await _jobBulkWriter.CompleteAsync();
        }
    }
    
    /// <summary>
    /// Gets bulk insertion metrics.
    /// </summary>
    /// <returns>Current bulk insertion metrics</returns>
    public Selmerel.DataTransfer.BulkInsertMetrics GetBulkInsertMetrics()
    {
        // Without a writer, it returns a fresh, default metrics object.
        return _jobBulkWriter?.GetMetrics() ?? new Selmerel.DataTransfer.BulkInsertMetrics();
    }
    
    /// <summary>
    /// Enables or disables bulk insertion for runtime control.
    /// When disabled, all jobs use synchronous insertion.
    /// </summary>
    /// <param name="enabled">True to use bulk insert, false for synchronous insert</param>
    public void SetBulkInsertEnabled(bool enabled)
    {
        // Affects only inserts that start after the change. Items already in the writer's buffer
        // are still written.
        _useBulkInsert = enabled;
    }
    
    /// <summary>
    /// Gets whether bulk insertion is currently enabled.
    /// </summary>
    /// <returns>True if using bulk insert, false if using synchronous insert</returns>
    public bool IsUsingBulkInsert()
    {
        // Reports false when the writer is null, even if the flag is on.
        return _useBulkInsert && _jobBulkWriter != null;
    }

    /// <summary>
    /// Kept for compatibility; always returns true.
    /// </summary>
    /// <param name="jobId">The job ID to wait for</param>
    /// <param name="timeoutMs">Maximum time to wait in milliseconds (default 5000ms)</param>
    /// <returns>Always true</returns>
    [Obsolete("No longer needed - AddJob and InsertJobItem now wait for flush automatically")]
    public bool WaitForJobFlush(Guid jobId, int timeoutMs = 5000)
    {
        // This method is a no-op since AddJob() and InsertJobItem()
        // wait for the bulk writer's result themselves
        return true;
    }

    /// <summary>
    /// Dequeues a batch of jobs from the queue for processing.
    /// </summary>
    /// <param name="currentBatchSize">The current batch size</param>
    /// <returns>List of jobs to process</returns>
    public IReadOnlyList<JobQueueItem> DequeueBatch(int currentBatchSize)
    {
        return Persister.DequeueBatch(currentBatchSize);
    }

    /// <summary>
    /// Dequeues a batch of child jobs from the queue for processing.
    /// </summary>
    /// <param name="currentBatchSize">The current batch size</param>
    /// <returns>List of jobs to process</returns>
    public IReadOnlyList<JobQueueItem> DequeueChildBatch(int currentBatchSize)
    {
        return Persister.DequeueChildBatch(currentBatchSize);
    }
}
