/*
 * Builds the message list sent to the language model for one agent node in a session. Chat history
 * for the session and node comes from the interaction store. Optional system messages for working
 * memory, user persona, parent shared context and ancestral context are then prepended according
 * to the template's memory flags, and the system prompt is put in front last. LlmThreadVerifier
 * drops orphaned tool calls and responses from the assembled array, and any error it still reports
 * becomes an exception. Memory and context lookups need the session's host; without one they yield
 * empty or fallback content.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

internal class LlmThread : LlmThreadBase
{
    /// <summary>
    /// Node name used with the session id to select which stored interactions belong to this
    /// thread.
    /// </summary>
    private readonly string _nodeName;

    public LlmThread(AiAgentSessionBase session, string nodeName, AiTemplate template, LlmInteraction systemPrompt)
        : base(session, template, systemPrompt)
    {
        _nodeName = nodeName;
    }

    protected override IServerComponentHost Host => _session.Host;

    protected override TraceWriter TraceWriter => _session.TraceWriter;

    /// <summary>
    /// Each Prepend puts its message ahead of everything so far, so the final order is system
    /// prompt, ancestral context, shared context, user persona, working memory, then chat history;
    /// whitespace-only context messages are left out.
    /// </summary>
    public async Task<IEnumerable<LlmInteraction>> GetMessages()
    {
        // Get base chat messages (recent interactions or enhanced implementation)
        var messages = await GetChatMessagesImpl();

        if (Template.Llm.Memory.IncludeWorkingMemory)
        {
            // Add working memory summary as a system message if it has content
            var workingMemoryMessage = await GetWorkingMemoryMessages();

            if (!string.IsNullOrWhiteSpace(workingMemoryMessage.Content))
            {
                messages = messages.Prepend(workingMemoryMessage);
            }
        }

        // Add user persona context if enabled
        if (Template.Llm.Memory.IncludeUserContext)
        {
            var userPersonaMessage = await GetUserPersonaMessages();

            if (!string.IsNullOrWhiteSpace(userPersonaMessage.Content))
            {
                messages = messages.Prepend(userPersonaMessage);
            }
        }

        if (Template.Llm.Memory.IncludeParentsContext)
        {
            // When no shared context is found, the fallback text "No shared Context" still passes
            // the whitespace check below, so the model sees that placeholder message.
            var sharedContextMessage = await GetSharedContext();
            if (!string.IsNullOrWhiteSpace(sharedContextMessage.Content))
            {
                messages = messages.Prepend(sharedContextMessage);
            }
        }

        if (Template.Llm.Memory.IncludeAncestralContext)
        {
            // As with shared context, the "No ancestral Context" fallback is non-blank and is
            // therefore prepended.
            var ancestralContextMessage = await GetAncestralContext();
            if (!string.IsNullOrWhiteSpace(ancestralContextMessage.Content))
            {
                messages = messages.Prepend(ancestralContextMessage);
            }
        }

        if (SystemPrompt != null)
        {
            // Add system prompt (do it last so it comes first chronologically)
            messages = messages.Prepend(SystemPrompt);
        }

        // Verify and trim messages to ensure tool call/response pairs are valid
        var messageArray = messages.ToArray();
        // Any error left after trimming, including the one raised for an empty array, becomes an
        // InvalidOperationException that lists every error.
        var verifier = new LlmThreadVerifier(
            messageArray,
            _session.TraceWriter,
            _session.AiSessionInfo.TraceSessionId);

        verifier.VerifyAndTrim();

        if (verifier.Errors.Any())
        {
            throw new InvalidOperationException(
                $"LlmThread verification failed: {string.Join(", ", verifier.Errors)}");
        }

        // Returns the trimmed array, which can be shorter than the assembled one.
        return verifier.TrimmedMessages;
    }

    /// <summary>
    /// Works like the base version, but the window comes from the template directly; a missing host
    /// gives empty content, which GetMessages then skips.
    /// </summary>
    protected override async Task<LlmInteraction> GetWorkingMemoryMessages()
    {
        var memoryService = Host != null
            ? new MemoryService(Host)
            : null;

        var workingMemoryContext = memoryService != null
            ? await memoryService.GetWorkingMemoryContextAsync(
                SessionId,
                Template.Llm.WorkingMemoryContextWindow)
            : string.Empty;

        return new LlmInteraction
        {
            Content = workingMemoryContext,
            Role = MessageSource.System.GetDescription(),
            ContentType = "Text"
        };
    }

    protected override Guid SessionId => _session.SessionId;

    protected override string UserName => _session.UserInfo.UserName;

    protected override int WorkingMemoryContextWindow => Template.Llm.WorkingMemoryContextWindow;

    /// <summary>
    /// Looks up the formatted persona by the session user's name; with no host the content is empty
    /// and GetMessages leaves it out.
    /// </summary>
    private async Task<LlmInteraction> GetUserPersonaMessages()
    {
        var memoryService = Host != null
            ? new MemoryService(Host)
            : null;

        var personaContext = memoryService != null
            ? await memoryService.GetFormattedPersonaAsync(_session.UserInfo.UserName)
            : string.Empty;

        return new LlmInteraction
        {
            Content = personaContext,
            Role = MessageSource.System.GetDescription(),
            ContentType = "Text"
        };
    }

    /// <summary>
    /// Looks up shared context using this session's id as the child agent session id, and
    /// SharedContext.ParseContextSummary turns a found context into the message text.
    /// </summary>
    private async Task<LlmInteraction> GetSharedContext()
    {
        var serverContextSharingService = Host != null
            ? new ContextSharingService(Host, null)
            : null;

        var childAgentSessionId = ((AiAgentSession)_session).Context.Job.JobOptions?.AiFlowOptions?.ParentSessionId;

        if (serverContextSharingService != null && _session != null)
        {
            var sharedContext = serverContextSharingService != null
                ? await serverContextSharingService.GetSharedContextByChildAgentSessionIdAsync(_session.SessionId)
                : null;

            if (sharedContext != null)
            {
                var context = sharedContext;

                var contextSummary = SharedContext.ParseContextSummary(context);

                return new LlmInteraction()
                {
                    Content = contextSummary,
                    Role = MessageSource.System.GetDescription(),
                    ContentType = "Text"
                };
            }
        }

        return new LlmInteraction
        {
            Content = "No shared Context",
            Role = MessageSource.System.GetDescription(),
            ContentType = "Text"
        };
    }

    /// <summary>
    /// Mirrors GetSharedContext, but fetches the ancestral context for this session and formats it
    /// with SharedContext.ParseAncestralContext.
    /// </summary>
    private async Task<LlmInteraction> GetAncestralContext()
    {
        var serverContextSharingService = Host != null
            ? new ContextSharingService(Host, null)
            : null;

        if (serverContextSharingService != null && _session != null)
        {
            var sharedContext = serverContextSharingService != null
                ? await serverContextSharingService.GetAncestralContextByChildAgentSessionIdAsync(
                    _session.SessionId)
                : null;

            if (sharedContext != null)
            {
                var context = sharedContext;
                var contextSummary = SharedContext.ParseAncestralContext(context);

                return new LlmInteraction()
                {
                    Content = contextSummary,
                    Role = MessageSource.System.GetDescription(),
                    ContentType = "Text"
                };
            }
        }

        return new LlmInteraction
        {
            Content = "No ancestral Context",
            Role = MessageSource.System.GetDescription(),
            ContentType = "Text"
        };
    }

    /// <summary>
    /// Loads recent interactions for this session and node, capped by the template's working memory
    /// window; when LimitToolCallsInContext is set the query also applies ToolCallLimit.
    /// </summary>
    protected override async Task<IEnumerable<LlmInteraction>> GetChatMessagesImpl()
    {
        var llmInteractionService = new LlmInteractionService(_session.Host);

        var response = Template.Llm.Memory.LimitToolCallsInContext switch
        {
            true => await llmInteractionService.GetRecentInteractionsWithToolCallCount(
                Template.Llm.WorkingMemoryContextWindow,
                Template.Llm.Memory.ToolCallLimit,
                null,
                null,
                _session.SessionId,
                _nodeName),
            false => await llmInteractionService.GetRecentInteractions(
                Template.Llm.WorkingMemoryContextWindow,
                null,
                null,
                _session.SessionId,
                _nodeName,
                true)
        };

        // Trim all messages before the first user message if one exists
        var messages = response.Result.ToList();
        // FindIndex returns the first user-role message, so any entries before it are dropped; for
        // example roles [Tool, Assistant, User, Assistant] become [User, Assistant]. If no user
        // message exists, the list is returned unchanged.
        var lastUserMessageIndex = messages.FindIndex(m => m.Role == MessageSource.User.GetDescription());

        IEnumerable<LlmInteraction> trimmedMessages = lastUserMessageIndex < 0
            ? messages
            : messages.Skip(lastUserMessageIndex);

        return trimmedMessages;
    }
}
