/*
 * Declares a store for chat messages that are added singly or in bulk, cleared, and read back in
 * three ways: by recency, by a token budget, or by similarity to a query text.
 */
using Selmerel.Transfer.Server.Chat;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes
{
    public interface IChatMessageService
    {
        Task AddMessage(AChatMessage message);

        Task AddMessages(IEnumerable<AChatMessage> messages);

        Task ClearMessages();

        Task<IEnumerable<AChatMessage>> GetRecentMessagesAsync(int count);

        Task<IEnumerable<AChatMessage>> GetRecentMessagesByTokenCountAsync(int maxTokenCount);

        Task<IEnumerable<AChatMessage>> GetMessagesBySimilarityAsync(string queryText, int count);

        /// <summary>
        /// Running summaries are searched by similarity too. Only this search gives count a default
        /// of 5; the message search above requires it.
        /// </summary>
        Task<IEnumerable<ChatRunningSummary>> GetSummaryBySimilarityAsync(string queryText, int count = 5);
    }
}
