/*
 * A monitoring view that shows endpoint trace output. It supplies the trace icon and the localized
 * description, and on Subscribe passes the monitor to its inner trace control after the base
 * subscription.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    public partial class EndpointMonitoringTraceControlWPF : FlowMonitoringViewBaseControlWPF
    {
        public EndpointMonitoringTraceControlWPF()
        {
            InitializeComponent();
        }

        public override ImageSource Image
        {
            get { return IconManager.GetImage(Localizable.Images.TraceOutput16); }
        }

        public override string Description
        {
            get { return Localizable.Controls.EndpointTraceDescription; }
        }

        protected override void Subscribe(TransferMonitor monitor)
        {
            base.Subscribe(monitor);
            traceControl.Subscribe(monitor);
        }
    }
}
