/*
 * Wraps container-resolved services behind static entry points and offers two ways to rate-limit
 * work. SystemInfo.Current and Tiamat resolve their service from SelmerelContainer.Current on
 * every access, so nothing is cached here. GenericThrottler spaces a subclass's OnSend calls with
 * a System.Threading.Timer. Throttling.Run restarts a delay on each call and runs the callback
 * only for the latest one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Threading;

namespace JaldaLin
{   
    public class SystemInfo
    {
        public static ISystemInfo Current => SelmerelContainer.Current.Resolve<ISystemInfo>();
    }

    public static class Tiamat
    {
        static ITiamatService Current => SelmerelContainer.Current.Resolve<ITiamatService>();
        /// <summary>
        /// Extension method so any caught exception can be handed on with an optional log text; the
        /// service is looked up again at each call.
        /// </summary>
        public static void ShitHappens(this Exception ex, string log = null)
        {
            Current.ShitHappens(ex, log);
        }

        public static void Track(Events e)
        {
            Current.Track(e);
        }

        public enum Events
        {
            LightsTab_Appeared,
            TargetsTab_Appeared,
            ProgramsTab_Appeared,
            EditorTab_Appeared,
            BrightnessTab_Appeared,
            Sidebar_Appeared,

            LightsUpdatePage_Appeared,
            LightsUpdatePage_CheckForUpdates,
            LightsUpdatePage_AutoUpdateOn,
            LightsUpdatePage_AutoUpdateOff,

            LightUpdate_Stop,
            LightUpdate_Start_Latest,
            LightUpdate_Start_Last,
            LightUpdate_Start_Custom,
            LightUpdate_Reboot,

            LightsTab_ConnectLabelClicked,
            LightsTab_BlackoutClicked,
            LightsTab_SelectAllClicked,
            LightsTab_DeselectAllClicked,
            LightsTab_TurnOffHighlightClicked,
            LightsTab_FixtureNumberAsssistantClicked,
            LightsTab_DiscoveryNewLightsClicked,
            LightsTab_MagicWandClicked,

            OneLightPage_Appeared,
            OneLightPage_ImageClicked,
            OneLightPage_ResetClicked,
            OneLightPage_CrmxUnpairClicked,
            OneLightPage_UnboundBluetoothClicked,
            OneLightPage_ShareServiceInfoClicked,
            OneLightPage_DownloadServiceInfoClicked,
            OneLightPage_ServiceInfoHide,
            OneLightPage_ServiceInfoShow,
            OneLightPage_ShowMasterPinClicked,
            OneLightPage_Turn180Clicked,
            OneLightPage_PwmClicked,
            OneLightPage_FresnelBatteryPriorityValueChanged,
            OneLightPage_FresnelFanModeValueChanged,
            OneLightPage_AntiFlickerChanged,
            OneLightPage_ChangeLightNameClicked,
            OneLightPage_IdentifyClicked,
            OneLightPage_NextClicked,
            OneLightPage_PrevClicked,
            OneLightPage_TheftAlarmClicked,
            OneLightPage_StandByClicked,
            OneLightPage_PowerClicked,
            OneLightPage_RuntimeValueChanged,
            OneLightPage_DmxFanChanged,

        }
    }

    /// <summary>
    /// Subclasses call QueueSend when data changes and implement OnSend. Sends are spaced by the
    /// interval given in milliseconds, and OnSend runs on a thread-pool timer thread rather than
    /// the caller's.
    /// </summary>
    public abstract class GenericThrottler
    {
        readonly TimeSpan INTERVAL;
        Timer _timer;
        protected GenericThrottler(int milliseconds)
        {
            this.INTERVAL = new TimeSpan(0, 0, 0, 0, milliseconds);
        }

        protected abstract void OnSend();

        /// <summary>
        /// Time of the last send. MinValue makes the first QueueSend fire at once.
        /// </summary>
        private DateTime _lastNow = DateTime.MinValue;

        private void HandleTimerCallback(object state)
        {
            _lastNow = DateTime.Now;
            OnSend();
        }

        /// <summary>
        /// Marks now as the last send without sending, so a QueueSend within the next interval is
        /// delayed.
        /// </summary>
        protected void QueueNull()
        {
            _lastNow = DateTime.Now;
        }

        public void Stop()
        {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        }

        protected void QueueSend()
        {
            if(_timer is null)
            {
                _timer = new Timer(HandleTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            }
            // With a 100 ms interval, a last send 150 ms ago fires at once, while one 40 ms ago
            // arms the timer for 100 ms from now. Each call re-arms the timer, so repeated calls
            // inside the interval keep pushing the send back.
            TimeSpan now = DateTime.Now - _lastNow;
            if (INTERVAL < now)
            {
                _timer?.Change(0, Timeout.Infinite);
                return;
            }
            _timer?.Change((int)INTERVAL.TotalMilliseconds, Timeout.Infinite);
        }
    }

    public static class Throttling
    {
        /// <summary>
        /// Each call cancels the pending delay and starts a new one, so only the last call in a
        /// burst runs callback, delay ms after it. The caller's cts field is swapped atomically.
        /// The callback runs on the caller's synchronization context, which must exist when Run is
        /// called.
        /// </summary>
        public static void Run(double delay, ref CancellationTokenSource cts, Action callback)
        {
            CancellationTokenSource nextCts = Interlocked.Exchange(ref cts, new CancellationTokenSource());
            // Cancelling the old token makes that delay's continuation skip, because it runs only
            // on completion.
            nextCts.Cancel();
            Task.Delay(TimeSpan.FromMilliseconds(delay), cts.Token).ContinueWith(new Action<Task>((_) => { callback?.Invoke(); }),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext()
            );
        }
    }
}
