/*
 * Runs dataflow preview jobs on the server and keeps each one reachable by id after it finishes.
 * StartJob checks licensing and the repository connection, fills in user, trace and server
 * details, then StartJobImp builds the process, saves its job info to get an id, records it in
 * runningProcesses and starts it in the background. When a process ends through RemoveAndDispose
 * or TerminateProcess it moves into completedProcesses, where GetPreviewData and GetVisualizeData
 * can still find it until DisposePreviewJob removes it. Monitoring info is read from the database,
 * and a refresh request is queued while the job is still running.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server
{
	internal class ServerComponentPreviewJobManager : ServerComponentJobManager, IPreviewJobManager
	{
		/// <summary>
		/// Keyed by the id that SaveJobInfo returns; entries leave only through RemoveAndDispose or
		/// TerminateProcess.
		/// </summary>
		protected readonly ConcurrentDictionary<long, IProcess> runningProcesses = new ConcurrentDictionary<long, IProcess>();
		/// <summary>
		/// Holds finished or terminated processes so their preview data stays reachable; only
		/// DisposePreviewJob removes entries.
		/// </summary>
		protected readonly ConcurrentDictionary<long, IProcess> completedProcesses = new ConcurrentDictionary<long, IProcess>();
		private readonly PreviewJobInfoPersister _previewJobInfoPersister;

		public ServerComponentPreviewJobManager(IServerComponentHost host) : base(host)
		{
			_previewJobInfoPersister = new PreviewJobInfoPersister(host.DbInfo);
		}

		protected override void OnStart()
		{
			Status = ServerComponentStatus.Active;
		}

		protected override void Pulse()
		{
		}

		protected override ServerComponentTypes ComponentType => ServerComponentTypes.PreviewJobManager;

		public override Response<long> StartJob(Job job, UserInfo userInfo)
		{
			job.Host ??= Host;
			Host.CheckLicensing(userInfo);
			var repositoryError = Host.GetRepositoryConnectError();
			// A repository error returns before the job gets a user, trace writer or id, so Result
			// keeps its default value.
			if (repositoryError != null)
			{
				return new Response<long>
				{
					ErrorInfo = repositoryError
				};
			}
			job.UserInfo = userInfo;
			job.TraceWriter = new TraceWriterCollection(job, new TraceItemList());
			job.ServerName = Host.Name;

			return StartJobImp(job);
		}

		protected Response<long> StartJobImp(Job job)
		{
			IProcess process = null;
			try
			{
				// Order matters here: the writer is attached before SaveJobInfo builds the job
				// info, and the saved id is copied to both process and job before the process is
				// registered and started, so every later lookup by id matches.
				process = CreateProcess(job);
				process.JobInfoWriter = new JobInfoWriterPreview((ProcessBase)process);
				var jobId = SaveJobInfo(process);
				process.Id = jobId;
				job.Id = jobId;
				
				// The return value is ignored, so a duplicate id would leave the earlier entry in
				// place.
				runningProcesses.TryAdd(jobId,  process);

				// StartProcess runs in the background and this method does not wait for it, so the
				// Start event below may be raised after the process has already progressed or
				// ended.
				AsyncHelpers.Start(() => StartProcess(process), JaldaLinContext.MasterCancellationToken.Token);

				var eventArgs = new JobManagementEvent(Host.Name, this, process, JobManagementAction.Start)
				{
					Started = DateTime.Now
				};
				RaiseJobEvent(eventArgs);
			}
			catch (Exception e)
			{
				// If CreateProcess itself threw, process is null and there is nothing to
				// terminate; Result then carries whatever job.Id held, which is the new id only if
				// SaveJobInfo succeeded.
				if (process != null)
				{
					TerminatedDueToError(process, e);
				}

				return new Response<long>
				{
					Result = job.Id,
					ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true }
				};
			}
			
			return new Response<long>
			{
				Result = job.Id,
				ResponseType = CommandResponseType.Success
			};
		}

		private IProcess CreateProcess(Job job)
		{
			// Only top-level jobs (ParentId 0) have their file and archive paths converted for
			// this server and their host reset; child jobs keep what they were given.
			if (job.ParentId == 0)
			{
				job.FilePathResolved.ToServer(Host);
				job.ArchivePath = FilePath.ToServer(Host, job.ArchivePath);
				job.Host = Host;
			}
			
			return CreateProcess(Host, job);
		}
		
		/// <summary>
		/// Adds to completedProcesses before removing from runningProcesses, so between the two
		/// steps the process is in both maps and GetProcess finds it either way.
		/// </summary>
		protected override void RemoveAndDispose(IProcess process)
		{
			completedProcesses.TryAdd(process.Id, process);
			runningProcesses.TryRemove(process.Id, out _);
		}

		/// <summary>
		/// Only completed processes can be disposed here; an id that is still running, or unknown,
		/// gets ProcessNotFound.
		/// </summary>
		public override Response<long> DisposePreviewJob(long jobId)
		{
			var isRemoved = completedProcesses.TryRemove(jobId, out var process);
			if (!isRemoved)
			{
				return new Response<long>
				{
					ResponseType = CommandResponseType.ProcessNotFound,
					ErrorInfo = new ErrorInfo
					{
						Message = string.Format(Localizable.Messages.PreviewProcessP0NotFound.Text, jobId)
					}
				};
			}

			return new Response<long>
			{
				ResponseType = CommandResponseType.Success
			};
		}

		private long SaveJobInfo(IProcess process)
		{
			using var connection = Host.DbInfo.CreateAndOpenConnection();
			
			var builder = new JobInfoBuilderPreview();
			var jobInfo = builder.BuildJobInfo(process, true);

			// A new persister is created for each save instead of reusing the field.
			var persister = new PreviewJobInfoPersister(Host.DbInfo);
			persister.Save(jobInfo, connection, null);

			return jobInfo.Id;
		}

		public override Response<JobMonitoringInfoBase> GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
		{
			var response = new Response<JobMonitoringInfoBase>();

			try
			{
				using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Monitoring);
				var jobInfo = _previewJobInfoPersister.Load(requestInfo.ProcessId, connection, null);

				// Status is stored as the enum name. While running, the server named in the job
				// info is asked to refresh the data, but this call still returns the stored value.
				if (jobInfo.Status == JobStatus.Running.ToString()) // update monitoring data
				{
					Host.AddServerRequest(new ServerRequest
					{
						JobId = requestInfo.ProcessId,
						SessionId = requestInfo.SessionId,
						UserId = requestInfo.UserInfo?.FullUserName,
						ServerName = jobInfo.ServerName,
						RequestType = ServerRequestType.MonitoringInfo
					});
				}

				response.Result = jobInfo.MonitoringInfo;

				return response;
			}
			catch (Exception e)
			{
				response.ErrorInfo = new ErrorInfo(e) { IsUnhandledException = true };
				return response;
			}
		}

		public Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo)
		{
			var response = new Response<PreviewResponse>();

			try
			{
				// Running processes are checked first, then completed ones.
				var process = GetProcess(requestInfo.ProcessId);
				if (process == null)
				{
					response.ResponseType = CommandResponseType.ProcessNotFound;
					response.HttpCode = HttpResponseCode.ResourceNotFound;
					response.ErrorInfo = new ErrorInfo
					{
						Message = string.Format(Localizable.Messages.DataPreviewProcessP0NotFound.Text, requestInfo.ProcessId)
					};
				}
				else
				{
					// If the process is not a DataflowViewServerProcess, the cast throws and the
					// catch below reports it as Error.
					response.Result = ((DataflowViewServerProcess)process).GetPreviewData(requestInfo);
				}
			}
			catch (Exception e)
			{
				response.ResponseType = CommandResponseType.Error;
				response.ErrorInfo = new ErrorInfo(e);
			}

			return response;
		}

		private IProcess GetProcess(long id)
		{
			var success = runningProcesses.TryGetValue(id, out var process);
			return success ? process : GetCompletedProcess(id);
		}

		private IProcess GetCompletedProcess(long processId)
		{
			// Scans every value by Id; the keys equal process.Id, so this finds the same entry a
			// key lookup would.
			return completedProcesses.Values.FirstOrDefault(process => process.Id == processId);
		}

		public override void ManageJob(JobManagementEventArgs args)
		{
			switch (args.Action)
			{
				case JobManagementAction.Start:
					// The started job's id is written back into args for the caller; actions other
					// than Start and Terminate are ignored.
					var response = StartJob(new Job(args.Job, Host), args.UserInfo);
					args.JobId = response.Result;
					break;
				case JobManagementAction.Terminate:
					TerminateProcess(args.JobId, args.UserInfo);
					break;
			}
		}

		public override async Task ManageJobAsync(JobManagementEventArgs args)
		{
			switch (args.Action)
			{
				case JobManagementAction.Start:
					var response = await StartJobAsync(new Job(args.Job, Host), args.UserInfo);
					args.JobId = response.Result;
					break;
				case JobManagementAction.Terminate:
					TerminateProcess(args.JobId, args.UserInfo);
					break;
			}
		}

		public Response<VisualizeResponse> GetVisualizeData(PreviewVisualizeRequest requestInfo)
		{
			var response = new Response<VisualizeResponse>();

			try
			{
				var process = GetProcess(requestInfo.ProcessId);
				if (process == null)
				{
					response.ResponseType = CommandResponseType.ProcessNotFound;
					response.HttpCode = HttpResponseCode.ResourceNotFound;
					response.ErrorInfo = new ErrorInfo
					{
						Message = string.Format(Localizable.Messages.ProcessP0NotFound.Text, requestInfo.ProcessId)
					};
				}
				else
				{
					response.Result = ((DataflowViewServerProcess)process).GetVisualizeData(requestInfo);
				}
			}
			catch (Exception e)
			{
				response.ResponseType = CommandResponseType.Error;
				response.ErrorInfo = new ErrorInfo(e);
			}

			return response;
		}

		public override Response<long> TerminateProcess(long processId, UserInfo userInfo)
		{
			var response = new Response<long>();
			// TryRemove is atomic, so only one of several concurrent terminate calls for the same
			// id gets past this check.
			if (runningProcesses.TryRemove(processId, out var process))
			{
				lock (process)
				{
					TerminateProcess(process);
					completedProcesses.TryAdd(process.Id, process);
					// The terminated process stays in completedProcesses, but its stored preview
					// data is disposed.
					new PreviewDataReader(Host, process.Id).DisposePreviewData();

					response.ResponseType = CommandResponseType.Success;
					response.Result = processId;

					var eventArgs = new JobManagementEvent(Host.Name, this, process, JobManagementAction.Terminate)
					{
						UserInfo = userInfo
					};

					RaiseJobEvent(eventArgs);
				}
			}
			else
			{
				// Not running covers ids that have already completed as well as unknown ids;
				// ResponseType stays at its default.
				response.ErrorInfo = new ErrorInfo
				{
					Message = string.Format(Localizable.Messages.ProcessP0IsNotCurrentlyRunning.Text, processId)
				};
			}

			return response;
		}

		protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job)
		{
			// Each process gets its own token source.
			job.CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource();
			
			// StatisticalTest None with IsProfile gives a profile process; None without IsProfile
			// gives a preview process; any other test mode gives a pre-analytics process whatever
			// IsProfile says.
			return job.PreviewSettings.StatisticalTest == StatisticalTestMode.None
				? job.PreviewSettings.IsProfile ? new DataflowProfileServerProcess(host, job) : new DataflowPreviewServerProcess(host, job)
				: new DataflowPreAnalyticsServerProcess(host, job);
		}

		protected override void SetJobType(Job job)
		{
			job.TransferJobType = ServerJobType.DataflowPreview;
		}
	}
}
