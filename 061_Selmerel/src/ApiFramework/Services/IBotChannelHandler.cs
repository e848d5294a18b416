using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Microsoft.Bot.Builder;
using Microsoft.Bot.Schema;
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Contract for a chat channel that turns an incoming message activity into a BotDTO and sends
    /// replies back.
    /// </summary>
    public interface IBotChannelHandler
    {
        BotChannel Channel { get; }

        Task<BotDTO> ProcessMessageActivityAsync(
            ITurnContext<IMessageActivity> turnContext,
            string appId,
            CancellationToken cancellationToken = default);

        Task SendMessageAsync(
            string message,
            string conversationId,
            string token,
            string recipientId,
            string appId = null,
            CancellationToken cancellationToken = default);
    }

    public abstract class BotChannelHandler : IBotChannelHandler
    {
        public abstract BotChannel Channel { get; }

        public abstract Task<BotDTO> ProcessMessageActivityAsync(
            ITurnContext<IMessageActivity> turnContext,
            string appId,
            CancellationToken cancellationToken = default);

        public abstract Task SendMessageAsync(
            string message,
            string conversationId,
            string token,
            string recipientId,
            string appId = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Deterministic GUID made from the first 16 bytes of SHA-256 over "ServiceName_input". The
        /// same input under the same service name always gives the same GUID, and a different
        /// service name gives a different one.
        /// </summary>
        protected static Guid GenerateGuidFromString(string input)
        {
            var uid = JaldaLinContext.ServiceName
                + "_"
                + input;
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(uid));
                byte[] guidBytes = new byte[16];
                Array.Copy(hash, guidBytes, 16);
                return new Guid(guidBytes);
            }
        }

        /// <summary>
        /// ClientId is derived from the sender id, so it stays stable across conversations for the
        /// same user within one service.
        /// </summary>
        protected BotDTO BuildBotDto(
            ITurnContext<IMessageActivity> turnContext,
            string appId,
            string userId)
        {
            var conversationId = turnContext.Activity.Conversation.Id;

            // Get or create session ID based on conversation state
            var sessionId = GetOrCreateSessionId(conversationId, userId, appId);

            return new BotDTO
            {
                ClientId = GenerateGuidFromString(turnContext.Activity.From.Id),
                ConversationId = conversationId,
                Message = turnContext.Activity.Text,
                AppId = appId,
                UserId = userId,
                RecipientId = turnContext.Activity.Recipient.Id,
                Channel = Channel,
                SessionId = sessionId
            };
        }

        /// <summary>
        /// Gets an existing session ID for the conversation if the session is still running,
        /// or creates a new one if the session is closed or doesn't exist
        /// </summary>
        /// <param name="conversationId">The conversation identifier</param>
        /// <param name="userId">The user identifier</param>
        /// <param name="appId">The app identifier</param>
        /// <returns>A GUID representing the session ID</returns>
        protected virtual Guid GetOrCreateSessionId(string conversationId, string userId, string appId)
        {
            // The tenant comes from the ambient TenantContext, so this must run inside a
            // tenant-scoped call.
            var tenantName = TenantContext.TenantName;

            var host = JaldaLinContext.GetInstance(tenantName);
            var botSessionPersister = new BotConversationSessionPersister(host?.DbInfo);
            
            // An empty conversation id skips persistence and goes straight to the hash fallback.
            if (!string.IsNullOrEmpty(conversationId))
            {
                try
                {
                    if (host != null)
                    {
                        using var connection = host.CreateAndOpenConnection(HostConnectionUsage.ApiHost);
                        var existingSessionId = botSessionPersister.GetOrCreateSessionId(
                            conversationId,
                            Channel,
                            userId,
                            appId,
                            connection);
                        return existingSessionId;
                    }
                }
                catch
                {
                    // If persistence fails, fall back to generating a new GUID
                }
            }
            
            // Final fallback to generate a new GUID based on conversation ID
            return GenerateGuidFromString(conversationId);
        }

        /// <summary>
        /// Gets or creates a session ID for the conversation, ensuring proper session continuity
        /// This method should be called after a session is created to ensure the correct ID is used
        /// </summary>
        protected virtual Guid GetOrCreateSessionIdForExistingSession(Guid sessionId, string conversationId, string userId, string appId)
        {
            var tenantName = TenantContext.TenantName;
            var host = JaldaLinContext.GetInstance(tenantName);
            
            var botSessionPersister = new BotConversationSessionPersister(host?.DbInfo);
            
            try
            {
                // When host is null, the connection is null and the persister is called with null.
                // Any exception that causes returns the original id.
                using var connection = host?.CreateAndOpenConnection(HostConnectionUsage.ApiHost);
                
                var sessionInfo = botSessionPersister.GetSessionInfo(sessionId, connection);
                // Only a session recorded as Closed is replaced. Missing and open sessions keep
                // the given id.
                if (sessionInfo != null && sessionInfo.Status == AiSessionStatus.Finished)
                {
                    return botSessionPersister.GetOrCreateSessionId(
                        conversationId,
                        Channel,
                        userId,
                        appId,
                        connection);
                }
                return sessionId;
            }
            catch
            {
                // If anything fails, return the original session ID
                return sessionId;
            }
        }
    }
}
