/*
 * Runs a subclass's Poll either every interval on a timer or, when the interval is 0, once on a
 * background task at initialization. Timer callbacks are skipped while a poll is running, while
 * terminating, or after a stop request. Stopping, closing, terminating and disposing all stop the
 * timer.
 */
using System;
using System.Timers;
using Selmerel.Core;
using Selmerel.Transfer;
using Timer = System.Timers.Timer;

namespace Selmerel.Transfer.Dataflow;

internal abstract class PollingEventProcessorBase : EventProcessorBase
{
    private readonly object _Locker = new object();
    private readonly int _pollingIntervalInSeconds;
    private readonly Timer Timer;
    private bool _Polling;

    protected PollingEventProcessorBase(IFlowItemData itemData, int pollingIntervalInSeconds)
        : base(itemData)
    {
        _pollingIntervalInSeconds = pollingIntervalInSeconds;
        
        if (pollingIntervalInSeconds != 0)
        {
            // The interval is converted to milliseconds, so 30 seconds becomes 30000. No timer
            // exists when the interval is 0, which makes the Timer?. calls do nothing.
            Timer = new Timer(pollingIntervalInSeconds * 1000);
            Timer.Elapsed += Timer_Elapsed;
        }
    }

    protected abstract void Poll(DateTime signalTime);

    protected override void OnInitialize()
    {
        Timer?.Start();
        base.OnInitialize();

        if (_pollingIntervalInSeconds == 0)
        {
            // The single startup poll runs outside the _Polling guard.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Poll(DateTime.Now);
            });
        }
    }

    protected override void OnStop()
    {
        Timer?.Stop();
        base.OnStop();
    }

    protected override void OnClose()
    {
        try
        {
            Timer?.Stop();
            Timer?.Dispose();
            base.OnClose();
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    protected override void OnTerminate()
    {
        // Ensure the underlying reader is closed as well because when the terminate
        // message is received, this processor will be disposed by the worker, thus
        // the close may never occur, leaving the underlying reader hanging open!

        Close(); // normally invoked in a worker processor finalize
        base.OnTerminate();
    }

    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        try
        {
            // This quick check outside the lock avoids blocking. It is repeated inside the lock
            // because two Elapsed events raised on thread-pool threads can both pass it.
            if (_Polling || IsTerminating || StopRequested)
                return;

            lock (_Locker)
            {
                if (_Polling)
                    return;

                try
                {
                    _Polling = true;
                    Poll(e.SignalTime);
                }
                finally
                {
                    // Resetting in finally keeps an exception in Poll from blocking later polls;
                    // the exception then reaches the outer catch.
                    _Polling = false;
                }
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Closing here stops and disposes the timer, so no more Elapsed callbacks start after
        // disposal.
        if (disposing)
            Close();

        base.Dispose(disposing);
    }
}
