namespace Selmerel.DataContracts.Interfaces;

/// <summary>
/// The communication channel to clients that talk through the Bot Framework; it keeps one
/// conversation per client.
/// </summary>
public interface IBotHandlerManager : ICommunicationChannel
{
    /// <summary>
    /// Forgets the conversation of the client, so no more messages go to it.
    /// </summary>
    void RemoveConversation(Guid clientId);
}
