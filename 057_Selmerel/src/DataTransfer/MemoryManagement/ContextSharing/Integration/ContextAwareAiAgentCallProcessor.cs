using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using System;
using System.Threading.Tasks;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Integration;

/// <summary>
/// Wraps the agent-call processor so that, when the call's ShareContext flag is set, a summary of
/// the parent chat is stored before the child subsession runs.
/// </summary>
internal class ContextAwareAiAgentCallProcessor : AiAgentCallProcessor
{
    private readonly ContextSharingService _contextSharingService;
    private readonly MemoryToContextExtractor _memoryExtractor;
    private SharedContext _inheritedContext;
    private Guid? _sharedContextId;
    private AiAgentSession _immediateParentSessionId;

    public ContextAwareAiAgentCallProcessor(AiProcessContext context, AiAgentNode node) 
        : base(context, node)
    {
        _contextSharingService = new ContextSharingService(context.Job.Host, TraceWriter);
        _memoryExtractor = new MemoryToContextExtractor(context.Job.Host, TraceWriter);
    }
    
    /// <summary>
    /// Any exception here is traced and swallowed, so a context-sharing failure never stops the
    /// child subsession from starting.
    /// </summary>
    protected override async Task PreprocessSubsession(AiAgentSession session, AiAgentSession subsession)
    {
        try
        {
            if (_contextSharingService == null) return;

            _immediateParentSessionId = session;
            
            var agentCallData = (AiFlowItemDataAgentCall)Node.ItemData;
            
            // Check if context sharing is enabled for this agent call
            if (agentCallData?.ShareContext == true)
            {
                // Null means creation failed; CreateParentContextSummary traces the exception and
                // returns null instead of throwing.
                _sharedContextId = await CreateParentContextSummary(session, subsession);
                if (_sharedContextId.HasValue)
                {
                    TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                    {
                        Message = "Successfully created shared context for child agent",
                        Severity = TraceSeverity.Info
                    });
                }
                else
                {
                    TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                    {
                        Message = "Failed to create shared context",
                        Severity = TraceSeverity.Warning
                    });
                }
            }
            else
            {
                TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
                {
                    Message = "ShareContext is disabled for this agent call, skipping context creation",
                    Severity = TraceSeverity.Info
                });
            }
        }
        catch (Exception ex)
        {
            TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Error in ContextAwareAiAgentCallProcessor",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
        }
    }

    /// <summary>
    /// Completion and termination both clear the per-call context fields, so a reused processor
    /// does not carry an old context id into the next call.
    /// </summary>
    protected override void CallCompleted()
    {
        CleanupContextResources();
        base.CallCompleted();
    }

    protected override void OnTerminate()
    {
        CleanupContextResources();
        base.OnTerminate();
    }

    private Guid GetCurrentAgentId(AiAgentSession session)
    {
        return session.SessionId;
    }

    private string GetUserId(AiAgentSession session)
    {
        // Falls back to "system" when the session has no user info, so the request always carries
        // a user id.
        return session?.UserInfo?.UserName ?? "system";
    }

    private void CleanupContextResources()
    {
        _inheritedContext = null;
        _sharedContextId = null;
    }
    
    /// <summary>
    /// Creates a 'ContextSummary' object to pass down to the child AI Agent in an agentic environment using the Chat Session of the flow and 
    /// summarizing messages of that session.
    /// </summary>
    /// <param name="session">The Session Object of the entire Flow</param>
    /// <param name="subsession">The Subsession of this current AI node </param>
    /// <returns>The GUID of the Created Summary of messages ('Context') for the child AI Agent.</returns>
    private async Task<Guid?> CreateParentContextSummary(AiAgentSession session, AiAgentSession subsession)
    {
        try
        {
            var agentCallData = (AiFlowItemDataAgentCall)Node.ItemData;
            var userId = GetUserId(session);
            // The subsession's id becomes the parent agent id, so the child's context points back
            // at this node's own session.
            var parentAgentId = GetCurrentAgentId(subsession);
            
            var sessionId = session.SessionId;
            // Messages are read from the flow process's chat session when there is one, otherwise
            // from the session itself.
            var currentSubsessionChatSessionGUID = session.AiFlowProcess?.Session?.SessionId ?? session.SessionId;

            TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Creating child context summary from parent flow {session.AiFlowProcess?.Name}",
                Severity = TraceSeverity.Info
            });
            
            // metadata to keep track of context summary. This will create the request with the parent flow's summary, flow item, and
            // additional guidelines
            var request = await _memoryExtractor.BuildContextRequestFromChatAsync(
                currentSubsessionChatSessionGUID, 
                sessionId,
                userId,
                subsession.SessionId,
                agentCallData);
            
            // This is to send the request on to the Core library that uses the LLM to create the context
            var contextId = await _contextSharingService.CreateSharedContextAsync(request);
            
            TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = $"Created child context summary from parent {session.AiFlowProcess?.Name} flow with custom guidelines",
                Severity = TraceSeverity.Info
            });
            
            return contextId;
        }
        catch (Exception ex)
        {
            TraceWriter.Write(new TraceItem(TraceEvent.ChatSessionUpdate)
            {
                Message = "Failed to create child context summary",
                Severity = TraceSeverity.Error,
                ErrorInfo = new ErrorInfo(ex)
            });
            return null;
        }
    }
}
