/*
 * Base for request handlers tied to one packet type T that holds the session for subclasses.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public abstract class MessageHandlerBase<T> : IGrpcMessageHandler where T : IAiRequestPacket
{
    protected readonly AiClientSession ClientSession;

    protected MessageHandlerBase(AiClientSession clientSession)
    {
        ClientSession = clientSession;
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of T is not handled.
    /// </summary>
    public bool CanHandle(IAiRequestPacket message)
    {
        return message.GetType() == typeof(T);
    }

    public abstract IAiResponsePacket HandleRequest(IAiRequestPacket request);
}
