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
            // Builds that are not the Client product talk over gRPC. The Client product uses a
            // local in-process channel.
            CommunicationChannelClient = JaldaLinContext.ProductType != ProductType.Client
                ? new AiCommunicationChannelClientGrpc()
                : new AiCommunicationChannelClientLocal();
        }
    }
}
