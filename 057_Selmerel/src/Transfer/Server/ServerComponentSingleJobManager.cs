/*
 * Job manager that runs one job identified by SingleJobInfo. The first Pulse loads it from
 * JobQueue and starts it, and later pulses start children of running processes. Regular job and
 * cache pulses do nothing and the process limit is one.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Server;

#pragma warning disable IDE0055
internal class ServerComponentSingleJobManager : ServerComponentQueuedJobManager
{
	private readonly SingleJobInfo SingleJobInfo;
	private bool JobStarted;
	private bool ShutdownRequested;

	public ServerComponentSingleJobManager(IServerComponentHost host, SingleJobInfo singleJobInfo) :
		base(host, null!)
	{
		SingleJobInfo = singleJobInfo;
		PulseCount = 1;
	}

	public override void JobPulse() { }
	public override void ShortJobInfoCachePulse() { }
	protected override ServerComponentTypes ComponentType => ServerComponentTypes.SingleJobManager;
	protected override bool IsMaxProcessCountReached => RunningCount >= 1;

	protected override void Pulse()
	{
		if (!JobStarted)
		{
			// Set before loading so a failing load is not retried on later pulses.
			JobStarted = true;
			var jobQueueItem = JobQueue.Load(SingleJobInfo.JobId);
			StartQueuedProcess(jobQueueItem);
		}
		else
		{
			StartChildrenOfRunningProcesses();
		}
	}
}
