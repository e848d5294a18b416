/*
 * Exposes start actions, an item action and the flow document, but unlike IHasMappingInfo it does
 * not inherit IHasRequestLayout.
 */
using System.Collections.Generic;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public interface IHasMappingInfoLLM
    {
        IEnumerable<FlowDocumentItemAction> StartActions { get; }
        FlowDocumentItemAction ItemData { get; }
        FlowDocument Document { get; }
    }
}
