/*
 * Exposes chat-history lookups as MCP tools under the "Repository" service name in the "Chat
 * History" category. Each tool method forwards its arguments to the chat message service and wraps
 * the outcome in an McpToolResponse. On success the response carries the service's results; any
 * exception is caught and becomes a response with Success false and the exception message, so tool
 * callers get a response object instead of a thrown exception. The Session property only stores
 * and returns the assigned agent session.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP.Services;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using System;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.Server.Components.MCP.Services;

public class McpRepositoryService : McpServiceBase, IMcpRepositoryService
{
    /// <summary>
    /// Every tool method calls through this field, so it must be assigned before any tool is
    /// invoked; otherwise the call throws and the tool returns the failure response.
    /// </summary>
    private IChatMessageService _chatMessageService;
    private AiAgentSessionBase _session;
    private IServerComponentHost _host;

    public McpRepositoryService()
    {
    }

    public override string ServiceName => "Repository";
    
    public override string Category => "Chat History";
    public override string Icon => Localizable.Images.ChatHistoryToolIcon;

    public AiAgentSessionBase Session
    {
        get => _session;
        set => _session = value;
    }

    /// <summary>
    /// Returns the most recent messages; the count is passed through unchanged, so its meaning for
    /// zero or negative values is up to the chat message service.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetRecentMessagesAsync(int count)
    {
        try
        {
            var results = await _chatMessageService.GetRecentMessagesAsync(count);
            
            return new McpToolResponse
            {
                Success = true,
                Result = results
            };
        }
        catch (Exception ex)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = ex.Message
            };
        }
    }
    
    /// <summary>
    /// Returns recent messages bounded by a total token budget rather than by a message count.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetRecentMessagesByTokenCountAsync(int maxTokenCount)
    {
        try
        {
            var results = await _chatMessageService.GetRecentMessagesByTokenCountAsync(maxTokenCount);

            return new McpToolResponse
            {
                Success = true,
                Result = results
            };
        }
        catch (Exception ex)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = ex.Message
            };
        }
    }
    
    /// <summary>
    /// Returns up to count messages ranked by similarity to queryText.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetMessagesBySimilarityAsync(string queryText, int count)
    {
        try
        {
            var results = await _chatMessageService.GetMessagesBySimilarityAsync(queryText, count);

            return new McpToolResponse
            {
                Success = true,
                Result = results
            };
        }
        catch (Exception ex)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = ex.Message
            };
        }
    }
    
    /// <summary>
    /// Like the message similarity search but over summaries; count defaults to 5 when the tool
    /// caller omits it.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetSummaryBySimilarityAsync(string queryText, int count = 5)
    {
        try
        {
            var results = await _chatMessageService.GetSummaryBySimilarityAsync(queryText, count);

            return new McpToolResponse
            {
                Success = true,
                Result = results
            };
        }
        catch (Exception ex)
        {
            return new McpToolResponse
            {
                Success = false,
                ErrorMessage = ex.Message
            };
        }
    }
}
