/*
 * Forwards plain request packets to the session client's context, which builds the response; a
 * request of another packet type fails the cast.
 */
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

public class ControlMessageHandler:MessageHandlerBase<AiRequestPacket>
{
    public ControlMessageHandler(AiClientSession aiClientSession) : base(aiClientSession)
    {

    }

    public override IAiResponsePacket HandleRequest(IAiRequestPacket request)
    {
        return ClientSession.Client.ClientContext.ProvideClientContext((AiRequestPacket)request);
    }
}
