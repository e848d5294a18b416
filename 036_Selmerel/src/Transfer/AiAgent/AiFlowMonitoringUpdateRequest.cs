/*
 * A request packet carrying a client id, a request id and one flow update.
 */
namespace Selmerel.Transfer.AiAgent
{
    public record AiFlowMonitoringUpdateRequest(Guid ClientId, Guid RequestId, FlowMonitoringUpdate FlowMonitoringUpdate) : IAiRequestPacket;
}
