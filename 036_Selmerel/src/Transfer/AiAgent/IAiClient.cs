/*
 * Bundles the chat client, client context and communication channel that an AI client uses.
 */
namespace Selmerel.Transfer.AiAgent
{
    public interface IAiClient
    {
        IChatClient ChatClient { get; }
        IClientContext ClientContext { get; }
        IAiCommunicationChannelClient CommunicationChannelClient { get; }
    }
}
