/*
 * Holds the shared parts of building a model thread: the session, the template and an optional
 * system prompt. Abstract hooks let a subclass supply the host, session id, user name, context
 * window, trace writer and chat history. GetMessagesCore takes the subclass's chat history and
 * prepends a working memory message when the template asks for it, then the system prompt. It
 * passes the result to LlmThreadVerifier and throws if verification errors remain.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

internal abstract class LlmThreadBase
{
    /// <summary>
    /// May be null; when it is, no system message is prepended.
    /// </summary>
    protected readonly LlmInteraction SystemPrompt;
    protected readonly AiTemplate Template;
    protected readonly AiAgentSessionBase _session;

    protected abstract IServerComponentHost Host { get; }
    protected abstract Guid SessionId { get; }
    protected abstract string UserName { get; }
    protected abstract int WorkingMemoryContextWindow { get; }
    protected abstract TraceWriter TraceWriter { get; }
    protected abstract Task<IEnumerable<LlmInteraction>> GetChatMessagesImpl();

    protected LlmThreadBase(AiAgentSessionBase session, AiTemplate template, LlmInteraction systemPrompt)
    {
        _session = session;
        Template = template;
        SystemPrompt = systemPrompt;
    }

    /// <summary>
    /// Unlike LlmThread.GetMessages, this method prepends the working memory message even when its
    /// content is empty, so a missing host still adds an empty system message.
    /// </summary>
    protected async Task<IEnumerable<LlmInteraction>> GetMessagesCore()
    {
        // Get base chat messages (recent interactions or enhanced implementation)
        var messages = await GetChatMessagesImpl();

        if (Template.Llm.Memory.IncludeWorkingMemory)
        {
            // Add working memory summary as a system message
            var workingMemoryMessage = await GetWorkingMemoryMessages();
            messages = messages.Prepend(workingMemoryMessage);
        }

        if (SystemPrompt != null)
        {
            // Add system prompt (do it last so it comes first chronologically)
            messages = messages.Prepend(SystemPrompt);
        }

        // Verify and trim messages to ensure tool call/response pairs are valid
        var messageArray = messages.ToArray();
        var verifier = new LlmThreadVerifier(messageArray, TraceWriter, _session.AiSessionInfo.TraceSessionId);

        verifier.VerifyAndTrim();

        if (verifier.Errors.Any())
        {
            throw new InvalidOperationException(
                $"LlmThread verification failed: {string.Join(", ", verifier.Errors)}");
        }

        return verifier.TrimmedMessages;
    }

    /// <summary>
    /// Virtual so subclasses can change the lookup; with no host the MemoryService is skipped and
    /// the message carries an empty string.
    /// </summary>
    protected virtual async Task<LlmInteraction> GetWorkingMemoryMessages()
    {
        var memoryService = Host != null
            ? new MemoryService(Host)
            : null;


        var workingMemoryContext = memoryService != null
            ? await memoryService.GetWorkingMemoryContextAsync(
                SessionId,
                WorkingMemoryContextWindow)
            : string.Empty;

        return new LlmInteraction
        {
            Content = workingMemoryContext,
            Role = MessageSource.System.GetDescription(),
            ContentType = "Text"
        };
    }
}
