/*
 * Trace-output view that hosts a log control and passes monitoring through to it. Subscribing to a
 * monitor also subscribes the inner log control, and subprocess link clicks in the log control are
 * raised again as this control's own SubProcessLinkClicked event.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
namespace Selmerel.ServerManager;

public partial class FlowTraceControlWPF : FlowMonitoringViewBaseControlWPF
{
    public FlowTraceControlWPF()
    {
        InitializeComponent();
        
        logControlTransfer.SubProcessLinkClicked += LogControlTransfer_SubProcessLinkClicked;
    }

    public override ImageSource Image => IconManager.GetImage(Localizable.Images.TraceOutput16);
    public override string Description => "trace output";
    
    public event EventHandler<MonitorEventArgs> SubProcessLinkClicked;

    protected void OnSubProcessLinkClicked(MonitorEventArgs e)
    {
        SubProcessLinkClicked?.Invoke(this, e);
    }

    private void LogControlTransfer_SubProcessLinkClicked(object sender, MonitorEventArgs e)
    {
        OnSubProcessLinkClicked(e);
    }

    protected override void Subscribe(TransferMonitor monitor)
    {
        // The base call comes first, so the view's own update handler is attached before the log
        // control's.
        base.Subscribe(monitor);
        logControlTransfer.Subscribe(monitor);
    }
}
