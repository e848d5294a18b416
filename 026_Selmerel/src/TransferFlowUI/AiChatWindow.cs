/*
 * Holds one chat's metadata and message list and merges streamed message parts into it. Callers
 * add messages through AddMessage or SetMessage, replace the whole list with SetMessages, and read
 * it through Messages.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferFlowUI.AiClientCommunication;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.TransferFlowUI
{
    public class AiChatWindow : IAiChatWindow
    {
        public long AiAgentJobId { get; set; }
        public Guid SessionId { get; set; }
        public Guid ChatId { get; set; }
        public string Description { get; set; } = "New Chat";
        public bool DisableChatWindow { get; private set; }
        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;
        public DateTime LastUpdated { get; set; } = DateTime.UtcNow;
        public bool IsSelected { get; set; }
        public AiAgentType AgentType { get; set; } = AiAgentType.AgenticChat;
        public bool IsDeployedAgentChat { get; set; } = false;
        /// <summary>
        /// Exposes the live list rather than a copy. SetMessages swaps in a new list, so an
        /// enumeration already under way keeps walking the old one.
        /// </summary>
        public IEnumerable<AiAgentMessage> Messages => _messages;
        private List<AiAgentMessage> _messages = new();
        private readonly ILogger<IAiClient> _logger = new AiClientLogger();
        /// <summary>
        /// Field initializers run on each construction, so every chat captures the proxy and user
        /// name current at that moment.
        /// </summary>
        private ITransferServerProxyAsync _transferServerProxy = JaldaLinContext.Client.Servers.CurrentAsync;
        private string _userId = JaldaLinContext.UserContext.ToUser().UserName;

        public event Action<AiAgentMessage> UserMessageTyped;

        /// <summary>
        /// Both ids start as the same Guid; SessionId matches ChatId unless a caller sets it
        /// afterwards.
        /// </summary>
        public AiChatWindow(Guid chatId)
        {
            this.ChatId = chatId;
            SessionId = chatId;
        }
        
        /// <summary>
        /// Add new message to a chat window
        /// </summary>
        public Task AddMessage(AiAgentMessage message)
        {
            try
            {
                // LastUpdated is stamped even when SetMessage ignores the message, and an
                // exception is logged rather than thrown.
                LastUpdated = DateTime.UtcNow;
                SetMessage(message);
            }
            catch (Exception ex)
            {
                _logger.LogError("Error: AddMessage - " + ex.Message);
            }
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Delete all messages from a chat window
        /// </summary>
        public Task DeleteAllMessages()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Delete a message from a chat window by message id
        /// </summary>
        /// <param name="messageId">The id of the message to be deleted</param>
        public Task DeleteMessage(Guid messageId)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Delete all progress messages from a chat window
        /// </summary>
        public Task DeleteProgressMessages()
        {
            throw new NotImplementedException();
        }




        /// <summary>
        /// Disable a chat window
        /// </summary>
        public void Disable()
        {
            DisableChatWindow = true;
        }

        /// <summary>
        /// Enable a chat window
        /// </summary>
        public void Enable()
        {
            DisableChatWindow = false;
        }
        
        public void SetMessages(IEnumerable<AiAgentMessage> messages)
        {
            _messages = new List<AiAgentMessage>(messages);
        }
        
        /// <summary>
        /// A None or Start message is appended unless one with the same MessageId is already
        /// stored, so duplicates are dropped. Streaming and End parts append their text to the last
        /// stored message with that id, changing that stored object: Start "Hel" then Streaming
        /// "lo" with the same id leaves one message reading "Hello". A part whose id was never
        /// stored is ignored, as is any other state.
        /// </summary>
        public void SetMessage(AiAgentMessage message)
        {
            if (message.StreamingState == MessageStreamingState.None ||
                message.StreamingState == MessageStreamingState.Start)
            {
                var msgExists = this._messages.Any(m => m.MessageId == message.MessageId);
                if (!msgExists)
                    this._messages.Add(message);
            }
            else if (message.StreamingState == MessageStreamingState.Streaming ||
                     message.StreamingState == MessageStreamingState.End)
            {
                var msgExists = this._messages.LastOrDefault(m => m.MessageId == message.MessageId);
                if (msgExists != null)
                    msgExists.Message += message.Message;
            }
        }
    }
}
