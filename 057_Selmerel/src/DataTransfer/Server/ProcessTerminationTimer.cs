/*
 * Terminates a process that is still running when a one-shot timer fires, and stops the timer if
 * the process reaches a finished status first. Callers construct it, call InitializeTimerElapsed
 * to attach both handlers, then call StartTimer. The timer is disposed when it fires or when the
 * process finishes, so each instance serves one run.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Timer = System.Timers.Timer;

namespace Selmerel.DataTransfer.Server;

public class ProcessTerminationTimer : IDisposable
{
    private readonly object _lock = new object();
    private readonly Timer _timer;
    private readonly IProcess _process;

    public ProcessTerminationTimer(IProcess process, double interval)
    {
        // AutoReset false makes Elapsed fire at most once per start.
        _timer = new Timer(interval)
        {
            AutoReset = false 
        };

        _process = process;
    }

    public void InitializeTimerElapsed()
    {
        _timer.Elapsed += Timer_Elapsed;
        _process.StatusChanged += Process_StatusChanged;
    }

    private void Process_StatusChanged(object sender, StatusChangeEventArgs e)
    {
        if (IsProcessFinish(_process))
        {
            StopTimer();
        }
    }

    private bool IsProcessFinish(IProcess process)
    {
        return process.Status switch
        {
            JobStatus.Completed or JobStatus.AbortedByUser or JobStatus.TerminatedDueToError or JobStatus.FinishedWithErrors => true,
            _ => false
        };
    }

    private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        lock (_lock)
        {
            try
            {
                // Only a Running process is terminated, and its status is set to Terminating
                // before the call.
                if (_process?.Status == JobStatus.Running)
                {
                    _process.Status = JobStatus.Terminating;
                    _process.Terminate();
                }
            }
            catch (Exception ex)
            {
                // Errors go to the host of the current tenant, if one is found.
                var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
                host?.RaiseErrorEvent(new ErrorInfo(ex));
            }
            finally
            {
                StopTimer();
            }
        }
    }

    private void StopTimer()
    {
        _timer.Stop();
        _timer.Dispose();
    }

    public void StartTimer()
    {
        _timer.Start();
    }

    public void Dispose()
    {
        _timer.Dispose();
    }
}
