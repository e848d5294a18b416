/*
 * Runtime context for a single AI agent node, built from the flow document, the monitoring info
 * and the node's action.
 */
#nullable disable

using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.AiAgent;

internal class AiFlowRuntimeContext : FlowRuntimeContextBase
{
    private AiAgentNode Node { get; }

    public AiFlowRuntimeContext(AiFlowDocument document, IJobMonitoringInfo monitoringInfo, AiAgentNode item)
    {
        Node = item;
        MonitoringInfo = monitoringInfo;
        Action = item.Action;
        DocumentContext = new FlowDocumentContext(document, string.Empty);
    }

    /// <summary>
    /// The host is always read from the monitoring info; the setter discards its value.
    /// </summary>
    public override IServerComponentHost Host
    {
        get => MonitoringInfo.Host;
        set { }
    }

    public override FlowDocumentContext DocumentContext { get; }
    public override FlowDocumentItemAction Action { get; }

    public override DocumentInstance DocumentInstance => throw new NotImplementedException();
}
