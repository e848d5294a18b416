/*
 * Periodically purges old job info, server and API logs, expired upload/download folders and
 * day-old async jobs. Pulse does nothing unless this instance is the primary poller; it then calls
 * three Manage methods. Each one checks the configured hour window and runs its purge when enough
 * time has passed since its last run, or when a failed attempt is due for retry. Each purge kind
 * has a pair of timestamps: the time of the last run and the time of the last failure, where
 * DateTime.MaxValue means the last attempt succeeded. The heavier purges suspend the host pulse
 * and resume it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Database;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

public class ServerComponentPurgeManager : ServerComponentBase
{
	private readonly JobInfoPersister _jobInfoPersister;
	private readonly JobQueuePersister _jobQueuePersister;
	/// <summary>
	/// The failure timestamps start at construction time. Five minutes after startup,
	/// RetryLastUnsuccessfulPurge therefore returns true and the first purge of each kind runs
	/// inside the window. A success then sets MaxValue, so later runs wait for the regular
	/// interval.
	/// </summary>
	private DateTime _lastUnsuccessfulAsyncJobPurge;
	private DateTime _lastUnsuccessfulFileUploadDownloadDirectoryPurge;
	private DateTime _lastUnsuccessfulPurge;
	private DateTime _lastAsyncJobsPurge = DateTime.Now;
	private DateTime _lastFileUploadDownloadDirectoryPurge = DateTime.Now;
	private DateTime _lastPurge = DateTime.Now;

	public ServerComponentPurgeManager(IServerComponentHost host) : base(host)
	{
		_jobInfoPersister = new JobInfoPersister(Host);
		_jobQueuePersister = new JobQueuePersister(Host);
		_lastUnsuccessfulPurge = DateTime.Now;
		_lastUnsuccessfulFileUploadDownloadDirectoryPurge = DateTime.Now;
		_lastUnsuccessfulAsyncJobPurge = DateTime.Now;
	}

	protected override ServerComponentTypes ComponentType => ServerComponentTypes.PurgeManager;

	protected override void Pulse()
	{
		// do not purge logs and file system when the run is from console app UI
		// On Console app UI, during publish process, the server does not work in any way
		// and purge is called recursively. It causes a breakdown
		if (!JaldaLinContext.IsPrimaryPoller)
		{
			return;
		}
		
		ManageLogPurge();

		ManageFileUploadDownloadDirectoryPurge();

		ManageAsyncJobsPurge();
	}

	private void PurgeFileUploadDownloadDirectory()
	{
		var fileCount = 0;

		try
		{
			Host.SuspendPulse();

			fileCount = PurgeDirectory();

			// MaxValue marks success, so no retry is scheduled.
			_lastUnsuccessfulFileUploadDownloadDirectoryPurge = DateTime.MaxValue;
		}
		catch (Exception ex)
		{
			RaiseEventWithMessage("Error purging file Upload/Download Directory", new ErrorInfo(ex));
			_lastUnsuccessfulFileUploadDownloadDirectoryPurge = DateTime.Now;
		}
		finally
		{
			// Raised even after a failure; fileCount is then 0 because it is only assigned when
			// PurgeDirectory returns.
			RaiseInfoEvent(Localizable.Messages.ServerDirectoryFilesOlderThanP0HoursDeletedP1.Text, fileCount);
			Host.ResumePulse();
		}
	}

	private void PurgeAsyncJobs()
	{
		int purgedAsyncItemCount = 0;
		try
		{
			Host.SuspendPulse();

			// Both deletions use a cutoff of one day before now, each computed at its own call.
			_jobInfoPersister.DeleteDayOldAsyncJobInfos(DateTime.Now.AddDays(-1));

			purgedAsyncItemCount = _jobQueuePersister.DeleteAsyncJobsOlderThanADay(DateTime.Now.AddDays(-1));

			_lastUnsuccessfulAsyncJobPurge = DateTime.MaxValue;
		}
		catch (Exception ex)
		{
			RaiseEvent(ServerEventType.Error, new UserInfo(Host.Name), new ErrorInfo(ex));
			_lastUnsuccessfulAsyncJobPurge = DateTime.Now;
		}
		finally
		{
			Host.ResumePulse();
			// Reported only when queue entries were deleted; the count does not include the
			// deleted job infos.
			if (purgedAsyncItemCount > 0)
			{
				RaiseInfoEvent(Localizable.Messages.AsyncRequestsOlderThanADayWerePurgedP0.Text, purgedAsyncItemCount);
			}
		}
	}

	private int PurgeDirectory()
	{
		var fileCount = 0;

		var infos = GetDownloadInfos();
		// Only immediate subdirectories of the upload directory are candidates for deletion.
		var dir = new DirectoryInfo(Host.ServerProfile.PublishingProperties.FileUploadSettings.FileUploadDirectory);
		var foldersInServerDir = dir.EnumerateDirectories().ToArray();

		foreach (var file in infos)
		{
			var isDeleted = DeleteDownloadInfo(file, foldersInServerDir);
			// The path info is removed from the host for every expired entry, whether or not its
			// folder was deleted.
			Host.DeleteDownloadPathInfo(file);
			if (isDeleted)
			{
				fileCount++;
			}
		}

		return fileCount;
	}

	private static bool DeleteDownloadInfo(DownloadPathInfo file, IEnumerable<DirectoryInfo> foldersInServerDir)
	{
		var filePath = file.AbsolutePath;

		var path = filePath?.RemoveLastNode('\\');
		// A null absolute path, or a null result from RemoveLastNode, counts as not deleted.
		if (path == null) return false;

		var directoryInfo = new DirectoryInfo(path);
		// The folder is deleted recursively only if its full name matches a direct child of the
		// upload directory.
		if (!foldersInServerDir.Any(dir => dir.FullName == directoryInfo.FullName)) return false;

		directoryInfo.Delete(recursive: true);
		return true;
	}

	private IEnumerable<DownloadPathInfo> GetDownloadInfos()
	{
		// An entry expires when the hours since UploadDtTm reach TimeToLiveHours; for example, an
		// entry uploaded 30 hours ago with a 24-hour TTL is returned. This compares against local
		// time.
		return Host.GetDownloadPathInfos().Where(info => DateTime.Now.Subtract(info.UploadDtTm).TotalHours >= info.TimeToLiveHours);
	}

	public void PurgeLog()
	{
		try
		{
			Host.SuspendPulse();
			// Stores this thread's id in the shared RepositoryConnectionsSuspended flag and blocks
			// for 500 ms before deleting; the flag is reset to 0 in both catch and finally.
			Interlocked.Exchange(ref JaldaLinContext.RepositoryConnectionsSuspended, Environment.CurrentManagedThreadId);
			Task.Delay(500).Wait();

			var jobFilter = new JobListFilter
			{
				MaxQueuedTime = DateTime.UtcNow.AddDays(-Host.ClusterSettings.PurgeJobInfoAfter),
				JobStatus = JobStatusGroups.Done
			};

			PurgeJobInfo(jobFilter);

			_lastUnsuccessfulPurge = DateTime.MaxValue;
		}
		catch (Exception ex)
		{
			Interlocked.Exchange(ref JaldaLinContext.RepositoryConnectionsSuspended, 0);
			RaiseEvent(ServerEventType.ErrorPurgingLog, new UserInfo(Host.Name), new ErrorInfo(ex));
			_lastUnsuccessfulPurge = DateTime.Now;
		}
		finally
		{
			Interlocked.Exchange(ref JaldaLinContext.RepositoryConnectionsSuspended, 0);
			Host.ResumePulse();
			// The completion message is raised even when the purge failed.
			RaiseInfoEvent(Localizable.Messages.JobInfoOlderThanP0DaysWasPurged.Text, Host.ClusterSettings.PurgeJobInfoAfter);
		}
	}

	private void PurgeJobInfo(JobListFilter filter)
	{
		// Chunk size and command timeout come from config; messages from the purge are raised as
		// server events with their severity.
		var purge = new JobInfoPurge(Host.DbInfo, Host.ConnectProperties.ConfigParameters.PurgeChunkSize, Host.ConnectProperties.ConfigParameters.PurgeCommandTimeoutSeconds, (severity, message) => RaiseEvent(new ServerEvent() { Severity = severity, Message = message }));
		purge.DeleteJobInfos(filter);
	}

	private void PurgeStaleEvents() //  This method purges stale server events (server log).
	{
		try
		{
			RaiseInfoEvent(Localizable.Messages.ServerLogOlderThanP0DaysPurgeStarting.Text, Host.ClusterSettings.PurgeEventInfoAfter);
			
			var tableInfo = new TableInfo(PersistableTableBaseExtensionMethods.GetTableName(typeof(ServerEvent)), Host.DbInfo.TableSchema);
			var partitionManager = new TablePartitionManager(Host.DbInfo);

			// Partitions ahead are created before expired ones are dropped. Errors are reported
			// but not rethrown, and they do not touch any retry timestamp.
			partitionManager.EnsureFuturePartitionsExist(tableInfo, 30);

			var cutoff = DateTime.UtcNow.AddDays(-Host.ClusterSettings.PurgeEventInfoAfter);
			var droppedCount = partitionManager.DropExpiredPartitions(tableInfo, cutoff);

			RaiseInfoEvent($"Server log purge completed for {PersistableTableBaseExtensionMethods.GetTableName(typeof(ServerEvent))}. Total {droppedCount} partitions dropped.");

		}
		catch (Exception ex)
		{
			RaiseErrorEvent(ex);
		}
	}

	private void PurgeRestApiLogs()
	{
		try
		{
			var eventPersister = new ServerEventPersister(Host);
			var recordsDeleted = eventPersister.DeleteOlderRecords(Host.ClusterSettings.PurgeRestRequestInfoAfter, "ApiLogs");
			RaiseInfoEvent(Localizable.Messages.ServerApiLogOlderThanP0DaysWasPurged_TotalCountP1.Text, Host.ClusterSettings.PurgeRestRequestInfoAfter, recordsDeleted);
		}
		catch (Exception ex)
		{
			RaiseErrorEvent(ex);
		}
	}

	private void ManageLogPurge()
	{
		var timeSinceLastPurge = DateTime.Now - _lastPurge;
		if (!IsWithinPurgeWindow())
			return;
		
		// The log purge runs when more than a day has passed since the last run, or as a retry.
		// _lastPurge is updated even if PurgeLog failed, so after a failure the next run comes
		// through the five-minute retry path.
		var shouldPurge = timeSinceLastPurge.TotalDays > 1 || RetryLastUnsuccessfulPurge(_lastUnsuccessfulPurge);
		if (!shouldPurge)
			return;

		PurgeLog();
		PurgeStaleEvents();
		PurgeRestApiLogs();
		_lastPurge = DateTime.Now;
	}

	private bool FileUploadDownloadDirectoryPurgeApplicable()
	{
		return !string.IsNullOrEmpty(Host.ServerProfile.PublishingProperties.FileUploadSettings.FileUploadDirectory);
	}

	private void ManageFileUploadDownloadDirectoryPurge()
	{
		var timeSinceLastPurge = DateTime.Now - _lastFileUploadDownloadDirectoryPurge;
		// Measured in minutes: with 60, the purge runs once at least 60 minutes have passed since
		// the last run.
		var filePurgeFrequency = Host.ServerProfile.PublishingProperties.FileUploadSettings.FilePurgeFrequencyMinutes;

		if (!IsWithinPurgeWindow() || !FileUploadDownloadDirectoryPurgeApplicable())
			return;

		var shouldPurge = timeSinceLastPurge.TotalMinutes >= filePurgeFrequency || RetryLastUnsuccessfulPurge(_lastUnsuccessfulFileUploadDownloadDirectoryPurge);
		if (!shouldPurge)
			return;

		PurgeFileUploadDownloadDirectory();
		_lastFileUploadDownloadDirectoryPurge = DateTime.Now;
	}

	private void ManageAsyncJobsPurge()
	{
		var timeSinceLastPurge = DateTime.Now - _lastAsyncJobsPurge;

		if (!IsWithinPurgeWindow())
			return;
		
		// Runs when more than 5 minutes have passed since the last run, or as a retry.
		if (!((timeSinceLastPurge > TimeSpan.FromMinutes(5)) || RetryLastUnsuccessfulPurge(_lastUnsuccessfulAsyncJobPurge)))
			return;

		PurgeAsyncJobs();
		_lastAsyncJobsPurge = DateTime.Now;
	}

	private bool IsWithinPurgeWindow()
	{
		var purgeWindowStartHour = Host.ConnectProperties.ConfigParameters?.PurgeWindowStartHour ??
		                           0; // configured start hour of purge window
		var purgeWindowEndHour = Host.ConnectProperties.ConfigParameters?.PurgeWindowEndHour ??
		                         0; // configured end hour of purge window
		// When both hours are 0 the window is always open. Otherwise, 9 to 17 allows hours 9
		// through 16, and 22 to 4 wraps midnight to allow 22, 23 and 0 through 3. Equal nonzero
		// hours give an empty window.
		if (purgeWindowStartHour == 0 && purgeWindowEndHour == 0)
		{
			// if no purge window is specified, purge all the time
			return true;
		}

		var now = DateTime.Now;
		var currentHour = now.Hour;
		return purgeWindowStartHour <= purgeWindowEndHour
			? currentHour >= purgeWindowStartHour && currentHour < purgeWindowEndHour
			: currentHour >= purgeWindowStartHour || currentHour < purgeWindowEndHour;
	}

	private bool RetryLastUnsuccessfulPurge(DateTime lastUnsuccessfulPurgeTime)
	{
		// MaxValue means the last attempt succeeded. Otherwise a retry is due once 5 minutes have
		// passed since the failure, or since construction.
		if (lastUnsuccessfulPurgeTime == DateTime.MaxValue)
		{
			// this can only happen if there is no past unsuccessful purge attempt
			return false;
		}

		return (DateTime.Now - lastUnsuccessfulPurgeTime).TotalMinutes >= 5;
	}
}
