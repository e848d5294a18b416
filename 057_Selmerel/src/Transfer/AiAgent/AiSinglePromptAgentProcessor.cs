/*
 * Drives one turn of a single-prompt AI agent, tagging its events with the node name "Stateless".
 * ProcessMessage stores the incoming message and then works in rounds. Each round re-resolves the
 * template and rebuilds the message list from the session thread, with the resolved prompt in the
 * last user slot. It then calls the model with the template's tools plus any tools from the
 * cluster master prompt. Tool calls are announced, executed in one batch and stored before the
 * next round; a plain reply is sent to chat and stored, which ends the turn. SaveInteraction,
 * SendOutputMessageToChat and GetInteractions are virtual, so subclasses can keep the conversation
 * in memory or stay out of chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

public class AiSinglePromptAgentProcessor : Processor
{
    /// <summary>
    /// Not readonly: ResolveTemplateBeforeProcessing replaces it every round, so later reads of
    /// Llm, Functions and ResolvedText see the resolved copy.
    /// </summary>
    protected AiTemplate _template;
    protected readonly SinglePromptAiAgentSession _session;
    /// <summary>
    /// Null when the template does not opt in, the configuration has no master prompt XML, or that
    /// XML fails to deserialize.
    /// </summary>
    private readonly AiTemplate? _masterPrompt;

    public AiSinglePromptAgentProcessor(AiTemplate template, SinglePromptAiAgentSession session)
    {
        _template = template;
        _session = session;
        // Errors raised on the session are forwarded through this processor's own
        // unhandled-exception path.
        _session.UnhandledException += RaiseUnhandledException;
        // Loaded once, and only after _template is set, because LoadMasterPrompt reads
        // UseClusterMasterPrompt from it.
        _masterPrompt = LoadMasterPrompt();
    }

    private void RaiseUnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    private AiTemplate? LoadMasterPrompt()
    {
        if (!_template.UseClusterMasterPrompt)
        {
            return null;
        }

        var config = GetGeneralConfig();
        var masterPromptXml = config?.GlobalMasterPromptTemplate;
        if (string.IsNullOrWhiteSpace(masterPromptXml))
        {
            return null;
        }

        // Any deserialization failure is swallowed, and the agent then runs without a master
        // prompt.
        try
        {
            return XmlConverter.XmlToClassObject<AiTemplate>(masterPromptXml);
        }
        catch
        {
            return null;
        }
    }

    private static GeneralConfigurations? GetGeneralConfig()
    {
        // Tenant configuration wins; the current server's configuration is used only when the
        // tenant lookup yields none.
        var config = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations;
        if (config is null)
        {
            config = JaldaLinContext.Client.Servers.Current?.GeneralConfigurations;
        }
        return config;
    }

    public async Task ProcessMessage(AiAgentMessage message)
    {
        try
        {
            // Stored once, before the first round; later rounds add only model replies and tool
            // results.
            await SaveInteraction(message.Message, message.Source);

            bool shouldContinue;

            do
            {
                // Runs every round rather than once per message, so each model call uses a freshly
                // resolved template.
                await ResolveTemplateBeforeProcessing();

                var messages = await GetMessages();

                var functionDefinitionArray = await GetFunctions();
                var functionDefinitions = functionDefinitionArray;
                var response = await GetLlmResponse(_template.Llm, messages.ToArray(), functionDefinitions);

                await ProcessLlmResponse(response);

                // Executed tool calls mean the results must go back to the model; a plain reply, or
                // one asking only for user input, ends the turn.
                shouldContinue = response.FunctionCalls?.Any(fc => fc.Name != "GetUserInput") == true;
            } while (shouldContinue);
        }
        catch (Exception e)
        {
            // Exceptions do not reach the caller; they are handed to the session, which the
            // constructor wired back to this processor.
            _session.RaiseUnhandledException(e);
        }
    }

    private async Task ResolveTemplateBeforeProcessing()
    {
        _template = await AiTemplatePythonHelper.ResolveTemplateWithPythonAsync(_template, _session, "Stateless");
    }

    protected async Task<FunctionDefinition[]> GetFunctions()
    {
        // Template tools come first, then master prompt tools. Duplicates are not removed here;
        // the combined names go to GetFilteredFunctions.
        var functionNamesFromTemplate = _template.Functions.Concat(_masterPrompt?.Functions ?? new List<string>());

        var functionDefinitions = await AiAgentFunctionHelper.GetFilteredFunctions(_session, functionNamesFromTemplate);

        var functions = functionDefinitions.ToArray();

        return functions;
    }

    private async Task<IEnumerable<LlmInteraction>> GetMessages()
    {
        var systemPrompt = GetSystemPrompt();
        var thread = new LlmThread(_session, $"PromptAgent", _template, systemPrompt);

        var historyMessages = (await thread.GetMessages()).ToList();

        // Falls back to the raw template text when there is no resolved text.
        var resolvedUserPrompt = _template.ResolvedText ?? _template.Text;

        var developerRole = EnumProcessor.GetDescription(MessageSource.User);

        // Finds the last message with the User role. Example: for [user "hi", assistant "ok", user
        // "more"] the index is 2, so "more" is replaced by the resolved prompt; with no user
        // message the index is -1 and the prompt is inserted instead.
        var lastUserIndex = GetLastUserIndex(historyMessages, developerRole);
        var lastUserExists = lastUserIndex >= 0;

        if (lastUserExists)
        {
            // Changes the Content of the object the thread returned, so the user's own wording in
            // that slot is not sent to the model.
            ReplaceUserMessageWithResolvedPrompt(historyMessages, resolvedUserPrompt, lastUserIndex);
        }
        else
        {
            InsertResolvedPromptAsFirstMessage(historyMessages, resolvedUserPrompt, developerRole);
        }

        return historyMessages;
    }

    private void InsertResolvedPromptAsFirstMessage(List<LlmInteraction> messages, string resolvedUserPrompt,
        string developerRole)
    {
        var resolvedInteraction = new LlmInteraction
        {
            UserId = _session.UserInfo.UserName,
            Content = resolvedUserPrompt,
            Role = developerRole,
            Timestamp = default
        };

        // Placed ahead of everything the thread returned, with a default timestamp.
        messages.Insert(0, resolvedInteraction);
    }

    private static void ReplaceUserMessageWithResolvedPrompt(List<LlmInteraction> messages, string resolvedUserPrompt,
        int lastUserIndex)
    {
        messages[lastUserIndex].Content = resolvedUserPrompt;
    }

    private static int GetLastUserIndex(List<LlmInteraction> messages, string developerRole)
    {
        return messages.FindLastIndex(m =>
            m.Role == developerRole);
    }

    protected virtual async Task<IEnumerable<LlmInteraction>> GetInteractions()
    {
        LlmInteractionService llmInteractionService = new(_session.Host);

        // Reads at most 100 recent interactions for this user and session, tool calls included;
        // the helper subclass overrides this to return its in-memory list.
        var interactions = (await llmInteractionService.GetRecentInteractions(100, _session.UserInfo.UserName, null,
            _session.SessionId, includeToolCalls: true)).Result;
        return interactions;
    }

    protected LlmInteraction GetSystemPrompt()
    {
        // Master prompt text comes first, followed by a blank line. Example: master "A" with
        // system "B" gives "A\n\nB"; no master gives "B"; neither gives an empty string.
        var systemPromptText = string.IsNullOrWhiteSpace(_template.SystemPrompt) ? string.Empty : _template.SystemPrompt!;
        var combinedSystemPrompt = _masterPrompt != null && !string.IsNullOrWhiteSpace(_masterPrompt.Text)
            ? _masterPrompt.Text + "\n\n" + systemPromptText
            : systemPromptText;

        var interaction = new LlmInteraction
        {
            UserId = _session.UserInfo.UserName,
            Content = combinedSystemPrompt,
            Role = EnumProcessor.GetDescription(MessageSource.System),
            Timestamp = default
        };

        return interaction;
    }

    private LlmInteraction GetResolvedUserPromptMessage()
    {
        var resolvedPrompt = _template.ResolvedText ?? _template.Text;

        var interaction = new LlmInteraction
        {
            UserId = _session.UserInfo.UserName,
            Content = resolvedPrompt,
            Role = EnumProcessor.GetDescription(MessageSource.User),
            Timestamp = default
        };

        return interaction;
    }

    protected async Task<LLMCompletionResponse> GetLlmResponse(LlmModel llmModel, LlmInteraction[] messages,
        FunctionDefinition[] functions)
    {
        var response =
            await _session.GetLlmResponse(llmModel, messages, functions);

        // Listeners get the reply text, or an empty string when Result is null.
        await _session.Listeners.OnReceiveResponseFromLlm(_session, "Stateless", response.Result ?? "");

        return response;
    }

    protected async Task<LLMCompletionResponse> GetLlmResponse(LlmModel llmModel, string message,
        FunctionDefinition[] functions)
    {
        // Same as the overload above, but sends a single plain-text message instead of an
        // interaction array.
        var response =
            await _session.GetLlmResponse(llmModel, message, functions);

        await _session.Listeners.OnReceiveResponseFromLlm(_session, "Stateless", response.Result ?? "");

        return response;
    }

    protected async Task ProcessLlmResponse(LLMCompletionResponse response)
    {
        // A response with tool calls is neither sent to chat nor stored as assistant text; only
        // its calls and results are stored.
        if (response.FunctionCalls is { Length: > 0 })
        {
            await ProcessFunctionCalls(response);
        }
        else
        {
            await SendOutputMessageToChat(response);
            await SaveInteraction(response.Result ?? "", MessageSource.Assistant);
        }
    }

    /// <summary>
    /// Sends the final response to the chat
    /// </summary>
    /// <param name="response"></param>
    protected virtual async Task SendOutputMessageToChat(LLMCompletionResponse response)
    {
        await _session.SendOutputMessage(response.Result ?? "", MessageSource.Assistant);
        // This system marker tells the chat that the agent now waits for the user.
        await _session.SendOutputMessage("Waiting for input", MessageSource.System,
            aiMessageType: AiMessageType.WaitingForInput, nodeName: "Stateless");
    }

    private async Task ProcessFunctionCalls(LLMCompletionResponse response)
    {
        var functionCalls = response.FunctionCalls ?? Array.Empty<FunctionDefinition>();

        var otherFunctionCalls =
            functionCalls.Where(fc => fc.Name != "GetUserInput");

        var functionDefinitions = otherFunctionCalls as FunctionDefinition[] ?? otherFunctionCalls.ToArray();

        // If every call was GetUserInput nothing is stored, and the caller ends the turn.
        if (functionDefinitions.Length != 0)
        {
            await NotifyToolCalls(functionDefinitions);

            var toolResults = await ExecuteFunctions(functionDefinitions);

            await SaveInteractions(toolResults, functionDefinitions);
        }
    }

    private async Task NotifyToolCalls(FunctionDefinition[] functionDefinitions)
    {
        foreach (var functionDefinition in functionDefinitions)
        {
            var reasonBuilder =
                new McpMethodArgumentBuilder(functionDefinition, null);
            var reason = reasonBuilder.ExtractReason();

            // Example: the reason "Checking stock" for GetStock shows as "Checking stock -
            // (GetStock)" in debug mode, and otherwise as "Checking stock".
            var message = _session.IsDebugMode
                ? $"{reason} - ({functionDefinition.Name})"
                : reason;

            await _session.SendOutputMessage(
                message,
                MessageSource.System,
                "Stateless",
                aiMessageType: AiMessageType.ToolCallCompletedNotification);
        }
    }

    private async Task SaveInteractions(FunctionCallResult[] toolResults, FunctionDefinition[] toolCalls)
    {
        // The assistant entry that carries the tool calls is stored before the results, because
        // each result refers back to its call by tool call id.
        await SaveInteraction("", MessageSource.Assistant, toolCalls);

        foreach (var functionCallResult in toolResults)
            await SaveFunctionResponse(functionCallResult);
    }

    private async Task<FunctionCallResult[]> ExecuteFunctions(IEnumerable<FunctionDefinition> otherFunctionCalls)
    {
        // All calls of the round run in one batch under the node name "Stateless".
        var functionBatchExecuter = new FunctionBatchExecuterClient(_session, "Stateless");
        var results = await functionBatchExecuter.Execute(otherFunctionCalls.ToArray());
        return results;
    }

    private async Task SaveFunctionResponse(FunctionCallResult message)
    {
        await SaveInteraction(message.Response.Content, MessageSource.Tool, toolCallId: message.Response.ToolCallId);
    }

    protected virtual async Task SaveInteraction(
        string messageContent,
        MessageSource role,
        FunctionDefinition[]? functionDefinitions = null,
        string? toolCallId = null)
    {
        // Persists each interaction at once through the host's interaction service; the helper
        // subclass overrides this to append to memory instead.
        var interactionService = new LlmInteractionService(_session.Host);
        var llmInteraction = new LlmInteraction
        {
            UserId = _session.UserInfo.UserName,
            Content = messageContent,
            Role = EnumProcessor.GetDescription(role),
            SessionId = _session.SessionId,
            ToolCallValues = functionDefinitions?.Select(AToolCall.FromFunctionDefinition).ToArray(),
            ToolCallId = toolCallId
        };

        await interactionService.AddInteraction(llmInteraction);
    }
}
