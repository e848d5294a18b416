/*
 * A visual monitor window whose monitoring diagram is a DataflowMonitoringControl.
 */
namespace Selmerel.TransferControls
{
    public class DocumentWindowVisualDataflowMonitor : DocumentWindowVisualMonitorBase
    {
        protected override VisualMonitorControl CreateMonitoringDiagram()
        {
            return new DataflowMonitoringControl();
        }
    }
}
