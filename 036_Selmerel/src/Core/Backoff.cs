/*
 * Timer that retries an operation with exponential back-off. The handler reports success through
 * its event args. Each failure doubles the wait before the next call, up to a maximum, and a
 * success drops back to the base interval.
 */
namespace Selmerel.Core;

public class BackOffTimer : SelmerelTimerBase
{
    private readonly long MaxIntervalMiliseconds;
    private readonly long MinIntervalMiliseconds;
    private DateTime LastCall;
    public int UnsuccessfulCalls;

    public BackOffTimer(long minIntervalMiliseconds, long maxIntervalMiliseconds) : base(minIntervalMiliseconds)
    {
        MinIntervalMiliseconds = minIntervalMiliseconds;
        MaxIntervalMiliseconds = maxIntervalMiliseconds;
        LastCall = DateTime.Now;
    }

    private double MilisecondsSinceLastCall => (DateTime.Now - LastCall).TotalMilliseconds;
    /// <summary>
    /// Example with min 1000 and max 30000: after 3 failures the wait is 1000*2^3 = 8000 ms, and
    /// after 5 failures 32000 is capped to 30000. Very large counts reach infinity but are still
    /// capped.
    /// </summary>
    private double CurrentInterval =>
        Math.Min(MinIntervalMiliseconds * Math.Pow(2, UnsuccessfulCalls), MaxIntervalMiliseconds);

    public event EventHandler<BackoffTimerEventArgs> Elapsed;

    /// <summary>
    /// The underlying timer keeps firing every minimum interval. After failures, ticks are dropped
    /// until the backed-off interval has passed since LastCall, and LastCall only moves after a
    /// tick that ran.
    /// </summary>
    protected override void TimerTick(Object state)
    {
        if (UnsuccessfulCalls == 0)
        {
            base.TimerTick(state);
        }
        else
        {
            // call only if the interval has passed
            if (MilisecondsSinceLastCall >= CurrentInterval)
            {
                base.TimerTick(state);
            }
            else
            {
                // the call is too early  
                return;
            }
        }
        LastCall = DateTime.Now;
    }

    /// <summary>
    /// A handler signals success by setting Reset to true. If no handler is attached, or none sets
    /// it, the call counts as a failure and the next wait doubles.
    /// </summary>
    protected override void RaiseElapsedEvent()
    {
        var args = new BackoffTimerEventArgs();
        Elapsed?.Invoke(this, args);
        if (args.Reset)
        {
            Reset();
        }
        else
        {
            // operation failed
            UnsuccessfulCalls++;
        }
    }

    public void Reset()
    {
        UnsuccessfulCalls = 0;
    }
}

public class BackoffTimerEventArgs : EventArgs
{
    public bool Reset { get; set; }
}
