/*
 * An immutable request packet identifying one client and one request.
 */
namespace Selmerel.Transfer.AiAgent
{
    public record AiClientProjectTemplateRequest(Guid ClientId, Guid RequestId) : IAiRequestPacket;
}
