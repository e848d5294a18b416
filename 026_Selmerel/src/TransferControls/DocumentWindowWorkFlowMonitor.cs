/*
 * Supplies the workflow monitor window's diagram by creating a DiagramWorkflowMonitorControl.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DocumentWindowWorkFlowMonitor : DocumentWindowVisualMonitorBase
    {
        protected override VisualMonitorControl CreateMonitoringDiagram()
        {
            return new DiagramWorkflowMonitorControl();
        }
    }
}
