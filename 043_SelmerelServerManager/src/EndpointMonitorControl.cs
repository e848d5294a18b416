/*
 * Sets up an endpoint monitor. The constructor selects the endpoint view-builder strategy, the
 * endpoint trace toolbar builder fills the toolbar, and the only view is an endpoint trace
 * control.
 */
using Selmerel.TransferControls;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.ServerManager;
public class EndpointMonitorControl : FlowMonitorControlWPF
{
    public EndpointMonitorControl()
    {
        ViewBuilderStrategy = ViewBuilderStrategyType.EndpointMonitorViewBuilderStrategy;
    }

    protected override void BuildToolbar()
    {
        ISelmerelBarManager barManager = BaseControlFactory.CreateBarManager();
        // False goes to the builder's showStopCommand parameter. The manager is attached only
        // after the builder has filled it.
        new EndpointTraceToolbarBuilder(this).Build(ToolBarWorkflowMonitor.CommandLinks, barManager, false);
        ToolBarWorkflowMonitor.BarManager = barManager;
    }

    internal override IJobMonitoringControl[] BuildViews()
    {
        EndpointMonitoringTraceControlWPF endpointMonitoringControl = new EndpointMonitoringTraceControlWPF();
        IJobMonitoringControl[] views  = { endpointMonitoringControl };
        return views;
    }
}
