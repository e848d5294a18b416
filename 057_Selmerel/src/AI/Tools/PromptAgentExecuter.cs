/*
 * Runs a prompt agent artifact as a tool. Each call creates and saves a fresh session with its own
 * chat, feeds the Input argument as a user message to a single-prompt processor built from the
 * agent's template, then reads back the newest assistant interaction of that session as the tool
 * result. Processing and lookup failures become the result text rather than propagating.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.AI.Tools;

internal class PromptAgentExecuter : ArtifactExecuterBase
{
    private const string InputParameterName = "Input";
    private PromptAgentDocument? _promptAgentDocument;

    /// <summary>
    /// Loaded once from the artifact's UNC path; the cast throws if the stored document is not a
    /// PromptAgentDocument.
    /// </summary>
    protected PromptAgentDocument PromptAgentDocument =>
        _promptAgentDocument ??= (PromptAgentDocument)Archive.LoadObservedDocument(CatalogArtifact.FilePath.UncPath);

    public PromptAgentExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) 
        : base(catalogArtifact, session)
    {
    }

    public override CatalogArtifactType ArtifactType => CatalogArtifactType.TemplateAgent;

    public override async Task Execute(FunctionDefinition function)
    {
        // Get the agent template
        var template = PromptAgentDocument.Template;
        
        // Extract user message from function parameters
        var userMessage = ExtractUserMessage(function);
        
        // Create a new AI session for the prompt agent execution
        var sessionFactory = new AiSessionFactoryServer(Host);
        // A new Guid per call means each tool call gets its own session and history, never sharing
        // one with earlier calls.
        var newSessionInfo = sessionFactory.CreateAndSaveNewSession(
            Guid.NewGuid(),
            Session.UserInfo.UserName,
            CatalogArtifact.ArtifactPath,
            Guid.Empty);
        
        var newSessionId = newSessionInfo.Id;
        
        // Create chat entry for the new session
        var chatService = new ChatService(Host);
        // The chat is created before the session instance is built and initialized.
        await chatService.CreateChatWithSessionAsync(newSessionId, Session.UserInfo.UserName);
        
        // Create and initialize the session instance
        var promptEnabledSession = new SinglePromptAiAgentSession(Host, newSessionInfo);
        promptEnabledSession.Initialize();
        
        // Create user message with session ID
        var agentMessage = new AiAgentMessage(userMessage, MessageSource.User)
        {
            SessionId = newSessionId,
            ClientId = promptEnabledSession.ClientId,
            UserId = promptEnabledSession.UserInfo.UserName
        };
        
        // Create prompt agent processor
        var processor = new AiSinglePromptAgentProcessor(template, promptEnabledSession);
        
        // Only processing and retrieval are guarded; failures while creating the session or chat
        // still throw to the caller.
        try
        {
            // Process the message through the agent
            await processor.ProcessMessage(agentMessage);
            
            // Retrieve the latest response from recent interactions
            var interactionsService = new LlmInteractionService(Host);
            // The answer is not returned by the processor, so it is read back from the stored
            // interactions of the new session, at most 10 of them.
            var recentInteractionsResult = await interactionsService.GetRecentInteractions(count: 10, sessionId: newSessionId);
            var interactions = recentInteractionsResult.Result;
            // Roles are stored as text, so they are compared with the description string of
            // MessageSource.Assistant; the newest by timestamp wins.
            var latestResponse = interactions?.Where(i => i.Role == MessageSource.Assistant.GetDescription())
                .OrderByDescending(i => i.Timestamp)
                .FirstOrDefault();
            
            ToolCallResult = latestResponse?.Content ?? "No response generated";
        }
        catch (Exception ex)
        {
            // The error text becomes the tool result, so the calling model sees the failure
            // instead of an exception.
            ToolCallResult = $"Error executing prompt agent: {ex.Message}";
        }
    }
    
    /// <summary>
    /// Matches Input case-insensitively, so input or INPUT also work; a missing or null value gives
    /// an empty message.
    /// </summary>
    private string ExtractUserMessage(FunctionDefinition function)
    {
        // Get user message from function parameters
        var inputParam = function.Parameters.FirstOrDefault(p => 
            string.Equals(p.Name, InputParameterName, StringComparison.OrdinalIgnoreCase));
        
        return inputParam?.Value?.ToString() ?? string.Empty;
    }
}
