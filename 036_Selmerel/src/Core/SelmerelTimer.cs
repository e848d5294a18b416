/*
 * Wraps System.Threading.Timer so that each tick calls a subclass's RaiseElapsedEvent, skipping
 * ticks that arrive while one is still running. Nothing ticks until Start creates the timer with
 * Delay before the first tick and Interval between ticks. SelmerelTimer raises ticks as an Elapsed
 * event, and SelmerelNullTimer ignores them.
 */
using System;
using System.Threading;

namespace Selmerel.Core;

public abstract class SelmerelTimerBase : DisposableBase
{
    private readonly object _Locker = new();
    private bool _Processing;
    protected Timer ThreadingTimer;
    private long _interval;

    protected abstract void RaiseElapsedEvent();

    protected SelmerelTimerBase(long intervalMiliseconds)
    {
        _interval = intervalMiliseconds;
        Delay = intervalMiliseconds;
    }

    protected SelmerelTimerBase(long intervalMiliseconds, long delayMiliseconds)
    {
        _interval = intervalMiliseconds;
        Delay = delayMiliseconds;
    }

    /// <summary>
    /// On a running timer, both due time and period are reset to the new value, cast to int, so the
    /// next tick comes one full interval after the change.
    /// </summary>
    public long Interval
    {
        get => _interval;
        set 
        {
            if (_interval == value) 
                return;

            _interval = value;
            ThreadingTimer?.Change((int)_interval, (int)_interval);
        }
    }

    public long Delay { get; }

    /// <summary>
    /// Calling Start again disposes the current timer and starts over, so the first tick once more
    /// waits Delay.
    /// </summary>
    public virtual void Start()
    {
        ThreadingTimer?.Dispose();
        ThreadingTimer = new Timer(TimerTick, this, Delay, Interval);
    }
    public void DisposeTimer()
    {
        ThreadingTimer?.Dispose();
        ThreadingTimer = null;
    }

    /// <summary>
    /// A tick that sees another in progress returns without running. The lock keeps handler calls
    /// one at a time, and the finally block clears the flag even if the handler throws.
    /// </summary>
    protected virtual void TimerTick(object? state)
    {
        if (_Processing)
            return;

        lock (_Locker)
        {
            if (_Processing)
                return;

            try
            {
                _Processing = true;
                RaiseElapsedEvent();
            }
            finally
            {
                _Processing = false;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        ThreadingTimer?.Dispose();
        base.Dispose(disposing);
    }
}

public class SelmerelTimer : SelmerelTimerBase, ISelmerelTimer
{
    public SelmerelTimer(long intervalMiliseconds) : base(intervalMiliseconds)
    {
    }

    public SelmerelTimer(long intervalMiliseconds, long delayMiliseconds) : base(intervalMiliseconds, delayMiliseconds)
    {
    }

    public event EventHandler<EventArgs> Elapsed;

    protected override void RaiseElapsedEvent()
    {
        Elapsed?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// Built with interval and delay 0, so once started it fires a single time at once, and its
/// RaiseElapsedEvent does nothing.
/// </summary>
public class SelmerelNullTimer : SelmerelTimer
{
    public SelmerelNullTimer() : base(0)
    {
    }

    protected override void RaiseElapsedEvent()
    {

    }
}
