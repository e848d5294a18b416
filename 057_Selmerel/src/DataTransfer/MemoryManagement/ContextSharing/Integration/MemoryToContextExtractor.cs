using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Integration;

/// <summary>
/// Extract memory from chat item and passes it off to Core library to create the summary of the chat into the context
/// </summary>
public class MemoryToContextExtractor 
{
    private readonly IServerComponentHost _host;
    private readonly TraceWriter _traceWriter;

    public MemoryToContextExtractor(IServerComponentHost host, TraceWriter traceWriter) 
    {
        _host = host;
        _traceWriter = traceWriter;
    }
    
    /// <summary>
    /// Creates a request object to make a summary out of the current chat session messages, for the given session.
    /// This request will be passed to the 'ContextSummarizer' which uses 'ContextSummarySerializer' to generate
    /// an object similar to a 'ChatSessionMessage' by calling the LLM to summarize all chat context data.
    /// </summary>
    /// <param name="ChatSessionId">This GUID is the current parent flow's chat session GUID</param>
    /// <param name="ParentSessionId"> This GUID is the current parent flow's session GUID</param>
    /// <param name="userId"></param>
    /// <param name="subsessionId">This GUID is the parent's subsession GUID.</param>
    /// <param name="agentCallData">This contains AgentCall data from the flow (context token limit, messages to bring in, and additional guidelines)</param>
    /// <returns>The request that will be sent to the Core library to be used to create the context using the LLM</returns>
    public async Task<CreateSharedContextRequest> BuildContextRequestFromChatAsync(
        Guid ChatSessionId,
        Guid ParentSessionId,
        string userId,
        Guid subsessionId,
        AiFlowItemDataAgentCall agentCallData)
    {
        try
        {
            // Extract chat messages of the session
            var chatMessages = await GetChatMessageAsync(
                ChatSessionId, 
                agentCallData?.IncludeToolCallsInSharedMemoryCreation ?? true,
                agentCallData?.SharedContextMessageCount ?? 50
                );
            
            if (chatMessages == null || !chatMessages.Any())
            {
                _traceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                {
                    Message = "No chat messages found for session",
                    Severity = TraceSeverity.Warning
                });
            }

            // An empty message list still yields a request, so a summary is attempted with no chat
            // input; only a warning is traced.
            return new CreateSharedContextRequest
            {
                ParentAgentId = ParentSessionId,
                UserId = userId,
                SessionId = subsessionId,
                TargetTokenCount = agentCallData?.ContextTokenLimit ?? 100,
                IncludeWorkingMemory = false,
                IncludeChatMessages = true,
                ChatMessages = chatMessages,
                AdditionalGuidelines = agentCallData?.AdditionalContextGuidelines,
                ExpirationTimespan = TimeSpan.FromHours(agentCallData?.ContextExpirationHours ?? 2)
            };
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Failed to build context request from chat",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            
            return null;
        }
    }
    
    /// <summary>
    /// Extract chat messages from a session - this is our primary source
    /// </summary>
    private async Task<List<AChatMessage>> GetChatMessageAsync(Guid sessionId, bool includeToolCalls, int chatMessagesCount)
    {
        try
        {
            var chatService = new ChatService(_host);
            var response = await chatService.GetMessagesAsync(chatMessagesCount, sessionId);
            
            // A non-200 reply or no messages gives an empty list rather than null, so callers can
            // always enumerate the result.
            if ((int)response.HttpCode != 200 || !response.Result.Any())
            {
                return new List<AChatMessage>();
            }
            
            var messages = response.Result.ToList();
            
            // Filter out tool calls and tool results if includeToolCalls is false
            if (!includeToolCalls)
            {
                // Tool call messages have a ToolCallId property set
                messages = messages.Where(m => 
                    string.IsNullOrEmpty(m.ToolCallId) && 
                    (m.ToolCallValues == null || !m.ToolCallValues.Any())
                ).ToList();
                
                _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                {
                    Message = $"Filtered out tool calls from messages (remaining: {messages.Count})",
                    Severity = TraceSeverity.Info
                });
            }
            
            return messages;
        }
        catch (Exception ex)
        {
            _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Failed to extract chat messages",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            return new List<AChatMessage>();
        }
    }
    
}
