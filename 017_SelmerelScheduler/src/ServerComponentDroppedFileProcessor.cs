/*
 * Moves dropped-file records through their lifecycle on each pulse. Rows still Dropped are checked
 * until the file can be opened, or is found missing or unreachable, and are then marked
 * DropCompleted. Completed rows are matched to their scheduled job, renamed with a prefix and
 * record id when the schedule asks for it, and handed to the job-management event as a Start
 * request. Those rows are then marked JobQueued. Each record gets its own freshly opened
 * connection, and errors escaping a pulse are raised at most once a minute.
 */
using System;
using System.Data;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Scheduler
{
	/// <summary>
	/// Lifecycle states for a dropped-file record; this class moves rows from Dropped to
	/// DropCompleted and from there to JobQueued.
	/// </summary>
	public enum DroppedFileStatus
	{
		None,
		Dropped,
		DropCompleted,
		JobQueued,
	}

	public class ServerComponentDroppedFileProcessor<T> : JobAutomationComponentBase<T> where T : ScheduledJob
	{
		private readonly PendingFileDropPersister PendingFilePersister;

		/// <summary>
		/// Prefix for renamed files; RenameFile shows the full name format.
		/// </summary>
		internal const string STR_Prefix = "$PROC_";

		/// <summary>
		/// Time the last pulse error was raised; it starts at DateTime.MinValue, so the first error
		/// is always reported.
		/// </summary>
		private DateTime LastError;

		public ServerComponentDroppedFileProcessor(IServerComponentHost host, ScheduledJobPersister<T> itemPersister, IScheduleLogPersister logPersister)
			: base(host, itemPersister, logPersister)
		{
			PendingFilePersister = new PendingFileDropPersister(host, 10);
			PulseCount = 2;
		}

		protected override ServerComponentTypes ComponentType
		{
			get { return ServerComponentTypes.DroppedFileProcessor; }
		}

		protected override DateTime TableLastModified
		{
			get { return Host.LastUpdateDates.PendingFileDrop; }
		}

		protected override void Pulse()
		{
			// An exception in ProcessPending skips ProcessCompleted for this pulse, and errors
			// inside the 60-second window are dropped without being raised.
			try
			{
				ProcessPending();
				ProcessCompleted();
			}
			catch (Exception ex)
			{
				// dont' log more than 1 error a minute, or you can fill up the log.
				if ((DateTime.Now - LastError).TotalSeconds > 60)
				{
					LastError = DateTime.Now;
					RaiseErrorEvent(ex);
				}
			}
		}

		private void ProcessCompleted()
		{
			// Loops until the persister returns no completed row; each row gets a new connection,
			// disposed before the next row is fetched.
			while (true)
			{
				using (IDbConnection connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
				{
					PendingFileDrop completed = GetNextCompleted(connection);
					if (completed == null)
					{
						break;
					}

					ProcessCompletedItem(completed, connection);
				}
			}
		}

		private PendingFileDrop GetNextCompleted(IDbConnection connection)
		{
			PendingFileDrop completed = PendingFilePersister.GetNextCompleted(connection);
			completed?.ToServer(Host);
			return completed;
		}

		private void ProcessCompletedItem(PendingFileDrop completed, IDbConnection connection)
		{
			// Stays null when the job is missing or loading fails; RunFileDropTask then raises a
			// not-found error instead of starting anything.
			ScheduledJob item = null;
			try
			{
				item = LoadScheduledItem(completed.ScheduledTaskId);

				RunOnFileDropSchedule schedule = (RunOnFileDropSchedule)item.Schedule;

				// With WatchSubmission set, the file stays in place and RenamedFilePath is not
				// touched here.
				if (!schedule.WatchSubmission)
				{
					if (schedule.RenameDroppedFile)
					{
                        RenameFile(completed);
					}
					else
					{
						completed.RenamedFilePath = completed.DroppedFilePath;
					}
				}
				completed.Status = DroppedFileStatus.JobQueued;
			}
			catch (IOException ex)
			{
				// IO failures are recorded on the row without raising an error event; an ErrorInfo
				// already present is kept rather than replaced.
				if (completed.ErrorInfo == null)
				{
					completed.ErrorInfo = new ErrorInfo(ex);
				}
			}
			catch (Exception ex)
			{
				// Any other failure, including a schedule that is not a RunOnFileDropSchedule and
				// so fails the cast, is both recorded and raised.
				if (completed.ErrorInfo == null)
				{
					completed.ErrorInfo = new ErrorInfo(ex);
				}
				RaiseErrorEvent(ex);
			}

			// Runs even after a failure above; the row is then marked JobQueued and saved on this
			// connection whatever the outcome, with any error kept in ErrorInfo.
			RunFileDropTask(completed, item);
			completed.Status = DroppedFileStatus.JobQueued;
			PendingFilePersister.Update(completed, connection);
		}

		/// <summary>
		/// Example: id 42 and dropped path dir\report.csv give dir\$PROC_42_report.csv. If the move
		/// throws an IOException, RenamedFilePath falls back to the original path, so later steps
		/// still have a path.
		/// </summary>
		private void RenameFile(PendingFileDrop completed)
		{
            string path = completed.DroppedFilePath;
			string directory = FilePath.GetDirectoryName(path, throwExceptionOnError: true);
			string name = FilePath.GetFileNameWithoutExtension(path);
			string ext = FilePath.GetExtension(path);
			name = string.Format("{0}{1}_{2}{3}", STR_Prefix, completed.Id, name, ext);
			// A path with no directory part yields just the new file name.
			string newPath = directory == null ? name : FilePath.Combine(directory, name);
			try
			{
				FilePath.Move(completed.DroppedFilePath, newPath);
				completed.RenamedFilePath = newPath;
			}
			catch (IOException)
			{
				// occasionally fails due to lock
				completed.RenamedFilePath = completed.DroppedFilePath;
			}
		}

		private void ProcessPending()
		{
			while (true)
			{
				using (IDbConnection connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
				{
					PendingFileDrop pending = GetNextPending(connection);
					if (pending == null)
					{
						break;
					}

					ProcessPending(pending, connection);
				}
			}
		}

		private void ProcessPending(PendingFileDrop pending, IDbConnection connection)
		{
			// The update only matches while the row is still Dropped, so a row whose status has
			// already changed elsewhere is not overwritten.
			SqlBinaryOperator byIdClause = new SqlBinaryOperator(new SqlColumn("Id"), new SqlConstant(pending.Id, DataType.Integer), SqlBinaryOperatorType.Equal);
			SqlBinaryOperator byStatusClause = new SqlBinaryOperator(new SqlColumn("Status"), new SqlConstant(DroppedFileStatus.Dropped.ToString(), DataType.String), SqlBinaryOperatorType.Equal);
			SqlBinaryOperator whereClause = new SqlBinaryOperator(byIdClause, byStatusClause, SqlBinaryOperatorType.And);

            // Still copying: only LastMonitored, in UTC, and this server's name are written, and
            // Status stays Dropped for a later pulse.
            if (!IsFileDoneCopying(pending))
            {
				pending.LastMonitored = DateTime.UtcNow;
				pending.LastMonitoringServer = Host.Name;
				PendingFilePersister.Update(pending, connection, transaction: null, whereClause: whereClause);
				return;
			}

			// Missing or unreachable files also land here, carrying IsFileMissing or ErrorInfo
			// into the completed stage.
			pending.Status = DroppedFileStatus.DropCompleted;
            PendingFilePersister.Update(pending, connection, transaction: null, whereClause: whereClause);
		}

		private PendingFileDrop GetNextPending(IDbConnection connection)
		{
			return PendingFilePersister.GetNextPending(connection);
		}

		/// <summary>
		/// Returns false only for a plain IOException, such as a sharing violation while the writer
		/// still holds the file; every other outcome counts as done. DirectoryNotFoundException and
		/// DriveNotFoundException derive from IOException, so their catches must come before the
		/// IOException catch.
		/// </summary>
		private static bool IsFileDoneCopying(PendingFileDrop file)
		{
			try
			{
				if (!FilePath.FileExists(file.DroppedFilePath))
				{
					file.IsFileMissing = true;
					return true;
				}

				// The stream is created and disposed at once; succeeding at that is the whole
				// test.
				using (CPFileStream.CreateRead(file.DroppedFilePath))
				{
					return true;
				}
			}
			catch (DirectoryNotFoundException ex)
			{
				file.ErrorInfo = new ErrorInfo(ex);
				return true;
			}
			catch (DriveNotFoundException ex)
			{
				file.ErrorInfo = new ErrorInfo(ex);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (Exception ex)
			{
				file.ErrorInfo = new ErrorInfo(ex);
				return true;
			}
		}

		/// <summary>
		/// A CPObjectNotFoundException from the persister becomes null; other exceptions propagate
		/// to the caller.
		/// </summary>
		private ScheduledJob LoadScheduledItem(long scheduledItemId)
		{
			try
			{
				return ItemPersister.Load(scheduledItemId);
			}
			catch (CPObjectNotFoundException)
			{
				return null;
			}
		}

		/// <summary>
		/// Exceptions are raised as error events rather than thrown, so the caller still saves the
		/// row. The id returned by the job-management event is stored in JobId.
		/// </summary>
		private void RunFileDropTask(PendingFileDrop fileDrop, ScheduledJob item)
		{
			try
			{
				if (item == null)
				{
					RaiseErrorEvent(new ErrorInfo() { Message = string.Format(Localizable.Messages.ScheduledTaskP0WasNotFound_DroppedFileP1WasIgnored, fileDrop.ScheduledTaskId, fileDrop.DroppedFilePath) });
					return;
				}

				ScheduleItemFileDrop eventArgs = new ScheduleItemFileDrop(item, fileDrop);
				fileDrop.JobId = RaiseManageJobEvent(eventArgs, JobManagementAction.Start);
			}
			catch (Exception ex)
			{
				RaiseErrorEvent(ex);
			}
		}
	}
}
