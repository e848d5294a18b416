/*
 * Describes a named flow item: its template type, whether inbound and outbound links are allowed,
 * a state layout, and a method that builds its state object.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public interface IAiFlowItemData : INamed
{
    FlowActionTemplateType TemplateType { get; }

    bool AllowInboundLinks { get; }

    bool AllowOutboundLinks { get; }

    RecordLayout StateLayout { get; }

    CDataObject CreateStateObject(IJobMonitoringInfo monitoringInfo);
}
