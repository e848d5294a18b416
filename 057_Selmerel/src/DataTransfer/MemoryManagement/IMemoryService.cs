using Selmerel.Transfer.Server.Chat;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.MemoryManagement
{
    /// <summary>
    /// Service for managing episodic and semantic memory in the system
    /// </summary>
    public interface IMemoryService
    {
        /// <summary>
        /// Processes a chat message and stores it in memory non-semantically/as raw text
        /// </summary>
        /// <param name="chatMessage">The chat message to process</param>
        /// <param name="sessionId">Session ID</param>
        /// <returns>True if the chat message was added</returns>
        Task<bool> AddChatToWorkingMemoryAsync(AChatMessage chatMessage, Guid sessionId);

        /// <summary>
        /// Retrieves relevant context from memory for a conversation
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="contextWindow">Maximum number of memory items to include</param>
        /// <returns>Formatted context string</returns>
        Task<string> GetWorkingMemoryContextAsync(Guid sessionId, int contextWindow);
        /// <summary>
        /// Returns the id of the stored memory, which the update, archive and metadata members
        /// take.
        /// </summary>
        Task<Guid> StoreMemoryAsync(MemoryEntry memory);
        /// <summary>
        /// Persona members key users by a string userId, while the memory searches take a Guid
        /// userId.
        /// </summary>
        Task<UserPersona> GetUserPersonaAsync(string userId);
        Task<string> GetFormattedPersonaAsync(string userId);
        /// <summary>
        /// Same signature as IUserPersonaTracker.UpdatePersonaAsync.
        /// </summary>
        Task<bool> UpdatePersonaAsync(string userId, IEnumerable<AChatMessage> messages);
        /// <summary>
        /// Stores a new user persona
        /// </summary>
        /// <param name="persona">The user persona to store</param>
        /// <returns>The user ID of the stored persona</returns>
        Task<Guid> StoreUserPersonaAsync(UserPersona persona);
        /// <summary>
        /// Updates an existing user persona
        /// </summary>
        /// <param name="persona">The user persona with updated information</param>
        /// <returns>True if the persona was updated successfully</returns>
        Task<bool> UpdateUserPersonaAsync(UserPersona persona);
        /// <summary>
        /// Updates an existing memory entry
        /// </summary>
        /// <param name="memory">The memory entry with updated information</param>
        /// <returns>True if the memory was updated successfully</returns>
        Task<bool> UpdateMemoryAsync(MemoryEntry memory);
        /// <summary>
        /// Archives a memory entry (soft delete)
        /// </summary>
        /// <param name="memoryId">ID of the memory to archive</param>
        /// <returns>True if the memory was archived successfully</returns>
        Task<bool> ArchiveMemoryAsync(Guid memoryId);
        /// <summary>
        /// Adds or updates metadata for a memory
        /// </summary>
        /// <param name="memoryId">ID of the memory</param>
        /// <param name="key">Metadata key</param>
        /// <param name="value">Metadata value</param>
        /// <returns>True if the metadata was added/updated successfully</returns>
        Task<bool> AddMemoryMetadataAsync(Guid memoryId, string key, string value);
        /// <summary>
        /// Sets the importance score for a memory
        /// </summary>
        /// <param name="memoryId">ID of the memory</param>
        /// <param name="importance">Importance score (1-10)</param>
        /// <returns>True if importance was updated successfully</returns>
        Task<bool> SetMemoryImportanceAsync(Guid memoryId, int importance);
        /// <summary>
        /// Gets a memory by its ID
        /// </summary>
        /// <param name="memoryId">ID of the memory to retrieve</param>
        /// <returns>The memory entry, or null if not found</returns>
        Task<MemoryEntry> GetMemoryByIdAsync(Guid memoryId);
        /// <summary>
        /// Gets recent memories for a session
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="memoryType">Optional filter by memory type</param>
        /// <param name="limit">Maximum number of memories to return</param>
        /// <returns>List of recent memory entries</returns>
        Task<IReadOnlyList<MemoryEntry>> GetMemoriesBySessionIdAsync(Guid sessionId, string memoryType = null, int limit = 10);
        /// <summary>
        /// Finds semantically similar memories
        /// </summary>
        /// <param name="userId">User ID to search within</param>
        /// <param name="embedding">Text embedding to compare against</param>
        /// <param name="limit">Maximum number of memories to return</param>
        /// <param name="threshold">Minimum similarity threshold (0.0-1.0)</param>
        /// <param name="memoryType">Optional filter by memory type</param>
        /// <returns>List of similar memory entries with their similarity scores</returns>
        Task<IReadOnlyList<MemoryEntry>> FindSimilarMemoriesAsync(Guid userId, float[] embedding, int limit = 10, float threshold = 0.7f, string memoryType = null);
        /// <summary>
        /// Finds semantically similar memories based on text
        /// </summary>
        /// <param name="userId">User ID to search within</param>
        /// <param name="text">Text to find similar memories for</param>
        /// <param name="limit">Maximum number of memories to return</param>
        /// <param name="threshold">Minimum similarity threshold (0.0-1.0)</param>
        /// <param name="memoryType">Optional filter by memory type</param>
        /// <returns>List of similar memory entries</returns>
        Task<IReadOnlyList<MemoryEntry>> FindSimilarMemoriesByTextAsync(Guid userId, string text, int limit = 10, float threshold = 0.7f, string memoryType = null);
        /// <summary>
        /// Gets recent memories for a user and agent
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="agentId">Agent ID</param>
        /// <param name="memoryType">Optional filter by memory type</param>
        /// <param name="limit">Maximum number of memories to return</param>
        /// <returns>List of recent memory entries</returns>
        Task<IReadOnlyList<MemoryEntry>> GetRecentMemoriesAsync(Guid userId, Guid agentId, string memoryType = null, int limit = 10);
        /// <summary>
        /// Creates a relationship between two memories
        /// </summary>
        /// <param name="sourceMemoryId">Source memory ID</param>
        /// <param name="targetMemoryId">Target memory ID</param>
        /// <param name="relationshipType">Type of relationship</param>
        /// <param name="strength">Relationship strength (0.0-1.0)</param>
        /// <param name="createdBy">Who/what created the relationship (user or agent)</param>
        /// <returns>ID of the created relationship</returns>
        Task<Guid> CreateRelationshipAsync(Guid sourceMemoryId, Guid targetMemoryId, string relationshipType, float strength = 1.0f, string createdBy = null);
        /// <summary>
        /// Creates a relationship between two memories (overload without strength parameter)
        /// </summary>
        /// <param name="sourceMemoryId">Source memory ID</param>
        /// <param name="targetMemoryId">Target memory ID</param>
        /// <param name="relationshipType">Type of relationship</param>
        /// <returns>ID of the created relationship</returns>
        Task<Guid> CreateRelationshipAsync(Guid sourceMemoryId, Guid targetMemoryId, string relationshipType);
        /// <summary>
        /// Bulk creates multiple relationships in a single transaction
        /// </summary>
        /// <param name="relationships">List of relationships to create</param>
        /// <returns>List of created relationship IDs</returns>
        Task<List<Guid>> BulkCreateRelationshipsAsync(List<MemoryRelationship> relationships);
        /// <summary>
        /// Gets relationships for a memory
        /// </summary>
        /// <param name="memoryId">Memory ID to find relationships for</param>
        /// <param name="isSource">True to find outgoing relationships, false for incoming</param>
        /// <param name="relationshipType">Optional filter by relationship type</param>
        /// <param name="limit">Maximum number of relationships to return</param>
        /// <returns>List of relationships</returns>
        Task<IReadOnlyList<MemoryRelationship>> GetRelationshipsAsync(Guid memoryId, bool isSource = true, string relationshipType = null, int limit = 10);
        /// <summary>
        /// Builds a comprehensive context for an agent prompt using relevance-based retrieval
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <param name="prompt">The user prompt to find relevant context for</param>
        /// <param name="maxMemories">Maximum number of memories to include</param>
        /// <param name="relevanceThreshold">Threshold for including related memories</param>
        /// <param name="includePersona">Whether to include user persona information</param>
        /// <returns>Formatted context string ready to include in an agent prompt</returns>
        Task<string> BuildMemoryContextAsync(Guid userId, string prompt, int maxMemories = 10, float relevanceThreshold = 0.7f, bool includePersona = true);
    }
}
