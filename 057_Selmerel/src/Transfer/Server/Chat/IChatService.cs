/*
 * Declares the chat service contract: it creates chats (plain, tied to a session, or tied to an
 * artifact path and client id), finds them by chat id, user or session, deletes them, and reads
 * messages and running summaries. Each result comes wrapped in Response<T>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.Server.Chat
{
    public interface IChatService
    {
        Task<Response<Selmerel.Transfer.Server.Chat.Chat>> CreateChatAsync(string userId = null);

        Task<Response<Selmerel.Transfer.Server.Chat.Chat>> CreateChatWithSessionAsync(Guid sessionId, string userId = null, bool isDeployedAgent = false);

        Task<Response<Chat>> CreateChat(string artifactPath, Guid clientId, string userId = null);

        Task<Response<Selmerel.Transfer.Server.Chat.Chat>> GetChatAsync(Guid chatId);

        Task<Response<IEnumerable<Selmerel.Transfer.Server.Chat.Chat>>> GetChatsByUserIdAsync(string userId);

        Task<Response<IEnumerable<Selmerel.Transfer.Server.Chat.Chat>>> GetChatsAsync();

        Task<Response<Selmerel.Transfer.Server.Chat.Chat>> GetChatBySessionIdAsync(Guid sessionId);
        Task<Response<bool>> DeleteChatAsync(Guid chatId);
        /// <summary>
        /// Session message readers limit their result by message count or by a token budget, or
        /// rank messages by similarity to query text. GetSummaryBySimilarityAsync searches a user's
        /// summaries instead, and its count defaults to 5.
        /// </summary>
        Task<Response<IEnumerable<AChatMessage>>> GetRecentMessagesAsync(int count, Guid sessionId);
        Task<Response<IEnumerable<AChatMessage>>> GetMessagesAsync(int count, Guid sessionId);
        Task<Response<IEnumerable<AChatMessage>>> GetRecentMessagesByTokenCountAsync(int maxTokenCount, Guid sessionId);
        Task<Response<IEnumerable<AChatMessage>>> GetMessagesBySimilarityAsync(string queryText, int count, Guid sessionId);
        Task<Response<IEnumerable<ChatRunningSummary>>> GetSummaryBySimilarityAsync(string queryText, string userId, int count = 5);

        Task<Response<AChatMessage>> GetMessageById(Guid Id);
    }
}
