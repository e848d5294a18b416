using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// The job progress window: one tab per monitored job or trace session, each polled on a timer.
    /// </summary>
    public class JobMonitoringTabControl : TabControl
    {
        private readonly DispatcherTimer _Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public JobMonitoringTabControl()
        {
            _Timer.Tick += Timer_Tick;
            _Timer.Start();
        }

        public void AddProcess(long processId, string title, string toolTip)
        {
            AddMonitor(new TransferMonitor(processId), title, toolTip);
        }

        public void AddTraceProcess(long traceSessionId, string title, string toolTip)
        {
            AddMonitor(new TransferMonitor(0, traceSessionId) { MonitoringTraceSession = true }, title, toolTip);
        }

        /// <summary>
        /// Shows a stored regression trace (read from its file) in a tab of its own; nothing is polled.
        /// </summary>
        public void ShowRegressionResults(FlowMonitoringInfoBase info, RegressionType regressionType)
        {
            var monitor = new TransferMonitor { RegressionInfo = info };
            AddMonitor(monitor, regressionType.ToString(), info?.Name);
            monitor.ShowRegressionTrace();
        }

        private void AddMonitor(TransferMonitor monitor, string title, string toolTip)
        {
            var tab = new TabItem
            {
                Header = title,
                ToolTip = toolTip,
                Content = new MonitorControl { Monitor = monitor }
            };

            Items.Add(tab);
            SelectedItem = tab;
        }

        private async void Timer_Tick(object sender, EventArgs e)
        {
            foreach (var tab in Items.OfType<TabItem>().ToList())
            {
                var control = (MonitorControl)tab.Content;

                if (control.Monitor.MonitoringTraceSession)
                {
                    await control.Monitor.MonitorTrace();
                }
                else
                {
                    await control.Monitor.MonitorTransfer();
                }

                control.RefreshStatus();
            }
        }
    }
}
