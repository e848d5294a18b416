/*
 * Wraps one EndpointServerProcess so it can be reused across REST requests. It records the
 * endpoint and parameter key of the creating request, plus a usage count and the last-use time.
 * Initialize and Reinitialize attach the master cancellation token before starting the process.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.REST;

namespace Selmerel.Transfer.Server;

internal class CachedProcess : DisposableBase
{
	private EndpointServerProcess EpProcess { get; }

	public Guid Id { get; set; } = Guid.NewGuid();


	public bool IsPaginated => EpProcess.IsPaginated;

	public bool IsRunning => EpProcess.IsPaginatedRunning;

	private long Usages { get; set; }

	internal DateTime LastUsedAt { get; private set; }

	internal Selmerel.Core.JobStatus Status => EpProcess.Status;

	internal bool IsServingFirstPage => !EpProcess.IsPaginatedRunning;

	public string Endpoint { get; }

	internal CachedProcess(EndpointServerProcess process, EndpointRequest info)
	{
		FirstRequestId = info.RequestId;
		EpProcess = process;
		// The endpoint key is Resource and Method joined with no separator: for example, "orders"
		// and "GET" give "ordersGET".
		Endpoint = info.Resource + info.Method;
		ParamsKey = info.GetParamsKey();
	}

	private void IncrementUsage()
	{
		Usages++;
	}

	public void UpdateLastUsedTime()
	{
		LastUsedAt = DateTime.Now;
	}

	public Guid FirstRequestId { get; }

	public string ParamsKey { get; private set; }

	public void Reset()
	{
		EpProcess.Reset();
		UpdateLastUsedTime();
		// After a reset, ParamsKey is empty, so the process no longer carries the first request's
		// parameter key.
		ParamsKey = string.Empty;
	}

	public void ValidatePipelineState()
	{
		IncrementUsage();
	}

	public void Initialize()
	{
		EpProcess.SetCancellationToken(JaldaLinContext.MasterCancellationToken.Token);
		EpProcess.Initialize();
	}

	public void Reinitialize()
	{
		EpProcess.SetCancellationToken(JaldaLinContext.MasterCancellationToken.Token);
		EpProcess.ReInitialize();
	}

	public void Process(ApiRuntimeContext context)
	{
		EpProcess.ProcessRestRequest(context);
	}

	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing)
			{
				// The archive path is read before the job is disposed, and the file is deleted
				// only after both the job and the process are disposed. Any exception here,
				// including one from base.Dispose, is swallowed, so Dispose does not throw.
				string archivePath = EpProcess.Job.ArchivePath;
				EpProcess.Job.Dispose();
				EpProcess.Dispose();
				Selmerel.Core.FilePath.DeleteFileIfExists(archivePath, null);
			}
			base.Dispose(disposing);
		}
		catch (Exception)
		{
		}
	}

	public void SetCancellationToken(EndpointRequest request)
	{
		// Replaces the master token set by Initialize or Reinitialize with the token of this
		// request.
		EpProcess.SetCancellationToken(request.CancellationToken);
	}
}
