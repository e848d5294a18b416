/*
 * Manages a set of AI chat windows with one current selection. Chats are started, looked up by id
 * or session, retitled, hidden and deleted. ProcessMessageFromServer takes incoming server
 * messages, SendMessageToServer sends outgoing ones, and events report when chats and messages
 * have loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;

namespace Selmerel.Transfer.AiAgent
{
    public interface IChatClient
    {
        IEnumerable<IAiChatWindow> Chats { get; }

        event Action OnChatsLoaded;
        event Action<AiAgentMessage> OnMessageLoaded;

        void SelectChat(Guid chatId, bool isDeployedAgent);

        void HideChat(Guid chatId);

        Task InitializeAsync();
        Guid? GetChatIdFromSession(Guid sessionId);

        Task<IAiChatWindow> GetChat(Guid chatId);

        IAiChatWindow UpdateChatTitle(ChatTitleDTO chatTitleDTO);

        Task ProcessMessageFromServer(AiAgentMessage message);

        IAiChatWindow Selected { get; }

        Task<Guid> StartChat(Guid sessionId, string description);

        Task StartOrCreateChat(long agentJobId, Guid sessionId, string description);

        Task<bool> DeleteChat(Guid chatId);

        event Action<AiAgentMessage> UserMessageTyped;
        void SendMessageToServer(AiAgentMessage aiAgentMessage);
    }
}
