/*
 * A message transport for the AI manager: it sends messages, raises untyped received events, and
 * reports known clients and supported message types.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataContracts.Interfaces;

public interface ICommunicationChannel
{
    event Action<object> MessageReceived;

    Task SendMessageAsync(AiAgentMessage message, CancellationToken cancellationToken = default);
    bool ClientExists(Guid clientId);
    CommunicationChannelType ChannelType { get; }
    void ClearMessageReceivedSubscribers();

    bool MessageTypeSupported(AiAgentMessage message);
}
