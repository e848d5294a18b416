/*
 * Runs a single-prompt agent for a parent agent without persisting anything. The conversation
 * starts from the invocation request, and every message, tool call and tool result is appended to
 * the in-memory Interactions list instead of the interaction service. ProcessAgentMessage calls
 * the model with the system prompt prepended until a reply has no function calls. Replies are kept
 * out of chat, but the base class still sends tool-call notifications. A second call with no tools
 * then summarizes the whole list into the string returned to the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

public class AiSinglePromptAgentHelperProcessor : AiSinglePromptAgentNonPersistedProcessor
{
    private readonly AgentInvocationRequest _invocationRequest;

    /// <summary>
    /// The request is converted to interactions up front and handed to the base class as the
    /// mutable conversation list.
    /// </summary>
    public AiSinglePromptAgentHelperProcessor(AgentInvocationRequest invocationRequest, AiTemplate template, SinglePromptAiAgentSession session) : base(template, LlmInteraction.FromAgentInvocationRequest(invocationRequest).ToList(), session)
    {
        _invocationRequest = invocationRequest;
    }

    protected override Task SaveInteraction(string messageContent, MessageSource role, FunctionDefinition[] functionDefinitions = null, string toolCallId = null)
    {
        // Carries the same fields as the persisted version, but the entry is only appended to the
        // list.
        var llmInteraction = new LlmInteraction
        {
            UserId = _session.UserInfo.UserName,
            Content = messageContent,
            Role = EnumProcessor.GetDescription(role),
            SessionId = _session.SessionId,
            ToolCallValues = functionDefinitions?.Select(AToolCall.FromFunctionDefinition).ToArray(),
            ToolCallId = toolCallId
        };

        Interactions.Add(llmInteraction);

        return Task.CompletedTask;
    }

    protected override Task<IEnumerable<LlmInteraction>> GetInteractions()
    {
        return Task.FromResult(Interactions.AsEnumerable());
    }

    /// <summary>
    /// Unlike ProcessMessage, this skips Python template resolution and the thread lookup, so the
    /// model sees exactly the in-memory list.
    /// </summary>
    public async Task<string> ProcessAgentMessage()
    {
        LLMCompletionResponse response;

        do
        {
            // This is the same list reference as the field, so interactions appended by
            // ProcessLlmResponse show up in the next round.
            var currentInteractions = Interactions;

            // The system prompt is prepended only to the array that is sent and is never stored in
            // the list.
            var messagesWithSystemPrompt = currentInteractions.Prepend(GetSystemPrompt()).ToArray();
            
            var functionDefinitionArray = await GetFunctions();
            var functionDefinitions = functionDefinitionArray;
            
            response = await GetLlmResponse(_template.Llm, messagesWithSystemPrompt, functionDefinitions);

            // Any function call, GetUserInput included, keeps the loop going; on the final plain
            // reply the assistant text is appended to the list.
            await ProcessLlmResponse(response);
        } while (response.FunctionCalls is { Length: > 0 });

        var helperAgentResponse = await BuildHelperAgentResponse();

        return helperAgentResponse;
    }

    // do not emit LLM completion messages to job chat
    protected override Task SendOutputMessageToChat(LLMCompletionResponse response)
    {
        return Task.CompletedTask;
    }

    private async Task<string> BuildHelperAgentResponse()
    {
        var llmInteractions = Interactions;
        // The summary request sees the whole conversation, including the final reply, behind its
        // own system instruction rather than the template's.
        var messagesWithSummaryPrompt = llmInteractions.Prepend(GetPromptToBuildSummary()).ToArray();
        // No tools are offered, so the model must answer in text; a null result throws instead of
        // yielding an empty summary.
        var response = await GetLlmResponse(_template.Llm, messagesWithSummaryPrompt, Array.Empty<FunctionDefinition>());
        return response.Result ?? throw new InvalidOperationException("LLM response did not return a result.");
    }

    private LlmInteraction GetPromptToBuildSummary()
    {
        var systemMessage = $"You are an AI agent that summarizes conversation, focusing on the task and what was achieved from that conversation. The following messages are the complete conversation between a helper agent (called by a parent agent) and the user.";

        return new LlmInteraction
        {
            Id = Guid.NewGuid(),
            UserId = _session.UserInfo.UserName,
            Content = systemMessage,
            Role = EnumProcessor.GetDescription(MessageSource.System),
            Timestamp = DateTime.Now,
            SessionId = _session.SessionId,
            NodeName = "Stateless",
            ToolCallValues = Array.Empty<AToolCall>(),
            ToolCalls = null
        };
    }
}
