/*
 * Decides whether a request packet applies, then handles it into a response packet.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public interface IGrpcMessageHandler
{
    bool CanHandle(IAiRequestPacket messageType);
    IAiResponsePacket HandleRequest(IAiRequestPacket request);
}
