/*
 * Describes one AI agent chat: its identifiers, timestamps, selection and agent flags, and its
 * messages. Messages are added and deleted through async methods, and an event reports what the
 * user typed.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    public interface IAiChatWindow
    {
        long AiAgentJobId { get; set; }
        Guid ChatId { get; set; }
        string Description { get; set; }
        DateTime CreatedAt { get; set; }
        DateTime LastUpdated { get; set; }
        bool IsSelected { get; set; }
        bool IsDeployedAgentChat { get; set; }
        AiAgentType AgentType { get; set; }
        /// <summary>
        /// Unlike the other flags this has no setter, and the interface offers Disable and Enable
        /// instead.
        /// </summary>
        bool DisableChatWindow { get; }
        IEnumerable<AiAgentMessage> Messages { get; }
        Guid SessionId { get; }

        Task AddMessage(AiAgentMessage message);
        Task DeleteMessage(Guid messageId);
        Task DeleteProgressMessages();
        Task DeleteAllMessages();
        void Disable();
        void Enable();

        event Action<AiAgentMessage>? UserMessageTyped;
    }
}
