/*
 * Defines the stored record of one chat message exchanged with a language model, plus two small
 * tool-call types kept inside it. Static factory methods build records for the system, user,
 * assistant and tool roles, or from an agent message or invocation request. ToChatMessage turns a
 * record back into the OpenAI client's request message. Tool calls live in ToolCallValues in
 * memory and reach the table only through the ToolCalls JSON string, while AToolCall and
 * AToolFunction convert to and from the client's ToolCall and FunctionCall types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using ChatMessage = Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;

namespace Selmerel.Transfer.Server.Interaction;

[Serializable]
[PersistableTable(TableName = "LlmInteraction")]
public class LlmInteraction : IEntity
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string UserId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid AgentId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.SystemGenerated)]
    public long SequenceNumber { get; set; } = 50;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    [PersistableColumn(DbType = CoreDbType.NText)]
    public string Content { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, Length = 64)]
    public string Role { get; set; }

    [PersistableColumn(Length = 64)] public string ContentType { get; set; } = "Text";

    [PersistableColumn(Length = 64)] public string MessageType { get; set; } = "Normal";

    /// <summary>
    /// The attribute names Content as the text this vector column is derived from; the bulk writer
    /// runs an embedding processor over entities in its preprocessing step.
    /// </summary>
    [PersistableColumn(DbType = CoreDbType.Vector, VectorSourceField = nameof(Content))]
    public float[] MessageEmbedding { get; set; }

    [PersistableColumn] public int TokenCount { get; set; }

    [PersistableColumn(Length = 128)] public string ToolCallId { get; set; }

    [PersistableColumnIgnore] public AToolCall[] ToolCallValues { get; set; }

    [PersistableColumn(DbType = CoreDbType.NText)]
    public string ToolCalls
    {
        get => JsonConvert.SerializeObject(ToolCallValues);
        set => ToolCallValues = value != null ? JsonConvert.DeserializeObject<AToolCall[]>(value) : null;
    }

    [PersistableColumn] public Guid? ParentInteractionId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid SessionId { get; set; }

    [PersistableColumn(Length = 128)] public string NodeName { get; set; }

    /// <summary>
    /// ContentType is not set here, so it keeps the default of Text.
    /// </summary>
    public static LlmInteraction FromSystem(string content) => new LlmInteraction
        { Role = MessageSource.System.GetDescription(), Content = content };

    public static LlmInteraction FromUser(string content) => new LlmInteraction
    {
        Role = MessageSource.User.GetDescription(), Content = content,
        ContentType = AiMessageContentType.Text.ToString()
    };

    /// <summary>
    /// Builds the assistant turn that requested a tool: a single call of type function whose
    /// arguments stay the raw string given. The tool reply built by FromToolCallResponse carries
    /// the same toolId in ToolCallId, which pairs the two.
    /// </summary>
    public static LlmInteraction FromInputToolCall(string toolId, string toolName, string argumentsRaw, string messageContent)
    {
        var atoolFunttion = new AToolFunction(toolName, argumentsRaw);
        var atool = new AToolCall(toolId, "function", atoolFunttion);
        return new LlmInteraction
        {
            Role = MessageSource.Assistant.GetDescription(),
            Content = messageContent,
            ToolCallValues = [atool]
        };
    }

    public static LlmInteraction FromAssistant(string content) => new LlmInteraction
    {
        Role = MessageSource.Assistant.GetDescription(), Content = content,
        ContentType = AiMessageContentType.Text.ToString()
    };

    public static LlmInteraction FromToolCallResponse(string toolId, string content) => new LlmInteraction
    {
        Role = MessageSource.Tool.GetDescription(), Content = content, ToolCallId = toolId
    };

    /// <summary>
    /// ToolCalls stays null when ToolCallValues is null; otherwise each stored call is converted
    /// with ToToolCall.
    /// </summary>
    public ChatMessage ToChatMessage() => new(Role, Content)
    {
        ToolCallId = ToolCallId, ToolCalls = ToolCallValues
            ?.Select(t => t.ToToolCall()).ToList()
    };

    /// <summary>
    /// Maps ClientId to AgentId and each function definition to an AToolCall; enum values are
    /// stored as their ToString or description text.
    /// </summary>
    public static LlmInteraction FromAiAgentMessage(AiAgentMessage aiagentMessage) => new()
    {
        Id = aiagentMessage.MessageId,
        Content = aiagentMessage.Message,
        Role = aiagentMessage.Source.GetDescription(),
        ToolCallValues = aiagentMessage.ToolCalls?.Select(f => AToolCall.FromFunctionDefinition(f)).ToArray(),
        ContentType = aiagentMessage.ContentType.ToString(),
        ToolCallId = aiagentMessage.ToolCallId,
        MessageType = aiagentMessage.MessageType.ToString(),
        UserId = aiagentMessage.UserId,
        AgentId = aiagentMessage.ClientId,
        SessionId = aiagentMessage.SessionId
    };

    /// <summary>
    /// Returns an empty array when the request formats to null or empty text, otherwise an array
    /// holding one system-role record.
    /// </summary>
    public static LlmInteraction[] FromAgentInvocationRequest(AgentInvocationRequest request)
    {
        var messages = new List<LlmInteraction>();

        // Messages always go to system role so they don't get filtered by chat interaction filter
        var formattedMessage = request.ToFormattedMessage();
        if (!string.IsNullOrEmpty(formattedMessage))
        {
            messages.Add(new LlmInteraction
            {
                Role = MessageSource.System.GetDescription(),
                Content = formattedMessage,
                ContentType = "Text",
                MessageType = "Normal"
            });
        }

        return messages.ToArray();
    }
}

/// <summary>
/// Serializable form of a tool call, kept in LlmInteraction.ToolCallValues and written to the table
/// as JSON.
/// </summary>
public class AToolCall(string id, string type, AToolFunction function)
{
    public string Id { get; set; } = id;
    public string Type { get; set; } = type;
    public AToolFunction Function { get; set; } = function;

    public ToolCall ToToolCall() => new() { Id = Id, Type = Type, FunctionCall = Function.ToToolFunction() };

    /// <summary>
    /// The definition's ToolCallId is turned into its string form to become the call id.
    /// </summary>
    public static AToolCall FromFunctionDefinition(FunctionDefinition functionDefinition) =>
        new(functionDefinition.ToolCallId.ToString(), "function",
            AToolFunction.FromFunctionDefinition(functionDefinition));
}

public class AToolFunction(string name, string argumentsRaw)
{
    public string Name { get; set; } = name;
    public string ArgumentsRaw { get; set; } = argumentsRaw;

    /// <summary>
    /// ArgumentsRaw is passed unchanged as the arguments string, so no parsing happens here.
    /// </summary>
    public FunctionCall ToToolFunction() => new() { Name = Name, Arguments = ArgumentsRaw };

    public static AToolFunction FromFunctionDefinition(FunctionDefinition functionDefinition) =>
        new(functionDefinition.Name, functionDefinition.ParameterValuesRaw);
}
