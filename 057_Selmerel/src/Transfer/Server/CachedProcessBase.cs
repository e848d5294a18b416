/*
 * Wraps a server pipeline process so it can sit in a process cache. Each wrapper carries a cache
 * id, a parameter key, a first request id and a last-used time, and forwards lifecycle calls to
 * the process. CachedProcessEndpoint adds the endpoint key (resource plus method) that groups
 * interchangeable processes, and the pagination state the active cache checks. Initialize and
 * Reinitialize attach the master cancellation token before starting, while SetCancellationToken
 * swaps in a per-request token.
 */
using System;
using System.Net.Security;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
	internal abstract class CachedProcessBase : DisposableBase, ICachedProcess
	{
		internal CachedProcessBase(PipelineServerProcess pipelineProcess)
		{
			PipelineProcess = pipelineProcess;
		}
		internal PipelineServerProcess PipelineProcess { get; }

		/// <summary>
		/// A new Guid for each instance; ActiveProcessCache overwrites it with FirstRequestId.
		/// </summary>
		public Guid Id { get; set; } = Guid.NewGuid();
		public virtual string ParamsKey { get; protected set; } = string.Empty;

		private long Usages { get; set; }
		public DateTime LastUsedAt { get; private set; }

		public JobStatus Status => PipelineProcess.Status;
		public Guid FirstRequestId { get; protected set; }

		private void IncrementUsage()
		{
			Usages++;
		}

		public void UpdateLastUsedTime()
		{
			LastUsedAt = DateTime.Now;
		}

		/// <summary>
		/// Refreshing the last-used time after the reset starts a new idle window, so a just-reset
		/// process is not expired at once.
		/// </summary>
		public virtual void Reset()
		{
			PipelineProcess.Reset();
			UpdateLastUsedTime();
		}

		public void ValidateProcessState()
		{
			IncrementUsage();
		}

		public void Initialize()
		{
			// The token is set before Initialize so that the startup work already sees the master
			// token.
			PipelineProcess.SetCancellationToken(JaldaLinContext.MasterCancellationToken.Token);
			PipelineProcess.Initialize();
		}

		public void Reinitialize()
		{
			PipelineProcess.SetCancellationToken(JaldaLinContext.MasterCancellationToken.Token);
			PipelineProcess.ReInitialize();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// The job and then the process are disposed only on explicit disposal, and any
				// exception, including one from base disposal, is swallowed, so disposing a cache
				// entry does not throw.
				if (disposing)
				{
					var jobArchivePath = PipelineProcess.Job.ArchivePath;
					PipelineProcess.Job.Dispose();
					PipelineProcess.Dispose();
				}

				base.Dispose(disposing);
			}
			catch (Exception)
			{
				// ignored
			}
		}

		public void SetCancellationToken(EndpointRequest request)
		{
			PipelineProcess.SetCancellationToken(request.CancellationToken);
		}

		public abstract string GetCacheKey();
	}

	internal class CachedProcessEndpoint : CachedProcessBase
	{
		/// <summary>
		/// The constructor accepts only an EndpointServerProcess, so this cast matches what was
		/// stored.
		/// </summary>
		private EndpointServerProcess EpProcess => (EndpointServerProcess)PipelineProcess;
		public bool IsPaginated => EpProcess.IsPaginated;
		public bool IsRunning => EpProcess.IsPaginatedRunning;
		public string Endpoint { get; }
		internal bool IsServingFirstPage => !EpProcess.IsPaginatedRunning;
		
		internal CachedProcessEndpoint(EndpointServerProcess pipelineProcess, EndpointRequest info) : base(pipelineProcess)
		{
			FirstRequestId = info.RequestId;
			// Resource and method are joined with no separator, the same formula as
			// EndpointCacheCollection.GetRequestKey, so cache keys and request keys line up.
			Endpoint = info.Resource + info.Method;
			ParamsKey = info.GetParamsKey();
		}

		public override string GetCacheKey()
		{
			return Endpoint;
		}

		public void Process(ApiRuntimeContext context)
		{
			EpProcess.ProcessRestRequest(context);
		}

		public override void Reset()
		{
			base.Reset();
			// After a reset, a request's parameter key matches only if it is also empty.
			ParamsKey = string.Empty;
		}
	}
}
