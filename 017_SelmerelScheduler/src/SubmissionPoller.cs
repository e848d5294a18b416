/*
 * Turns portal submissions into files for polling. Each call loads the schedule's submissions
 * through a new SubmissionPersister and reports the count as an info server event when it is
 * nonzero. It then wraps each submission's URL and id. The public GetFiles repackages those
 * wrappers as SubmissionFile items holding path and submission id.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Scheduler
{
	internal class SubmissionPoller : BasePoller
	{
		private readonly RunOnSubmissionSchedule _schedule;

		public SubmissionPoller(RunOnSubmissionSchedule schedule) : base(null)
		{
			this._schedule = schedule;
			// The polling interval comes from the schedule and is read once, at construction.
			this.PollingIntervalInSeconds = schedule.PollingIntervalInSeconds;
		}

		public SubmissionFile[] GetFiles(object filter)
		{
			FileInfoWrapper[] files = this.GetFiles();

			List<SubmissionFile> result = new List<SubmissionFile>();
			foreach (FileInfoWrapper file in files)
			{
				result.Add(new SubmissionFile
				{
					FilePath = file.FullName,
					SubmissionId = file.SubmissionID
				});
			}

			return result.ToArray();
		}

		protected override FileInfoWrapper[] GetFiles()
		{
			SubmissionPersister submissionPersister = new SubmissionPersister(_schedule);
			List<Submission> submissions = submissionPersister.GetItems();
			// Nothing is announced for an empty result, which then yields an empty array.
			if (submissions.Count > 0)
			{
				JaldaLinContext.Host.RaiseServerEvent(new ServerEvent
				{
					Severity = ServerEventSeverity.Info,
					Message = string.Format(Localizable.Messages.DetectedP0SubmissionsFromPortal.Text, submissions.Count)
				});
			}

			List<FileInfoWrapper> files = new List<FileInfoWrapper>();
			foreach (var item in submissions)
			{
				FileInfoWrapper info = GetFileInfo(item);

				files.Add(info);
			}

			return files.ToArray();
		}

		private FileInfoWrapper GetFileInfo(Submission item)
		{
			return new FileInfoWrapper(item.FilePathUrl, item.Id);
		}
	}

	internal class SubmissionFile
	{
		public string FilePath { get; set; }
		public long? SubmissionId { get; set; }
	}
}
