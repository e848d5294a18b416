/*
 * Polls the runtime trace of one endpoint on a dispatcher timer and shows it in the monitor
 * control. StartMonitortingTrace stores the endpoint, gives the control a monitor bound to the
 * endpoint's trace session, then starts the timer. Each tick refreshes the control's status and,
 * when a poll is due, asks the monitor for more trace. Closing stops the timer, and Initializing
 * restarts it only once an endpoint has been set.
 */
using System;
using Selmerel.SchedulerUI;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowEndpointRuntimeTraceWPF.xaml
    /// </summary>
    public partial class DocumentWindowEndpointRuntimeTraceWPF : DocumentWindowBaseWPF
    {
        private Endpoint _Endpoint;
        private DispatcherTimer _Timer;

        public DocumentWindowEndpointRuntimeTraceWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
            _Timer = new DispatcherTimer();
            _Timer.Tick += _Timer_Tick;
        }

        /// <summary>
        /// Gives -1 until an endpoint has been supplied.
        /// </summary>
        public long EndpointTraceSessionID => _Endpoint?.TraceSessionId ?? -1;

        /// <summary>
        /// The tick runs on the UI thread, and awaiting keeps the dispatcher free while the trace
        /// is fetched.
        /// </summary>
        private async void _Timer_Tick(object sender, System.EventArgs e)
        {
            await GetTrace();
        }

        public void StartMonitortingTrace(Endpoint endpoint)
        {
            _Endpoint = endpoint;
            // The monitor must exist before the timer starts, because GetTrace reads
            // _MonitorControl.Monitor on every tick.
            CreateAndAssignTraceMonitor();
            _Timer.Start();
        }

        /// <summary>
        /// The trace timer stops with the window's own timer on unload or close, and starts again
        /// when the window is loaded again.
        /// </summary>
        public override void Closing()
        {
            base.Closing();
            _Timer.Stop();
        }

        public override void Initializing()
        {
            base.Initializing();
            // Without an endpoint no monitor has been created, so there is nothing to poll.
            if (_Endpoint != null)
                _Timer.Start();
        }

        private void CreateAndAssignTraceMonitor()
        {
            var monitor = new EndpointTraceMonitor(0, _Endpoint.TraceSessionId);
            monitor.MonitoringTraceSession = true;

            _MonitorControl.Monitor = monitor;
        }

        private async Task GetTrace()
        {
            // Invoke runs the status refresh synchronously on the control's dispatcher before the
            // poll check.
            _MonitorControl.Dispatcher.Invoke(new RefreshStatus(_MonitorControl.RefreshStatus));

            // && binds tighter than ||, so a monitor that has never polled is polled at once.
            // After that, more than 3000 ms must pass and the product must be Express or a user
            // logged in; a tick 2500 ms after the last poll is skipped.
            if (_MonitorControl.Monitor.LastMonitored == DateTime.MinValue ||
                (DateTime.Now - _MonitorControl.Monitor.LastMonitored).TotalMilliseconds >
                3000 &&
                (JaldaLinContext.ProductType == ProductType.Express ||
                JaldaLinContext.IsUserLoggedIn))

            {
                if (_MonitorControl.Monitor.MonitoringTraceSession && !_MonitorControl.Monitor.IsMonitoringPaused())
                {
                    await _MonitorControl.Monitor.MonitorTrace();
                }
            }
        }

        private delegate void RefreshStatus();
    }
}
