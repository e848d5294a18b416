/*
 * A request packet carrying a batch of function definitions for one client.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent
{
    public record AiFunctionCallBatchRequest(Guid ClientId, Guid RequestId, FunctionDefinition[] Functions) : IAiRequestPacket;
}
