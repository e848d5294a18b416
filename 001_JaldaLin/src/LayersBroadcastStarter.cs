/*
 * Schedules layer broadcasts on the main thread, either at once or after one minute. Each new
 * request cancels the one still pending. Each actual start is time-stamped so IsStartingEx can
 * report a ten-second window after it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace JaldaLin
{
    public static class LayersBroadcastStarter
    {
        private static CancellationTokenSource _cts;
        /// <summary>
        /// Set ten seconds in the past so IsStartingEx is false at launch. unchecked keeps the wrap
        /// of TickCount from throwing.
        /// </summary>
        private static int _lastStartTimeStamp = unchecked(Environment.TickCount - 10_000);

        public static void SetWarning(bool enabled)
        {
            CoreNavbar.SetLayersBroadcastingWarning(enabled);
        }

        public static bool IsStartingEx()
        {
            // Subtracting int tick counts still gives the right elapsed value across a TickCount
            // wrap.
            int elapsed = Environment.TickCount - _lastStartTimeStamp;
            return LayersBroadcaster.Current.IsWorking || elapsed < 10_000;
        }

        public static void StartNow()
        {
            StartAfterDelay(0);
        }

        public static void StartAutomaticAfterOneMinute()
        {
            StartAfterDelay(60_000);
        }

        static void StartAfterDelay(double delay)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Cancelling the previous token makes its pending delay end as cancelled, so
                // OnlyOnRanToCompletion skips its OnStart. Only the newest request fires.
                _cts?.Cancel();
                Interlocked.Exchange(ref _cts, new CancellationTokenSource());
                // The synchronization context is captured inside the main-thread callback, so
                // OnStart also runs on the main thread.
                Task.Delay(TimeSpan.FromMilliseconds(delay), _cts.Token).ContinueWith(OnStart, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            });
        }

        private static void OnStart(Task task)
        {
            Start();
        }

        private static void Start()
        {
            if (LayersBroadcaster.Current.IsWorking)
            {
                return;
            }

            // used for "countdown" function
            _lastStartTimeStamp = Environment.TickCount;
            LayersBroadcaster.Current.RunBroadcast();
        }

        public static void Stop()
        {
            LayersBroadcaster.Current.CancelBroadcast();
        }
    }
}
