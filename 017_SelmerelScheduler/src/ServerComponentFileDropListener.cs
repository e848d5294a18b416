/*
 * Keeps one file watcher for each active file-drop job assigned to this server, and records each
 * dropped file as a pending file drop. On start it only scans for files that are already waiting.
 * Each pulse first claims file-drop jobs that have no server and loads this server's active ones.
 * It then rebuilds watchers whose job changed, removes watchers for jobs no longer loaded, checks
 * watcher health at most every two minutes and polls the running watchers. Watchers live in a
 * concurrent dictionary keyed by job Id, and changes to that set and health checks run under one
 * lock. Files found by a scan and files reported by a watcher both end in AddPendingFileDrop,
 * which saves the record and stamps the host's pending-file-drop update time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using ScheduledTask = Selmerel.Core.ScheduledJobTransfer;

namespace Selmerel.Scheduler
{
    public class ServerComponentFileDropListener<T> : JobAutomationComponentBase<T> where T : ScheduledJob
    {
        /// <summary>
        /// Value stored in ScheduleType for file-drop jobs; it is used both to claim jobs and to
        /// load them.
        /// </summary>
        private const string STR_FileDrop = "FileDrop";
        /// <summary>
        /// Watchers keyed by scheduled job Id; TryAdd keeps any existing entry, so one Id maps to
        /// at most one watcher.
        /// </summary>
        private readonly ConcurrentDictionary<long, FileWatcher<T>> _FileWatchers = new ConcurrentDictionary<long, FileWatcher<T>>();
        /// <summary>
        /// Serializes UpdateWatchers and ManageWatcherStatus so a health check never runs while
        /// watchers are being replaced or removed.
        /// </summary>
        private readonly object _Locker = new object();
        /// <summary>
        /// Time of the last health check; starting at MinValue makes the first ManageWatcherStatus
        /// call run at once.
        /// </summary>
        private DateTime _LastMonitored = DateTime.MinValue;
        private readonly PendingFileDropPersister PendingFileDropPersister;

        public ServerComponentFileDropListener(IServerComponentHost host, ScheduledJobPersister<T> jobPersister, IScheduleLogPersister logPersister)
            : base(host, jobPersister, logPersister)
        {
            PendingFileDropPersister = new PendingFileDropPersister(host, 10);
        }

        #region Overrides
        protected override ServerComponentTypes ComponentType { get { return ServerComponentTypes.FileDropListener; } }

        /// <summary>
        /// No watchers are created here; the first Pulse registers them, so start-up only records
        /// files that are already waiting.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                base.OnStart();

                var items = LoadItems();

                //Check if file dropped before the server starts
                ProcessExistingFiles(items);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        protected override void Pulse()
        {
            try
            {
                // Claiming and loading repeat on every pulse, so jobs that are added, edited,
                // deactivated or moved to another server are picked up without a restart.
                var items = LoadItems();
                //Get list of items from db and update the watchers
                UpdateWatchers(items);
                ManageWatcherStatus();
                Poll();
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        public override void SafeShutdownRequested()
        {
            base.SafeShutdownRequested();
            StopAll();
        }

        #endregion
        private IEnumerable<T> LoadItems()
        {
            // Must run before the select so that jobs just claimed for this host are among the
            // loaded items.
            GrabAllAvailableTasks();
            // Selects rows where IsActive is true, ScheduleType is the file-drop value and
            // ServerName equals this host's name.
            var whereClause = new SqlBinaryOperator(
                new SqlBinaryOperator(SqlBinaryOperator.Create(nameof(ScheduledTask.IsActive), true), SqlBinaryOperator.Create(nameof(ScheduledTask.ScheduleType), STR_FileDrop)),
                SqlBinaryOperator.Create(nameof(ScheduledTask.ServerName), Host.Name));

            return ItemPersister.GetItems(null, whereClause);
        }

        private void GrabAllAvailableTasks()
        {
            // update item if server name is not present
            var updateDom = new SqlUpdate("ScheduledTask");
            // The row and update locks hold the matched rows during the update, so two servers
            // claiming at the same moment don't both set ServerName on the same row.
            updateDom.AddHints("ROWLOCK", "UPDLOCK");
            updateDom.AddSet("ServerName", Host.Name);
            // Claims only file-drop rows that have no ServerName, whether active or not, because
            // IsActive is not part of this filter.
            updateDom.Where.AddBinaryExpression("ScheduleType", STR_FileDrop);
            updateDom.Where.AddBinaryExpression("ServerName", new SqlNull(), SqlBinaryOperatorType.Is);
            var sqlCommand = Host.DbInfo.CreateSqlCodeGenerator(updateDom).GenerateSql();

            using (var con = Host.CreateAndOpenConnection())
            {
                var records = Host.Provider.ExecuteNonQuery(sqlCommand, con);
                if (records > 0) RaiseInfoEvent("{0} file drop listeners claimed.", records);
            }
        }

        private void UpdateWatchers(IEnumerable<T> items)
        {
            // Ids of jobs still present in this pulse; any watcher whose Id is missing from this
            // set is removed afterwards.
            var itemsFound = new Dictionary<long, long>();
            lock (_Locker)
            {
                // Jobs with another schedule type get no watcher, so their watchers fall out in
                // the removal pass below.
                foreach (var item in items.Where(item => item.IsActive && item.Schedule is RunOnFileDropSchedule))
                {
                    // A duplicate Id among the loaded items makes Add throw, which ends this pulse
                    // through the catch in Pulse.
                    itemsFound.Add(item.Id, item.Id);
                    if (_FileWatchers.TryGetValue(item.Id, out var watcher))
                    {
                        // A different UpdateDtTm means the job row was saved again, so the watcher
                        // is rebuilt with the new settings; an equal stamp leaves the running
                        // watcher untouched.
                        if (watcher.ScheduleItem.UpdateDtTm != item.UpdateDtTm)
                        {
                            // remove and recreate
                            Remove(watcher.ScheduleItem.Id);
                            RegisterWatcher(item, LogPersister);
                        }
                    }
                    else
                    {
                        RegisterWatcher(item, LogPersister);
                    }
                }

                // Keys returns a snapshot, so removing entries inside the loop below does not
                // disturb the enumeration.
                var watcherIds = _FileWatchers.Keys.Where(id => !itemsFound.ContainsKey(id));
                foreach (var id in watcherIds)
                {
                    Remove(id);
                }
            }
        }

        private void Remove(long itemId)
        {
            // An Id with no watcher is ignored; the entry is removed before Stop, so Poll and the
            // health check no longer see the watcher once it is stopping.
            if (!_FileWatchers.TryRemove(itemId, out var watcher)) 
                return;
            
            watcher.Stop();
        }

        private void RegisterWatcher(T item, IScheduleLogPersister logPersister)
        {
            try
            {
                if (!item.IsActive) 
                    return;

                // Handlers are attached before Start, so a file reported during start-up already
                // reaches AddPendingFileDrop.
                var watcher = new FileWatcher<T>(this, item);
                watcher.FileCreated += watcher_FileCreated;
                watcher.UnhandledException += watcher_UnhandledException;
                // The watcher is added before Start, so a watcher whose Start throws stays
                // registered and the health check can retry it.
                _FileWatchers.TryAdd(item.Id, watcher);
                watcher.Start(logPersister);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        private void ProcessExistingFiles(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                ProcessExistingFile(item);
            }
        }

        private void ProcessExistingFile(T item)
        {
            List<SubmissionFile> unprocessedFiles;
            Dictionary<string, PendingFileDrop> pendingItems;
            try
            {
                // Submission jobs list their files through a SubmissionPoller and keep no
                // persisted pending list; repeats are caught later by the submission Id check in
                // AddPendingFileDrop.
                switch (item.Schedule)
                {
                    case RunOnSubmissionSchedule submissionSchedule:
                    {
                        var submissionPoller = new SubmissionPoller(submissionSchedule);

                        unprocessedFiles = submissionPoller.GetFiles(null).ToList();
                        pendingItems = new Dictionary<string, PendingFileDrop>();

                        break;
                    }

                    default:
                    {
                        // Any schedule that is not a submission schedule is treated as a file-drop
                        // schedule; any other type makes the cast throw, and only an error event
                        // is raised.
                        var schedule = (RunOnFileDropSchedule)item.Schedule;
                        // Existing files are scanned only when both ProcessExistingFilesOnStartup
                        // and RenameDroppedFile are set; otherwise this job is skipped.
                        if (!schedule.ProcessExistingFilesOnStartup || !schedule.RenameDroppedFile)
                            return;

                        var unprocessedFilesFromDirectory = GetUnprocessedFilesFromDirectory(schedule);

                        unprocessedFiles = new List<SubmissionFile>();
                        unprocessedFilesFromDirectory.ForEach(e => {
                            unprocessedFiles.Add(new SubmissionFile()
                            {
                                FilePath = e,
                                SubmissionId = null
                            });
                        });

                        var persistedItems = PendingFileDropPersister.GetDroppedItems(item.Id);
                        // Pending drops already recorded for this job, keyed by path, so a file
                        // already queued is not queued again; two records with the same path make
                        // ToDictionary throw, and the catch then skips this job.
                        pendingItems = persistedItems.ToDictionary(fd => fd.DroppedFilePath);

                        break;
                    }
                }

                // process any file that is not already being processed
                foreach (var file in unprocessedFiles.Where(file => CanProcessFile(file.FilePath) && !pendingItems.ContainsKey(file.FilePath)))
                {
                    // Submission files keep their Id so the existence check can reject repeats;
                    // directory files pass 0, which skips that check.
                    if (file.SubmissionId != null)
                        AddPendingFileDrop(item.Id, file.FilePath, file.SubmissionId.Value);
                    else
                        AddPendingFileDrop(item.Id, file.FilePath, subMissionId: 0L);
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        private IEnumerable<string> GetUnprocessedFilesFromDirectory(RunOnFileDropSchedule fileDrop)
        {
            // Example: IncludeSubdirectories set to true with an empty Filter lists "*.*" in the
            // directory and all of its subdirectories.
            var d = fileDrop.IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var filter = string.IsNullOrEmpty(fileDrop.Filter) ? "*.*" : fileDrop.Filter;
            var files = FilePath.GetFiles(fileDrop.DirectoryToWatch, filter, d).Where(file => !file.StartsWith("$$Proc_"));

            return files;
        }

        #region Watcher Events
        //watcher creates this pending job upon file drop
        private void watcher_FileCreated(object sender, FileWatcherEventArgs e)
        {
            // Blank names and names starting with "$PROC_" are ignored, the same rule that
            // start-up scans use.
            if (!CanProcessFile(e.FilePath)) return;

            AddPendingFileDrop(e.ScheduledItem.Id, e.FilePath, e.SubmissionId);
        }

        private bool CanProcessFile(string filePath)
        {
            var fName = FilePath.GetFileName(filePath);
            if (string.IsNullOrWhiteSpace(fName)) return false;
            return !fName.StartsWith("$PROC_");
        }

        private void AddPendingFileDrop(long itemId, string filePath, long subMissionId = 0L)
        {
            try
            {
                // A positive submission Id is checked against stored submissions so one submission
                // is not queued twice; 0 or less skips the check, as it does for directory files.
                if (subMissionId > 0L)
                {

                    var submissionExists = PendingFileDropPersister.CheckSubmissionExsists(subMissionId);

                    if (submissionExists)
                        return;
                }

                // The path is stored in its client form, and every new record starts in Dropped
                // status with the current UTC time as LastMonitored.
                var pItem =  new PendingFileDrop
                {
                    ScheduledTaskId = itemId,
                    DroppedFilePath = FilePath.ToClient(Host, filePath),
                    Status = DroppedFileStatus.Dropped,
                    LastMonitored = DateTime.UtcNow,
                    SubmissionId = subMissionId
                };

                using (var connection = Host.CreateAndOpenConnection())
                {
                    PendingFileDropPersister.Save(pItem, connection, null);

                    // Set only after Save returns, so a failed save leaves the stamp unchanged.
                    Host.LastUpdateDates.PendingFileDrop = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                // Failures are raised as error events rather than thrown, so one bad file does not
                // stop a scan or a watcher callback.
                RaiseErrorEvent(ex);
            }
        }

        private void watcher_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseErrorEvent(e.ErrorInfo);
        }
        #endregion

        #region Check Watchers
        public void ManageWatcherStatus()
        {
            lock (_Locker)
            {
                // Example: a check at 10:00:00 runs; a pulse at 10:01:30 returns here after 90
                // seconds; the next pulse at or after 10:02:00 runs. The clock used is local time.
                if ((DateTime.Now - _LastMonitored).TotalSeconds < 120) return;
                _LastMonitored = DateTime.Now;

                foreach (var watcher in _FileWatchers.Values)
                {
                    ManageWatcher(watcher, LogPersister);
                }
            }
        }
        private void ManageWatcher(FileWatcher<T> watcher, IScheduleLogPersister persister)
        {
            // Watchers flagged with an error are left as they are, neither stopped nor restarted.
            if (watcher.HasError == true) return;

            if (watcher.IsRunning)
            {
                // A running directory watcher whose directory has gone is stopped with an error
                // event; submission watchers have no directory to check.
                if (watcher.IsWatchingSubmission == false && !FilePath.DirectoryExists(watcher.DirectoryToWatch))
                {
                    var item = new ErrorInfo
                    {
                        Message = string.Format(
                            Messages.FileDropJobP0FileWatcherStoppedBecauseWatchedDirectoryP1WasInaccessible.Text,
                            watcher.ScheduleItem.Id, watcher.DirectoryToWatch)
                    };
                    RaiseErrorEvent(item);
                    watcher.Stop();
                }

                return;
            }

            // A stopped watcher is restarted once its directory exists again, with an info event
            // raised first.
            if (FilePath.DirectoryExists(watcher.DirectoryToWatch))
            {

                var message = string.Format(Messages.FileDropJobP0WatcherStartedForDirectoryP1.Text, watcher.ScheduleItem.Id, watcher.DirectoryToWatch);
                var serverEvent = new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = message
                };

                RaiseEvent(serverEvent);
                watcher.Start(persister);
                return;
            }
            
            // A stopped submission watcher is restarted even though it has no directory to check.
            if (watcher.IsWatchingSubmission)
            {
                var message = string.Format(Messages.SubmissionJobWatcherStarted.Text);
                var serverEvent = new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = message
                };

                RaiseEvent(serverEvent);
                watcher.Start(persister);
                return;
            }
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Watchers are stopped only on explicit disposal, after the base class has been
            // disposed.
            if (disposing) StopAll();
        }



        public void StopAll()
        {
            // Each Stop is wrapped so that one failing watcher does not keep the others from
            // stopping; entries stay in the dictionary.
            foreach (var watcher in _FileWatchers.Values)
            {
                try { watcher.Stop(); }
                catch (Exception) { }
            }
        }
        #endregion

        #region Poll Directories
        internal void Poll()
        {
            // Only running watchers are polled; stopped watchers wait for the health check to
            // restart them.
            var watchers = _FileWatchers.Values.Where(watcher => watcher.IsRunning);
            foreach (var watcher in watchers)
            {
                watcher.Poll();
            }
        }
        #endregion
    }
}
