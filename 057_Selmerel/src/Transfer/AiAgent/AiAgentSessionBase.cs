/*
 * Abstract base for an AI agent session. Subclasses supply the chat UI, host, identifiers and an
 * LLM client for each model. The base turns prompts into completion requests and stamps outgoing
 * messages with the session's identity. GetLlmResponse takes either one prompt, wrapped as a
 * single user interaction, or a list of messages. Before the request, optional function
 * definitions become tool specifications on the client, and an optional layout becomes a strict
 * JSON-schema response format. Messages are built by BuildOutputMessage and delivered through the
 * abstract SendOutputMessage, and SaveSessionInfo writes the held session info back through a
 * session factory on the host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Interaction;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using System.Text.Json;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using Selmerel.DataTransfer.AIFeatures;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;

namespace Selmerel.Transfer.AiAgent;

public abstract class AiAgentSessionBase : Processor, IFileContext, IHasServerComponentHost
{
    /// <summary>
    /// Set once in the constructor; SaveSessionInfo writes back this same instance, so changes made
    /// to its members are what get saved.
    /// </summary>
    public readonly AiSessionInfo AiSessionInfo;
    private readonly AiTemplate _masterPrompt;
    public abstract FileConnectionInfos FileConnectionInfos { get; }

    public bool IsDebugMode { get; set; }

    public abstract bool IsHibernated { get; set; }

    protected abstract AiChatUi ChatUi { get; }
    public abstract IServerComponentHost Host { get; set; }

    public abstract Guid ClientId { get; }
    public abstract UserInfo UserInfo { get; }
    public abstract long AgentJobId { get; }

    public abstract Guid SessionId { get; }
    public AiAgentListenerList Listeners { get; } = new();
    public AiTemplate MasterPrompt
    {
        // Each read returns a new clone made by XmlConverter, so a caller can edit the template it
        // gets without changing the stored master prompt; a null prompt stays null.
        get => _masterPrompt is null ? null : XmlConverter.CloneObject(_masterPrompt);
        protected init => _masterPrompt = value;
    }
    protected AiAgentSessionBase(AiSessionInfo aiSessionInfo)
    {
        AiSessionInfo = aiSessionInfo;
    }
    protected abstract LlmClient GetLlm(LlmModel llmModel);

    public async Task<DataContracts.LLMCompletionResponse?> GetLlmResponse(LlmModel llmModel, string prompt, FunctionDefinition[]? functions = null, BaseLayout? structuredFormat = null)
    {
        var result = await GetLlmResponse(llmModel, [LlmInteraction.FromUser(prompt)], functions, structuredFormat);
        return result;
    }

    public async Task<DataContracts.LLMCompletionResponse?> GetLlmResponse(LlmModel llmModel, LlmInteraction[] messages, FunctionDefinition[]? functions = null, BaseLayout? structuredFormat = null)
    {
        var llm = GetLlm(llmModel);
        // The schema is set only when the client has options; with a layout but null Options, the
        // request goes out without a response format.
        if (structuredFormat is not null && llm.Options is not null)
            llm.Options.AiResponseFormat = CreateResponseFormat(structuredFormat).ToAiResponseFormat();
        // The function definitions are turned into tool specifications and set on the client
        // returned by GetLlm before the completion call uses it.
        if (functions is not null)
            llm.SetTools(Selmerel.AI.Tools.LlmToolGenerator.GenerateToolsSpecification(functions).ToList());
        var result = await llm.GetCompletionResponseAsync(messages);
        return result;
    }

    /// <summary>
    /// Builds a strict "json_schema" format named StructuredResponse. The layout is converted to a
    /// JSON schema node with "object" as the root type, then deserialized into PropertyDefinition
    /// so it fits the request model.
    /// </summary>
    private ResponseFormat CreateResponseFormat(BaseLayout layout)
    {
        var responseFormat = new ResponseFormat
        {
            Type = "json_schema"
        };
        var jsonSchema = new JsonSchema()
        {
            Name = "StructuredResponse",
            Strict = true
        };
        var jsonNode = BaseLayoutToSchema.Convert(layout, "object");
        jsonSchema.Schema = jsonNode.Deserialize<PropertyDefinition>();

        responseFormat.JsonSchema = jsonSchema;
        return responseFormat;
    }

    public abstract Task SendOutputMessage(string message, MessageSource source, string? nodeName = null, FunctionDefinition[]? toolCalls = null, AiMessageType aiMessageType = AiMessageType.Normal);
    /// <summary>
    /// Each message gets a new id, the current UTC time and this session's job, session and client
    /// ids; UserInfo must not be null because its UserName is read.
    /// </summary>
    public virtual AiAgentMessage BuildOutputMessage(string message, MessageSource source, string? nodeName, FunctionDefinition[]? toolCalls = null, string? toolCallId = null, AiMessageType aiMessageType = AiMessageType.Normal)
    {
        return new AiAgentMessage(message, source)
        {
            MessageId = Guid.NewGuid(),
            AiAgentJobId = AgentJobId,
            SessionId = SessionId,
            ClientId = ClientId,
            SourceNode = nodeName,
            UserId = UserInfo.UserName,
            Created = DateTime.UtcNow,
            ToolCalls = toolCalls,
            ToolCallId = toolCallId,
            MessageType = aiMessageType,
        };
    }

    /// <summary>
    /// Failures while building or adding the message are caught and raised as unhandled-exception
    /// events instead of reaching the caller.
    /// </summary>
    public async Task AddToolResponseMessage(string message, MessageSource source, string? nodeName, string? toolCallId = null)
    {
        try
        {
            var aiMessage = BuildOutputMessage(message, source, nodeName, toolCallId: toolCallId);
            await ChatUi.AddToolResponseMessage(aiMessage);
        }
        catch (Exception e)
        {
            RaiseUnhandledException(e);
        }
    }
    public abstract Task SendOutputMessage(AiAgentMessage message);
    /// <summary>
    /// The node name is not used here and the message is passed on unchanged; being virtual, a
    /// subclass can route by node.
    /// </summary>
    protected virtual async Task SendOutputMessage(AiAgentMessage aiAgentMessage, string nodeName)
    {
        await SendOutputMessage(aiAgentMessage);
    }

    public void SaveSessionInfo()
    {
        // A new factory is built from the current Host on every call, so Host must be set before
        // saving.
        var factory = new AiSessionFactoryServer(Host);
        factory.UpdateSession(AiSessionInfo);
    }
}
