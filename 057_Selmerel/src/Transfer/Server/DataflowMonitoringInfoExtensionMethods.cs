/*
 * Appends one ActionMonitoringInfo, named after the action, to the monitoring info for each action
 * of the dataflow document, in document order.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

public static class DataflowMonitoringInfoExtensionMethods
{
    public static void UpdateActions(this DataflowMonitoringInfo info, DataflowDocument document)
    {
        foreach (FlowDocumentItemAction action in document.Actions)
        {
            info.Actions.Add(new ActionMonitoringInfo(action.Name));
        }
    }
}
