/*
 * Submits a one-off copy of the current task to run on the server, leaving the current task itself
 * unchanged. The license check runs first, and a failure stops the command with an error box. The
 * copy takes the current task's file, start item, database maps, tracing, notification and
 * options. It is verified and saved through the asynchronous server interface only when
 * verification produces no messages. The confirmation names the task's server or, when it has
 * none, the cluster.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
	public class SchedulerCommandRunTaskNow : SchedulerCommandBase
	{
		public SchedulerCommandRunTaskNow()
		{
			Name = "RunTaskNow";
			Descriptor = Localizable.Commands.SchedulerCommandRunTaskNow;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Run16);
			IsAsync = true;
		}

		public override bool PopupEnabled
		{
			get
			{
				return ScheduleFileControl != null && ScheduleFileControl.CurrentTask != null;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				// CheckLicense turns every failure into a ServerException, so this catch covers
				// them all and the return skips submission.
				CheckLicense(ScheduleFileControl.CurrentTask);
			}
			catch (ServerException licenseException)
			{
				InfoBoxInvoker.ShowError(Form, licenseException);
				return;
			}

			try
			{ 
				ScheduledJobTransfer currentTask = ScheduleFileControl.CurrentTask;
				// A fresh transfer object is built rather than a clone, so only the fields set
				// below carry over from the current task.
				ScheduledJobTransfer task = new ScheduledJobTransfer();

				task.DbInfoMaps.AddRange(currentTask.DbInfoMaps);

				var schedule = new RunOnceSchedule(true);
				schedule.StartTime.AddSeconds(10);
				task.Schedule = schedule;
				task.FilePathResolved = currentTask.FilePathResolved;
				task.ArchiveStartItem = currentTask.ArchiveStartItem;
				task.IsActive = true;
				task.IsDisposable = true;
				// Id 0 keeps the submitted copy from carrying the current task's Id.
				task.Id = 0;
				task.Name = currentTask.Name;
				task.ServerName = currentTask.ServerName;
				task.UserInfo = new UserInfo(true);
				task.NotificationEmail = currentTask.NotificationEmail;
				// Local output redirection to staging is turned on exactly when the control's
				// server is remote.
				task.RedirectLocalOutputFilesToStaging = ScheduleFileControl.Server.IsRemote;
				task.TraceFilePath = new FilePath(currentTask.TraceFilePath);
				task.TraceLevel = currentTask.TraceLevel;
				task.JobParametersXml = currentTask.JobParametersXml;

				VerificationContext context = new VerificationContext();
				// The options are cloned through XML serialization, so the copy gets its own
				// options object instead of sharing the current task's.
				task.JobOptions = currentTask.JobOptions.CloneWithXmlSerialization();
				task.Verify(context);

				// Only the first verification message is shown, and nothing is submitted.
				if (context.Messages.Count > 0)
				{
					InfoBoxWPF.Show(string.Format(Localizable.Messages.
						TaskWasNotStartedDueToErrors_P0.Text, context.Messages[0].Message));
					return;
				}

				await ScheduleFileControl.ServerAsync.SaveScheduledJobAsync(task);
				// The server name is read from the current task; the copy was given the same value
				// above.
				InfoBoxInvoker.Show(Form,!string.IsNullOrEmpty(ScheduleFileControl.CurrentTask.ServerName)
										? string.Format(
											Localizable.Messages.TaskSuccessfullySubmittedToRunAtServerP0.Text,
											ScheduleFileControl.CurrentTask.ServerName)
										: string.Format(
											Localizable.Messages.TaskSuccessfullySubmittedToRunAtOneOfTheServersOnTheCluster.Text));
			}
			catch (Exception ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}
