using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI
{
    public class AiClient : IAiClient
    {
        public IChatClient ChatClient { get; }
        public IClientContext ClientContext { get; }
        public IAiCommunicationChannelClient CommunicationChannelClient { get; }

        public AiClient()
        {
            ChatClient = new AiChatClient();
            ClientContext = new AiClientContext();
            // Builds that are not the ClientLite product talk over gRPC. The ClientLite product uses a
            // local in-process channel.
            CommunicationChannelClient = JaldaLinContext.ProductType != ProductType.ClientLite
                ? new AiCommunicationChannelClientGrpc()
                : new AiCommunicationChannelClientLocal();
        }
    }
}
