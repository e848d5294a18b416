using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataContracts.Interfaces;

/// <summary>
/// Extends <see cref="IAiCommunicationManager"/> and provides management capabilities
/// for AI services. Responsible for managing communication channels, subscribing to
/// events, and handling incoming messages.
/// </summary>
public interface IAiServiceManager : IAiCommunicationManager
{
    /// <summary>
    /// Wires the manager to the events of the web chat, bot and gRPC channels.
    /// </summary>
    void SubscribeEvent(IWebChatManager webChatManager, 
                        IBotHandlerManager botHandlerManager, 
                        IGrpcServiceManager grpcServiceManager);

    /// <summary>
    /// Removes every MessageReceived handler.
    /// </summary>
    void ClearMessageReceivedSubscribers();

    /// <summary>
    /// Registers a communication channel with the AI manager.
    /// </summary>
    /// <param name="channel">The communication channel to register.</param>
    void RegisterChannel(ICommunicationChannel channel);
    /// <summary>
    /// Counterpart of RegisterChannel.
    /// </summary>
    void UnregisterChannel(ICommunicationChannel channel);

    /// <summary>
    /// Processes an inbound message received from a client.
    /// </summary>
    /// <param name="message">The received message.</param>
    void ReceiveMessage(AiAgentMessage message);
}
