using Selmerel.Core.AI.MCP;

namespace Selmerel.DataContracts.AI.MCP.Services;

/// <summary>
/// Defines methods for retrieving action templates.
/// Implementations of this interface provide mechanisms to fetch
/// the action templates most similar to a query text.
/// </summary>
public interface IMcpActionTemplatesService
{
    /// <summary>
    /// Fetch all the available action templates based on similarity
    /// </summary>
    /// <param name="queryText">Query text to get text embedding</param>
    /// <param name="count">Number of similar templates</param>
    Task<McpToolResponse> GetActionTemplatesAsync(string queryText, int count = 5);
    
    /// <summary>
    /// Returns relevant action template with intent and all data.
    /// </summary>
    /// <param name="queryText">User query</param>
    /// <returns>Action Template</returns>
    Task<McpToolResponse> GetActionTemplateAsync(string queryText);
    
    /// <summary>
    /// The typed variants below limit the search to one kind of template; count defaults to 5.
    /// </summary>
    Task<McpToolResponse> GetDataflowActionTemplatesAsync(string queryText, int count = 5);
    
    Task<McpToolResponse> GetAiFlowActionTemplatesAsync(string queryText, int count = 5);
    
    Task<McpToolResponse> GetWorkflowActionTemplatesAsync(string queryText, int count = 5);
    
    Task<McpToolResponse> GetDataModelActionTemplatesAsync(string queryText, int count = 5);
    
    Task<McpToolResponse> GetDataprepActionTemplatesAsync(string queryText, int count = 5);
}
