/*
 * Claims file-drop transfer schedules from tenant databases and keeps one file watcher per active
 * schedule. It also batches files whose copy has completed and publishes each batch as one message
 * on the MassTransit bus. Each scheduler pass claims and selects items, queues files already in a
 * directory, reconciles the watchers against the items, checks watcher health at most every 120
 * seconds, then polls the running watchers. A detected file is stored as a pending drop and handed
 * to the copy watcher. When its copy completes, the drop joins a per-job batch under _batchLock,
 * and the first drop of a batch starts a five-second delayed drain. _lock serializes watcher
 * reconciliation and health checks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Scheduler;
using Selmerel.Scheduler.SqlBuilders;
using ICurrentTimeProvider = Selmerel.Core.ICurrentTimeProvider;

namespace Selmerel.Transfer;

[MultiTenantServerComponentType(MultiTenantServerComponentType.Scheduler)]
public class ServerComponentFileDropMonitor : ServerComponentSchedulerBase<FileDropSqlBuilder, ScheduledJobTransfer>
{
    #region Fields & Properties

    /// <summary>
    /// A file whose name starts with this prefix is skipped both when a directory is listed and
    /// when a watcher reports a new file; for example "$PROC_a.csv" is never queued.
    /// </summary>
    public const string ProcessedFilePrefix = "$PROC_";

    private readonly IFileCopyWatcher _fileCopyWatcher;
    private readonly object _lock = new();
    /// <summary>
    /// MinValue makes the first health check in ManageWatcherStatus run on the first pass.
    /// </summary>
    private DateTime _lastMonitoredTime = DateTime.MinValue;
    /// <summary>
    /// Held while adding a drop and checking the processing flag, and while draining a batch, so a
    /// drop cannot slip in between the drain and the flag removal.
    /// </summary>
    private readonly object _batchLock = new();
    /// <summary>
    /// The presence of a key means a delayed drain task is pending for that job; the bool value is
    /// never read.
    /// </summary>
    private readonly ConcurrentDictionary<ScheduledJobIdInfo, bool> _isProcessingBatch = new();

    /// <summary>
    /// Key: item unique.
    /// Value: <see cref="FileWatcher"/>.
    /// <para>
    /// A file watcher instance is created for each item.
    /// All file watchers are run in parallel.
    /// Existing file watchers are updated in case a transfer schedule
    /// is updated with new information e.g. directory path etc.
    /// </para>
    /// </summary>
    private ConcurrentDictionary<long, FileWatcher> FileWatchers { get; } = new();

    /// <summary>
    /// Key: scheduled job id.
    /// Value: <see cref="IReadOnlyList{PendingFileDrop}"/>.
    /// </summary>
    private ConcurrentDictionary<ScheduledJobIdInfo, IList<PendingFileDrop>> CompletedFileDropBatches { get; } = new();

    #endregion

    /// <summary>
    /// The copy watcher is subscribed and started as soon as the component is built; Dispose
    /// unsubscribes and disposes it.
    /// </summary>
    public ServerComponentFileDropMonitor(
        ITenantServerManager tenantServerManager,
        ICurrentTimeProvider currentTimeProvider,
        IFileCopyWatcher fileCopyWatcher)
        : base(tenantServerManager, currentTimeProvider)
    {
        _fileCopyWatcher = fileCopyWatcher;
        _fileCopyWatcher.FileCopyCompleted += FileCopyWatcher_FileCopyCompleted;
        _fileCopyWatcher.Start();
    }

    protected override void ManageSchedules(SchedulerQueryExecutionContextMultiDb
        <FileDropSqlBuilder, ScheduledJobTransfer> context)
    {
        // One scheduler pass: claim and read the file-drop items, then queue files, reconcile
        // watchers and poll, all with the same items.
        var (sqlBuilder, persister, connection, transaction, _) = context;
        var items = ClaimAndGetFileDropItems(sqlBuilder, persister, connection, transaction);
        ProcessExistingFiles(items);
    }

    private List<ScheduledJobTransfer> ClaimAndGetFileDropItems(
        SchedulesSqlBuilder sqlBuilder,
        MultiTenantDbPersisterWithParams<ScheduledJobTransfer> persister,
        IDbConnection connection, IDbTransaction transaction)
    {
        // The claim update runs before the select, so the select also returns items claimed in
        // this call.
        var claimQuery = GetClaimQuery(sqlBuilder, TenantPlaceholderColumn);
        var selectQuery = GetSelectQuery(sqlBuilder);

        try
        {
            var claimedCount = persister.RunSqlNonQuery(claimQuery, connection, transaction);
            var items = persister.RunSqlQuery(selectQuery, connection, transaction, TenantPlaceholderColumn).ToList();
            // Items are returned even when nothing new was claimed, because the select returns
            // every claimed item and the watchers are reconciled against that full list on each
            // pass.
            if (claimedCount <= 0) return items;

            // Counts all selected items per tenant, not only newly claimed ones; for example 3
            // items of tenant A and 1 of tenant B raise two info events, "3 …" and "1 …".
            var tenantCounts = items
                .GroupBy(item => item.TenantSubdomain)
                .Select(group => new { Tenant = group.Key, Count = group.Count() });

            foreach (var tenantCount in tenantCounts)
            {
                RaiseInfoEvent(tenantCount.Tenant, $"{tenantCount.Count} file drop listeners claimed.");
            }

            return items;
        }
        catch (DbProviderException ex)
        {
            RaiseErrorEvent(ex);
            // An empty list reaches UpdateWatchers, which then treats every existing watcher as
            // stale and removes it.
            return [];
        }
    }

    private static SqlUpdate GetClaimQuery(SchedulesSqlBuilder sqlBuilder, SqlSelectItemColumn tenantSubdomainPlaceholderColumn)
    {
        var whereCondition = sqlBuilder.GetWhereCondition();
        return sqlBuilder.BuildClaimQuery(whereCondition, tenantSubdomainPlaceholderColumn);
    }

    private static SqlQuery GetSelectQuery(SchedulesSqlBuilder sqlBuilder)
    {
        var claimedCondition = FileDropSqlBuilder.GetClaimedWhereCondition();
        return sqlBuilder.BuildSelectQuery(claimedCondition);
    }

    /// <summary>
    /// Runs on the copy watcher's completion callback; the key combines job id and tenant, so
    /// batches of different tenants never mix.
    /// </summary>
    private void FileCopyWatcher_FileCopyCompleted(PendingFileDrop pendingFileDrop)
    {
        var key = new ScheduledJobIdInfo(pendingFileDrop.ScheduledTaskId, pendingFileDrop.TenantSubdomain);
        lock (_batchLock)
        {
            // Adding and checking the flag under one lock means a drop arriving while a drain is
            // pending joins that batch instead of starting a second task.
            AddToBatch(key, pendingFileDrop);
            if (IsBatchProcessing(key))
            {
                return;
            }

            try
            {
                StartBatchProcessing(key);
            }
            catch (MassTransit.MassTransitException ex)
            {
                RaiseErrorEvent(ex, key.TenantSubdomain);
            }
        }
    }

    /// <summary>
    /// Called only under _batchLock; after a drain the list is cleared but kept, so the key stays
    /// in the dictionary.
    /// </summary>
    private void AddToBatch(ScheduledJobIdInfo key, PendingFileDrop pendingFileDrop)
    {
        if (!CompletedFileDropBatches.ContainsKey(key))
        {
            CompletedFileDropBatches[key] = new List<PendingFileDrop>();
        }

        CompletedFileDropBatches[key].Add(pendingFileDrop);
    }

    private bool IsBatchProcessing(ScheduledJobIdInfo key)
    {
        return _isProcessingBatch.ContainsKey(key);
    }

    private void StartBatchProcessing(ScheduledJobIdInfo key)
    {
        // The flag is set before the task starts, so drops during the delay only accumulate.
        // Example: drops at 0, 2 and 4 seconds go into one message published after about 5
        // seconds, and a drop at 6 seconds starts a new batch.
        _isProcessingBatch.TryAdd(key, true);

        Task.Run(async () =>
        {
            await Task.Delay(TimeSpan.FromSeconds(5));

            List<PendingFileDrop> drops;
            lock (_batchLock)
            {
                try
                {
                    // Copies and clears the list under the lock, so publishing can happen outside
                    // it without blocking new drops.
                    drops = CompletedFileDropBatches[key].ToList();
                    CompletedFileDropBatches[key].Clear();
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(ex, key.TenantSubdomain);
                    return;
                }
                finally
                {
                    // Removing the flag in finally lets the next drop start a new batch even when
                    // draining throws.
                    _isProcessingBatch.TryRemove(key, out _);
                }
            }

            if (drops.Count > 0)
            {
                await SendToQueue(key, drops);
            }
        });
    }

    /// <summary>
    /// Publish failures are reported but not rethrown; the drained drops are not put back into the
    /// batch.
    /// </summary>
    private async Task SendToQueue(ScheduledJobIdInfo item, IReadOnlyList<PendingFileDrop> fileDrops)
    {
        try
        {
            RaiseInfoEvent(item.TenantSubdomain, $"Queueing {fileDrops.Count} files for scheduled job {item.Id}");
            var queueMessage = new FileDropJobQueueMessage(item.TenantSubdomain, item.Id, fileDrops);
            await JaldaLinContext.MassTransitBus.Publish(queueMessage);
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex,item.TenantSubdomain);
        }
    }

    /// <summary>
    /// Processes all existing files in the file watchers.
    /// </summary>
    /// <param name="items">Collection of file drop schedules that exists.</param>
    private void ProcessExistingFiles(IReadOnlyList<ScheduledJobTransfer> items)
    {
        foreach (var item in items)
        {
            // A missing watcher means the item is new to this instance, for example on the first
            // pass after a restart.
            var notExist = !FileWatchers.ContainsKey(item.Id);
            // The pattern shows RunOnEmailDropSchedule is a kind of RunOnFileDropSchedule; email
            // drops are excluded from the startup directory scan.
            var isFileDrop = item.Schedule is RunOnFileDropSchedule and not RunOnEmailDropSchedule;
            var host = GetHost(item);
            var schedule = (RunOnFileDropSchedule)item.Schedule;
            // The file context is set once, from the creator and the host proxy, and later
            // directory listings and existence checks reuse it.
            schedule.FileContext ??= new ResourceCatalogContext(item.CreatedBy, host.Proxy);
            if (notExist && isFileDrop)
            {
                // Attempt to restore file watchers after server is bounced.
                ProcessExistingFile(item);
            }
        }

        // Startup files are queued before watchers are registered, then watchers are reconciled,
        // checked and polled in that order.
        UpdateWatchers(items);
        ManageWatcherStatus();

        PollWatchers();
    }

    private void PollWatchers()
    {
        // to avoid enumeration issue
        var watchers = FileWatchers.Values
            .Where(watcher => watcher.IsRunning)
            .ToList();

        foreach (var watcher in watchers)
        {
            try
            {
                watcher.Poll();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex, watcher.Host.Name);
            }
        }
    }

    private void ProcessExistingFile(ScheduledJobTransfer item)
    {
        try
        {
            var schedule = (RunOnFileDropSchedule)item.Schedule;

            // ignore if the file won't be renamed
            // otherwise, all files in every run will be queued for processing,
            // including ones that have already been processed.
            if (!schedule.ProcessExistingFilesOnStartup || !schedule.RenameDroppedFile) return;

            // The prefix check in CanProcessFile repeats the listing filter and also drops paths
            // with a blank file name.
            var files = GetUnprocessedFilesFromDirectory(schedule).ToList();
            AddPendingFileDrop(item, files.Where(CanProcessFile).ToList());
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex, item.TenantSubdomain);
        }
    }

    private IEnumerable<string> GetUnprocessedFilesFromDirectory(RunOnFileDropSchedule fileDrop)
    {
        // An empty or whitespace filter becomes "*.*". Directories are excluded, and
        // subdirectories are searched only when the schedule asks for it.
        var filter = string.IsNullOrWhiteSpace(fileDrop.Filter) ? "*.*" : fileDrop.Filter;
        var options = new ListOptions(fileDrop.DirectoryToWatch, filter)
        {
            IncludeDirectories = false,
            Recursive = fileDrop.IncludeSubdirectories,
        };

        var files = CloudPath.GetList(options, fileDrop.FileContext);

        return files
            .Where(file => !FilePath.GetFileName(file.FullName).StartsWith(ProcessedFilePrefix))
            .Select(file => file.FullName);
    }

    /// <summary>
    /// False for a blank file name or one carrying ProcessedFilePrefix; otherwise true.
    /// </summary>
    private static bool CanProcessFile(string filePath)
    {
        var fileName = FilePath.GetFileName(filePath);
        if (string.IsNullOrWhiteSpace(fileName)) return false;

        return !fileName.StartsWith(ProcessedFilePrefix);
    }

    private void AddPendingFileDrop(ScheduledJobTransfer item, List<string> filePaths)
    {
        RaiseInfoEvent(
            item.TenantSubdomain,
            $"Pending processing {filePaths.Count} files for scheduled job {item.Id}");

        var databaseInfo = GetDatabaseInfo(item.TenantSubdomain);
        var persister = new PendingFileDropPersister(databaseInfo, 10);
        var schedule = (RunOnFileDropSchedule)item.Schedule;

        foreach (var file in filePaths)
        {
            // UniqueKey joins the raw path with the schedule's creation time; DroppedFilePath
            // holds the path converted by FilePath.ToClient.
            var pendingFileDrop = new PendingFileDrop
            {
                ScheduledTaskId = item.Id,
                DroppedFilePath = FilePath.ToClient(null, file),
                Status = DroppedFileStatus.Dropped,
                LastMonitored = DateTime.UtcNow,
                CreatedBy = item.CreatedBy,
                UniqueKey = $"{file}_{item.CreateDtTm}",
                TenantSubdomain = item.TenantSubdomain,
                FileContext = schedule.FileContext ?? new ResourceCatalogContext(item.CreatedBy, GetHost(item).Proxy),
            };

            try
            {
                // The drop is enqueued only after the insert returns its id; on a database error
                // that file is reported and skipped while the remaining files continue.
                pendingFileDrop.Id = persister.InsertIfNotExistsAndGetId(pendingFileDrop).Id;
                _fileCopyWatcher.Enqueue(pendingFileDrop);
            }
            catch (DbProviderException ex)
            {
                RaiseErrorEvent(ex, item.TenantSubdomain);
            }
        }
    }

    private void watcher_FileCreated(object? sender, FileWatcherEventArgs e)
    {
        // Rejects processed-prefix names and names outside the schedule's wildcard before storing
        // a single-file pending drop.
        if (!CanProcessFile(e.FilePath) ||
            !IsFilePathMatchingScheduleFilter(e.FilePath, e.ScheduledItem.Schedule))
        {
            return;
        }

        AddPendingFileDrop((ScheduledJobTransfer)e.ScheduledItem, new List<string> { e.FilePath });
    }

    private bool IsFilePathMatchingScheduleFilter(string filePath, Schedule schedule)
    {
        // Non-file-drop schedules accept any path. Otherwise only the file name is matched, for
        // example "report.csv" against "*.csv" matches, and a blank filter means "*.*".
        if (schedule is not RunOnFileDropSchedule fileDropSchedule) return true;
        var filter = string.IsNullOrWhiteSpace(fileDropSchedule.Filter)
            ? "*.*"
            : fileDropSchedule.Filter;

        var fileName = FilePath.GetFileName(filePath);
        if (string.IsNullOrWhiteSpace(fileName) || !CloudHelper.MatchesWildcard(fileName, filter)) return false;

        return true;
    }

    private void watcher_UnhandledException(object? sender, UnhandledErrorEventArgs e)
    {
        // If the sender is not a FileWatcher, a null host is reported.
        var watcher = sender as FileWatcher;
        RaiseErrorEvent(watcher?.Host, e.ErrorInfo);
    }

    private void UpdateWatchers(IEnumerable<ScheduledJobTransfer> items)
    {
        HashSet<long> itemsFound = [];

        // Reconciles watchers with the claimed items: adds missing ones, replaces changed ones and
        // removes the rest.
        lock (_lock)
        {
            // check new and updated transfer items
            var fileDrops = items
                .Where(item => item is not null &&
                               item.IsActive &&
                               item.Schedule is RunOnFileDropSchedule);

            foreach (var item in fileDrops)
            {
                itemsFound.Add(item.Id);
                if (FileWatchers.TryGetValue(item.Id, out var watcher))
                {
                    // An unchanged UpdateDtTm means the schedule is unchanged and the watcher is
                    // kept.
                    if (item.UpdateDtTm == watcher.ScheduleItem.UpdateDtTm)
                    {
                        continue;
                    }

                    RaiseInfoEvent(item.TenantSubdomain, $"Updating watcher for {item.Id}");
                    // The old watcher is stopped first, and a new one is registered only if
                    // removal succeeded.
                    var removed = Remove(watcher.ScheduleItem.Id);
                    if (removed)
                    {
                        RegisterWatcher(item);
                    }
                }
                else
                {
                    RaiseInfoEvent(item.TenantSubdomain, $"Adding watcher for {item.Id}");
                    RegisterWatcher(item);
                }
            }

            // Any watcher whose id is not among the active file-drop items is stopped and removed,
            // including those of inactive items; ConcurrentDictionary allows removal while its
            // keys are enumerated.
            var staleWatchers = FileWatchers.Keys.Where(id => !itemsFound.Contains(id));
            foreach (var id in staleWatchers)
            {
                Remove(id);
            }
        }
    }

    private bool Remove(long itemId)
    {
        // Returns false when no watcher exists under that id; otherwise stops the removed watcher.
        if (!FileWatchers.TryRemove(itemId, out var watcher)) return false;

        watcher.Stop();
        return true;
    }

    private void RegisterWatcher(ScheduledJobTransfer item)
    {
        try
        {
            if (!item.IsActive) return;

            var host = GetHost(item);
            var watcher = new FileWatcher(host, item);
            watcher.FileCreated += watcher_FileCreated;
            watcher.UnhandledException += watcher_UnhandledException;
            // The watcher enters the dictionary before starting, so if the start throws it stays
            // there not running and ManageWatcher retries it once its directory exists.
            FileWatchers.TryAdd(item.Id, watcher);
            watcher.CreateAndStartWatcher();
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(ex, item.TenantSubdomain);
        }
    }

    /// <summary>
    /// For each file watcher, attempt to start the watchers,
    /// in case initially the start fails,
    /// and attempt to recover a stopped watcher.
    /// </summary>
    private void ManageWatcherStatus()
    {
        lock (_lock)
        {
            // Throttles health checks to one per 120 seconds, using local time.
            if ((DateTime.Now - _lastMonitoredTime).TotalSeconds < 120) return;
            _lastMonitoredTime = DateTime.Now;

            foreach (var watcher in FileWatchers.Values)
            {
                try
                {
                    ManageWatcher(watcher);
                }
                catch (Exception ex)
                {
                    RaiseErrorEvent(ex, watcher.ScheduleItem.TenantSubdomain);
                }
            }
        }
    }

    private void ManageWatcher(FileWatcher watcher)
    {
        // A watcher with an error is reported on every check and is never restarted here.
        if (watcher.HasError)
        {
            RaiseErrorEvent(watcher.Host, watcher.ErrorInfo);
            return;
        }

        var item = watcher.ScheduleItem;
        if (item.Schedule is not RunOnFileDropSchedule fileDrop) return;

        if (watcher.IsRunning)
        {
            // Email-drop watchers are left running without a directory check.
            if (item.Schedule is RunOnEmailDropSchedule) return;
            if (FilePath.DirectoryExists(watcher.DirectoryToWatch, fileDrop.FileContext)) return;

            var errorInfo = new ErrorInfo
            {
                Message = string.Format(
                    Localizable.Messages.FileDropJobP0FileWatcherStoppedBecauseWatchedDirectoryP1WasInaccessible.Text,
                    item.Id, watcher.DirectoryToWatch),
            };

            RaiseErrorEvent(errorInfo, item.TenantSubdomain);

            // A stopped watcher is restarted by a later check once its directory is accessible
            // again.
            watcher.Stop();
        }
        else
        {
            // A stopped watcher is started only when its directory exists, so a missing directory
            // is retried silently on each check.
            if (!FilePath.DirectoryExists(watcher.DirectoryToWatch, fileDrop.FileContext)) return;
            var message = string.Format(
                Localizable.Messages.FileDropJobP0WatcherStartedForDirectoryP1.Text, item.Id, watcher.DirectoryToWatch);
            RaiseInfoEvent(item.TenantSubdomain, message);
            watcher.CreateAndStartWatcher();
        }
    }

    private void StopAll()
    {
        foreach (var watcher in FileWatchers.Values)
        {
            try
            {
                // Each watcher is stopped separately, and exceptions are swallowed so one failure
                // does not block the rest.
                watcher.Stop();
            }
            catch (Exception)
            {
                // Don't want this to throw and cause more problems on shutdown.
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Watchers are stopped and the handler detached before the copy watcher is disposed,
            // so no completion reaches a disposed component through this subscription.
            StopAll();
            _fileCopyWatcher.FileCopyCompleted -= FileCopyWatcher_FileCopyCompleted;
            _fileCopyWatcher.Dispose();
        }

        base.Dispose(disposing);
    }
}
