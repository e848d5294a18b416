/*
 * Base for grid-style monitoring views. It refreshes on each monitor update and each trace scroll
 * update, moves the refresh onto the UI thread, and hands the info to RefreshTaskGrid. That method
 * does nothing here and is overridden to fill the grid.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    public class FlowMonitoringGridControlWPF : FlowMonitoringViewBaseControlWPF
    {
        public override ImageSource Image
        {
            get { return IconManager.GetImage(Localizable.Images.MonitorGrid16); }
        }

        public override string Description
        {
            get { return "grid"; }
        }

        protected override void Subscribe(TransferMonitor monitor)
        {
            base.Subscribe(monitor);
            // Trace scroll updates become a second refresh trigger; the handler is added each time
            // Subscribe runs.
            monitor.CommandTraceScrollUpdate += Monitor_CommandTraceScrollUpdate;
        }

        private void Monitor_CommandTraceScrollUpdate(object sender, MonitorScrollUpdateEventArgs e)
        {
            this.RefreshView(e.MonitoringInfo);
        }

        protected override void OnMonitorUpdated(TransferMonitorEventArgs e)
        {
            // Null info skips both the refresh and the base notification.
            if (e.MonitoringInfo == null)
            {
                return;
            }

            this.RefreshView(e.MonitoringInfo);
            base.OnMonitorUpdated(e);
        }

        private delegate void MonitoringDelegate(IJobMonitoringInfo info);

        protected void RefreshView(IJobMonitoringInfo info)
        {
            // ObjectDisposedException and NullReferenceException raised during the refresh are
            // caught and ignored.
            try
            {
                if (info == null)
                {
                    return;
                }

                if (!Dispatcher.CheckAccess())
                {
                    // From a background thread, Dispatcher.Invoke runs the refresh synchronously
                    // on the UI thread, so the caller waits until it finishes.
                    Dispatcher.Invoke(new MonitoringDelegate(PerformRefreshView), info);
                }
                else
                {
                    PerformRefreshView(info);
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        private void PerformRefreshView(IJobMonitoringInfo info)
        {
            // The info must derive from JobMonitoringInfoBase. An InvalidCastException from this
            // cast is not among the exceptions caught in RefreshView.
            var flowInfo = (JobMonitoringInfoBase)info;
            RefreshTaskGrid(flowInfo);
        }

        protected virtual void RefreshTaskGrid(JobMonitoringInfoBase flowInfo)
        {
        }
    }
}
