/*
 * Starts background tasks as server jobs and keeps their monitoring data current by polling the
 * server. StartTask builds a workflow document from the task, starts it as a job, and stores the
 * task under the returned job id. A 500 ms timer, started in the constructor, then refreshes every
 * stored task through UpdateTaskMonitoringInfo. When a task raises Completed, it is removed from
 * the dictionary and refreshed one last time. Polling and termination failures are reported
 * through the UnhandledException event rather than thrown, while StartTask wraps its failures in a
 * TransferException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server;

public class BackgroundTaskManager : IBackgroundTaskManager
{
	/// <summary>
	/// Keyed by the job id the server returned. ConcurrentDictionary enumeration tolerates
	/// concurrent changes, so Values can be walked while completion handlers remove entries.
	/// </summary>
	private ConcurrentDictionary<long, IBackgroundTask> TasksDictionary { get; } = new ConcurrentDictionary<long, IBackgroundTask>();
	public SelmerelTimer Timer { get; } = new SelmerelTimer(500);

	public BackgroundTaskManager()
	{
		Timer.Elapsed += OnTimerElapsed;
		Timer.Start();
	}

	private void OnTimerElapsed(object sender, EventArgs e)
	{
		// Skips the server round trip when no task is tracked.
		if (TasksDictionary.Count == 0) 
		{
			return;
		}
			
		UpdateTaskStatus();
	}

	private static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

	public IEnumerable<IBackgroundTask> Tasks
	{
		get { return TasksDictionary.Values; }
	}

	public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
	public event EventHandler<BackgroundTaskEventArgs> TaskStarted;

	private void RaiseUnhandledException(Exception ex)
	{
		UnhandledException?.Invoke(this, new UnhandledErrorEventArgs(ex));
	}

	public void TerminateTask(long taskId)
	{
		try
		{
			if (TasksDictionary.TryGetValue(taskId, out var task))
			{
				Server.TerminateJob(taskId, null);
			}
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}

	public void TerminateAll()
	{
		try
		{
			foreach (var task in TasksDictionary.Values)
			{
				TerminateTask(task.Id);
			}
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}

	/// <summary>
	/// Updates the monitoring information for each task.
	/// </summary>
	public void UpdateTaskStatus()
	{
		try
		{
			var allIds = TasksDictionary.Values.Select(item => item.Id).ToArray();

			// Each task is refreshed on its own, and UpdateTaskMonitoringInfo catches its own
			// exceptions, so one failing task does not stop the rest.
			TasksDictionary.Values.ForEach(UpdateTaskMonitoringInfo);
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}

	public long StartTask(IBackgroundTask task)
	{
		try
		{
			var workflowDocument = new BackgroundTaskWorkflowBuilder(task).Build();

			// The completion handler is attached before StartJob, so it is already in place once
			// the server has the job.
			task.Completed += OnTaskCompleted;

			var job = new Job(workflowDocument, task.TaskName, null, true)
			{
				TransferJobType = ServerJobType.BackgroundTask,
				UserInfo = new UserInfo(true)
			};

			// The server-assigned id becomes the task id, the job id and the dictionary key, which
			// TerminateTask and OnTaskCompleted later use to find the task.
			var jobId = task.Id = Server.StartJob(job);

			job.Id = jobId;

			TasksDictionary.TryAdd(job.Id, task);

			task.Description = job.Title;
			if (task.InvokeJobMonitoring)
			{
				TaskStarted?.Invoke(this, new BackgroundTaskEventArgs(task));
			}
			return jobId;
		}
		catch (Exception ex)
		{
			throw new TransferException(ex);
		}
	}

	private void OnTaskCompleted(object sender, EventArgs eventArgs)
	{
		try
		{
			var task = (IBackgroundTask)sender;

			// Removed before the final refresh, so the timer stops polling this task while its
			// closing state is fetched once more.
			TasksDictionary.TryRemove(task.Id, out _);

			task.Completed -= OnTaskCompleted;

			UpdateTaskMonitoringInfo(task);
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}

	private void UpdateTaskMonitoringInfo(IBackgroundTask task)
	{
		try
		{
			// Since this method is called VERY frequently (every 500ms given the implementation of this class),
			// it's a good idea to filter the amount of info returned.

			var request = new MonitoringRequestInfo
			{
				ReturnActionLevelInfo = true,
				ProcessId = task.Id,
				TraceFilter = new TraceItemFilter
				{
					JobId = task.Id,
					MaxItems = 1,
					Orientation = FilterOrientation.End,
				}
			};

			// The request asks only for the last trace item (MaxItems 1, oriented from the end),
			// which is all ProgressMessage uses.
			var monitoringInfo = Server.GetJobMonitoringInfo(request);

			task.StartTime = monitoringInfo.StartTime;
			task.EndTime = monitoringInfo.EndTime;
			task.ErrorInfo = monitoringInfo.ErrorInfo;
			task.MonitoringInfo = monitoringInfo;

			if (monitoringInfo.TasksStarted.Any())
			{
				// Only the first started subtask's result is copied to ResultXml.
				var subTaskMonitoringInfo = monitoringInfo.TasksStarted[0];
				task.ResultXml = subTaskMonitoringInfo.TaskResult;
			}

			task.Status = monitoringInfo.Status;

			var lastTrace = monitoringInfo.TraceItems.LastOrDefault();

			// Falls back to an empty string when no trace item or message came back.
			task.ProgressMessage = lastTrace?.Message ?? string.Empty;

			task.LastMonitoredTime = DateTime.Now;
		}
		catch (Exception ex)
		{
			RaiseUnhandledException(ex);
		}
	}
}
