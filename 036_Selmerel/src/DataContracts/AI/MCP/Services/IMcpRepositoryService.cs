using Selmerel.Core.AI.MCP;

namespace Selmerel.DataContracts.AI.MCP.Services;

/// <summary>
/// Defines methods for retrieving and managing message history.
/// Implementations of this interface provide mechanisms to fetch
/// recent messages based on various criteria such as count or token usage.
/// </summary>
public interface IMcpRepositoryService
{
    /// <summary>
    /// Fetch n recent messages from the repository
    /// </summary>
    /// <param name="count">Number of messages to fetch</param>
    Task<McpToolResponse> GetRecentMessagesAsync(int count);

    /// <summary>
    /// Fetch n messages from the repository based on maxTokenCount
    /// </summary>
    /// <param name="maxTokenCount">Max number of tokens</param>
    Task<McpToolResponse> GetRecentMessagesByTokenCountAsync(int maxTokenCount);
    
    /// <summary>
    /// Fetch most similar messages from the repository  
    /// </summary>
    /// <param name="queryText">Query text to get text embedding to get similar messages</param>
    /// <param name="count">Number of messages to fetch</param>
    Task<McpToolResponse> GetMessagesBySimilarityAsync(string queryText, int count);
    
    /// <summary>
    /// count defaults to 5, unlike the message lookups above, which take no default.
    /// </summary>
    Task<McpToolResponse> GetSummaryBySimilarityAsync(string queryText, int count = 5);
}
