using Selmerel.Core;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Verifies and trims LLM message threads to ensure tool call/response pairs are valid.
/// Required by most LLM providers to have each tool call paired with a corresponding response.
/// </summary>
internal class LlmThreadVerifier
{
    /// <summary>
    /// Until trimming removes something, this is the same array passed to the constructor.
    /// </summary>
    public LlmInteraction[] TrimmedMessages => _messages;
    public string[] Errors { get; set; } = [];

    private LlmInteraction[] _messages;
    private readonly TraceWriter _traceWriter;
    private readonly long _traceSessionId;

    public LlmThreadVerifier(LlmInteraction[] messages, TraceWriter traceWriter, long traceSessionId)
    {
        _messages = messages;
        _traceWriter = traceWriter;
        _traceSessionId = traceSessionId;
    }

    /// <summary>
    /// Verifies and trims the message collection.
    /// </summary>
    public bool VerifyAndTrim()
    {
        // Reset so a second call does not carry over errors from an earlier run.
        Errors = [];

        if (!_messages.Any())
        {
            Errors = ["No messages to verify"];
            return false;
        }

        // Trim orphaned messages first before verification
        TrimOrphanedMessages();

        VerifyToolCallsAndResponses();
        VerifyMessageRoles();

        return Errors.Length == 0;
    }

    /// <summary>
    /// Verifies message thread for tool call/response pairing issues without modifying the thread.
    /// </summary>
    public bool Verify()
    {
        Errors = [];

        if (!_messages.Any())
        {
            Errors = ["No messages to verify"];
            return false;
        }

        VerifyToolCallsAndResponses();
        VerifyMessageRoles();

        return Errors.Length == 0;
    }

    /// <summary>
    /// A call only counts as answered by a response that appears later in the thread. A response
    /// placed before its call leaves the call unanswered. The scan is quadratic in thread length.
    /// </summary>
    private void VerifyToolCallsAndResponses()
    {
        for (var i = 0; i < _messages.Length; i++)
        {
            var message = _messages[i];

            if (message.ToolCallValues == null || !message.ToolCallValues.Any())
                continue;

            foreach (var toolCall in message.ToolCallValues)
            {
                var toolCallId = toolCall.Id;
                var hasResponse = false;

                for (var j = i + 1; j < _messages.Length; j++)
                {
                    var nextMessage = _messages[j];
                    if (nextMessage.ToolCallId == toolCallId)
                    {
                        hasResponse = true;
                        break;
                    }
                }

                if (!hasResponse)
                    Errors = Errors
                        .Append("Tool call with ID " + toolCallId + " has no corresponding response. " +
                                "Function Name: " + toolCall.Function.Name)
                        .ToArray();
            }
        }
    }

    private void VerifyMessageRoles()
    {
        foreach (var message in _messages)
        {
            // Providers reject tool calls that are not in an assistant message and tool results
            // whose role is not tool. These are reported, not trimmed.
            if (message.ToolCallValues is { Length: > 0 } && message.Role != MessageSource.Assistant.GetDescription())
            {
                Errors = Errors
                    .Append(
                        $"Message with tool calls must have Assistant role, but found {message.Role}")
                    .ToArray();
            }

            if (message.ToolCallId is not null &&
                message.Role != MessageSource.Tool.GetDescription())
            {
                Errors = Errors
                    .Append(
                        $"Tool call response must have Tool role, but found {message.Role}")
                    .ToArray();
            }
        }
    }

    /// <summary>
    /// Drops an assistant message if any one of its calls lacks a response anywhere in the thread.
    /// Drops a response whose call is missing or whose call message was dropped. Order is not
    /// checked here.
    /// </summary>
    private void TrimOrphanedMessages()
    {
        // Build a set of all tool call IDs that have corresponding assistant messages
        var toolCallIdsWithAssistantMessages = new HashSet<string>();

        foreach (var message in _messages)
        {
            if (message.ToolCallValues is not { Length: > 0 })
                continue;

            foreach (var toolCall in message.ToolCallValues)
                toolCallIdsWithAssistantMessages.Add(toolCall.Id);
        }

        // Also build a set of tool call IDs that have corresponding tool response messages
        var toolResponseIdsInMessages = new HashSet<string>();

        foreach (var message in _messages)
        {
            if (!string.IsNullOrEmpty(message.ToolCallId))
                toolResponseIdsInMessages.Add(message.ToolCallId);
        }

        // Build a new collection containing only messages we want to keep
        var trimmedMessages = new List<LlmInteraction>();
        var removedToolCallMessages = 0;
        var removedToolResponseMessages = 0;

        // Track which tool call IDs belong to removed tool call messages
        var includedToolCallIds = new HashSet<string>();

        foreach (var message in _messages)
        {
            var shouldKeep = true;

            // Check if this is a tool call message (has ToolCallValues)
            if (message.ToolCallValues is { Length: > 0 })
            {
                // Check if all tool calls in this message have corresponding responses
                var allToolCallsHaveResponses = message.ToolCallValues.All(tc => toolResponseIdsInMessages.Contains(tc.Id));

                if (!allToolCallsHaveResponses)
                {
                    shouldKeep = false;
                    removedToolCallMessages++;
                    // Mark these tool call IDs as removed so their responses are dropped too
                    foreach (var toolCall in message.ToolCallValues)
                        includedToolCallIds.Add(toolCall.Id);
                }
            }
            // Check if this is a tool response message (has ToolCallId)
            else if (!string.IsNullOrEmpty(message.ToolCallId))
            {
                // Check if there's a corresponding tool call that is kept
                if (!toolCallIdsWithAssistantMessages.Contains(message.ToolCallId) ||
                    includedToolCallIds.Contains(message.ToolCallId))
                {
                    shouldKeep = false;
                    removedToolResponseMessages++;
                }
            }

            if (shouldKeep)
                trimmedMessages.Add(message);
        }

        var totalRemoved = removedToolCallMessages + removedToolResponseMessages;

        // The array is only replaced when something was removed, so TrimmedMessages otherwise
        // returns the caller's array.
        if (totalRemoved > 0)
        {
            var originalCount = _messages.Length;
            _messages = trimmedMessages.ToArray();

            var message = $"Trimmed {totalRemoved} orphaned message(s): " +
                          $"{removedToolCallMessages} tool call message(s) without complete responses, " +
                          $"{removedToolResponseMessages} tool response message(s) without calls. " +
                          $"Original: {originalCount}, After trim: {_messages.Length}";

            var logEvent = new TraceItem
            {
                TraceEvent = TraceEvent.LlmTrim,
                Severity = TraceSeverity.Warning,
                Message = message,
                AdditionalInfoType = AdditionalInfoType.None,
                TraceSessionId = _traceSessionId
            };

            // Trimming is reported as a warning only, because the thread is still usable
            // afterwards.
            _traceWriter?.Write(logEvent);
        }
    }
}
