/*
 * Extends the request-layout contract with the start actions, the plot action and the flow
 * document.
 */
using System.Collections.Generic;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public interface IHasMappingInfo : IHasRequestLayout
    {
        IEnumerable<FlowDocumentItemAction> StartActions { get; }
        FlowDocumentItemAction PlotAction { get; }
        FlowDocument Document { get; }
    }
}
