/*
 * Once the processor starts, calls the subclass's OnTimerElapsed on a repeating SelmerelTimer. The
 * interval is five seconds unless _ECGInterval is overridden. Exceptions thrown during a tick are
 * written to the console and do not propagate.
 */
using Selmerel.Core;

namespace MultitenantLandlordService.Server;

public abstract class ServiceMonitorBase : Selmerel.Transfer.ProcessorBase
{
    private readonly SelmerelTimer _timer;

    protected ServiceMonitorBase()
    {
        _timer = new SelmerelTimer(_ECGInterval);
    }

    protected override void OnStart()
    {
        _timer.Elapsed += (_, _) => TimerElapsed();
        _timer.Start();
    }

    protected virtual long _ECGInterval => 5000; // five seconds

    /// <summary>
    ///     Called when the ECG timer has elapsed
    /// </summary>
    protected abstract void OnTimerElapsed();

    protected void TimerElapsed()
    {
        try
        {
            OnTimerElapsed();
        }
        catch(Exception ex)
        {
            // Only the message is printed; the stack trace is not.
            Console.WriteLine(ex.Message);
        }
    }
}
