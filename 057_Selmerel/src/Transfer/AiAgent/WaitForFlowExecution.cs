/*
 * Waits for a flow job to stop running by polling its monitoring info on a timer. Each tick
 * queries the host proxy and stores the result in MonitoringInfo. Once the status is no longer
 * running, the tick completes a source with that info, which ends the wait.
 */
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class WaitForFlowExecution
{
    private SelmerelTimer timer;
    private TaskCompletionSource<JobMonitoringInfoBase> tcs;
    private long currentProcessId;
    private IServerComponentHost Host;

    public ITaskMonitoringInfo MonitoringInfo { get; set; }

    public WaitForFlowExecution(IServerComponentHost host, long processId)
    {
        tcs = new TaskCompletionSource<JobMonitoringInfoBase>();
        timer = new SelmerelTimer(100);
        currentProcessId = processId;
        Host = host;
    }

    /// <summary>
    /// The status check keeps a later tick from calling SetResult again, which would throw on a
    /// completed source.
    /// </summary>
    private void Timer_Elapsed(object sender, System.EventArgs e)
    {
        // Requests action-level details and at most 50 trace items for this process.
        var info = Host.Proxy.GetJobMonitoringInfo(new MonitoringRequestInfo
        {
            ProcessId = currentProcessId,

            ReturnActionLevelInfo = true,

            TraceFilter = new TraceItemFilter()
            {
                JobId = currentProcessId,
                Orientation = FilterOrientation.End,
                MaxTraceId = 0,
                MinTraceId = 0,
                MaxItems = 50,
            }
        });

        MonitoringInfo = info;

        if (!info.Status.IsRunning())
        {
            if (tcs.Task.Status != TaskStatus.RanToCompletion)
            {
                tcs.SetResult(info);
            }
        }
    }

    public async Task<JobMonitoringInfoBase> WaitForExit()
    {
        timer.Start();
        timer.Elapsed += Timer_Elapsed;

        // After this await, the handler is detached and the timer disposed.
        var result = await tcs.Task;

        timer.Elapsed -= Timer_Elapsed;
        timer.DisposeTimer();

        return result;
    }
}
