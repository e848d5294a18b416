/*
 * Reads a chat session's stored messages through a ChatService created on the given host, blocking
 * on each async call. GetMessages renders recent messages as text lines, and GetSummary passes
 * that text to the summarize client. The two properties fetch the latest message for the user or
 * the agent role. When no host or no summarize client is set, the affected methods return an empty
 * string.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Server.Chat;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer.AiAgent
{
    public class AiLlmMessageHistory
    {
        private LlmClient SummarizeClient { get; }
        private Guid _sessionId;
        private IServerComponentHost _serverComponentHost;

        public AiLlmMessageHistory(LlmClient summarizeClient, Guid sessionId, IServerComponentHost host)
        {
            _sessionId = sessionId;
            _serverComponentHost = host;
            SummarizeClient = summarizeClient;
        }

        /// <summary>
        /// Fetches up to maxCount messages and reverses their order before rendering. Each message
        /// becomes one line made of its role, a colon and a space, then its content.
        /// </summary>
        public string GetMessages(int maxCount = 5)
        {
            if (_serverComponentHost == null)
            {
                return string.Empty;
            }

            var service = new ChatService(_serverComponentHost);
            var dataView = service.GetRecentMessagesAsync(maxCount, _sessionId).Result;
            
            // A null result from the service gives an empty string rather than an exception.
            var messages = dataView.Result?.Reverse();

            if (messages == null)
                return string.Empty;

            var stringBuilder = new StringBuilder();
            
            foreach (var message in messages)
            {
                stringBuilder.AppendLine($"{message.Role}: {message.Content}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// This blocks until the summary is ready. When no summarize client is set, no messages are
        /// fetched at all.
        /// </summary>
        public string GetSummary(int maxCount)
        {
            if (SummarizeClient == null)
            {
                return string.Empty;
            }

            return SummarizeClient.GetShortSummary(GetMessages(maxCount)).Result;
        }
        
        /// <summary>
        /// Returns the content of the first item in the returned view, or an empty string when the
        /// view holds none.
        /// </summary>
        private string GetLastMessage(MessageSource user)
        {
            if (_serverComponentHost == null)
            {
                return string.Empty;
            }

            var service = new ChatService(_serverComponentHost);
            var dataView = service.GetLastMessageByRoleAsync(_sessionId, user).Result;
            
            var messages = dataView.Result;

            if (messages.Count() == 0)
                return string.Empty;

            return messages.GetAt(0).Content;
        }
        
        public string LastUserMessageText => GetLastMessage(MessageSource.User);
        
        public string LastAgentMessageText => GetLastMessage(MessageSource.Agent);
    }
}
