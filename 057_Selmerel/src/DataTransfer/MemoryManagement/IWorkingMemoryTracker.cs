using Selmerel.Transfer.Server.Chat;
using System;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.MemoryManagement
{
    /// <summary>
    /// Short-term context kept per session, built from chat messages or from raw text.
    /// </summary>
    public interface IWorkingMemoryTracker
    {
        Task<bool> AddChatToContextAsync(AChatMessage chatMessage, Guid sessionId);
        /// <summary>
        /// Adds raw text without wrapping it in a chat message.
        /// </summary>
        Task<bool> AddDirectToContextAsync(string content, Guid sessionId);
        Task<string> GetWorkingContextAsync(Guid sessionId, int contextWindow);
        Task<string> GetEntitiesAsync(Guid sessionId);
        Task<string> GetFactsAsync(Guid sessionId);
        /// <summary>
        /// Writes the session's working memory to the database.
        /// </summary>
        Task UpsertInDatabase(Guid sessionId);

        /// <summary>
        /// Forces a full rebuild of working memory by scanning all memory records for the session.
        /// Useful when memories were created outside of the session lifecycle or need to be refreshed.
        /// </summary>
        Task ForceWorkingMemoryBuildAsync(Guid sessionId, int contextWindow, Guid agentId, string userId, bool includeToolCalls = true);
    }
}
