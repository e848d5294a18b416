/*
 * Defines the persisted chat model: AChatMessage rows in the ChatMessages table, Chat rows in the
 * Chats table, and a ChatFilter for querying chats. Attributes decide which properties become
 * columns, and properties marked PersistableColumnIgnore live only in memory. Examples are a
 * chat's Messages list and a message's ToolCallValues. Static factories build messages from raw
 * text, tool calls, AI agent messages or LLM interactions, and ToChatMessage converts a message to
 * the OpenAI library's request type. Chat renders its in-memory messages as a plain-text
 * transcript for prompts.
 */
using System.Text;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using EnumProcessor = Selmerel.Core.EnumProcessor;

namespace Selmerel.Transfer.Server.Chat;

[PersistableTable(TableName = "ChatMessages")]
public class AChatMessage : IEntity
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    public Guid Id { get; set; }

    [PersistableColumnIgnore]
    public string UserId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public Guid ChatId { get; set; }

    [PersistableColumn(DbType = CoreDbType.Memo,
        VectorSourceField = nameof(Content))]
    public string Content { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed, Length = 64)]
    public string Role { get; set; }

    [PersistableColumnIgnore]
    public string Response { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Vector column derived from Content. TokenCount stays 0 until something sets it, such as
    /// FromLlmInteraction copying it from an interaction.
    /// </summary>
    [PersistableColumn(DbType = CoreDbType.Vector,
        VectorSourceField = nameof(Content))]
    public float[] MessageEmbedding { get; set; }

    [PersistableColumn]
    public int TokenCount { get; set; } = 0;

    [PersistableColumn(Length = 128)]
    public string ToolCallId { get; set; }

    [PersistableColumnIgnore]
    public Guid SessionId { get; set; }

    /// <summary>
    /// In-memory form of the tool calls; ToolCalls below is the persisted JSON text of this array.
    /// </summary>
    [PersistableColumnIgnore]
    public AToolCall[] ToolCallValues { get; set; }

    /// <summary>
    /// Reading serializes ToolCallValues with Newtonsoft, so a null array is stored as the JSON
    /// text "null", which the setter deserializes back to null. A null column value also yields
    /// null without any parsing.
    /// </summary>
    [PersistableColumn(DbType = CoreDbType.Memo)]
    public string ToolCalls
    {
        get => Newtonsoft.Json.JsonConvert.SerializeObject(ToolCallValues);
        set
        {
            ToolCallValues = value == null
                ? null
                : Newtonsoft.Json.JsonConvert.DeserializeObject<AToolCall[]>(value);
        }
    }

    /// <summary>
    /// ContentType and MessageType hold enum names as strings and default to Text and Normal.
    /// Factories that do not set them keep these defaults, while FromAiAgentMessage and
    /// FromLlmInteraction overwrite them.
    /// </summary>
    [PersistableColumn(Length = 64)]
    public string ContentType { get; set; } = AiMessageContentType.Text.ToString();

    [PersistableColumn(Length = 64)]
    public string MessageType { get; set; } = AiMessageType.Normal.ToString();

    public static AChatMessage FromSystem(string content)
    {
        return new AChatMessage
        {
            Role = EnumProcessor.GetDescription(MessageSource.System),
            Content = content
        };
    }

    public static AChatMessage FromUser(string content)
    {
        return new AChatMessage
        {
            Role = EnumProcessor.GetDescription(MessageSource.User),
            Content = content,
            ContentType = AiMessageContentType.Text.ToString()
        };
    }

    /// <summary>
    /// Builds an assistant message requesting one tool call of type "function", wrapping the tool
    /// name and raw argument text. The matching result message is created by FromToolCallResponse
    /// with the same toolId, stored in its ToolCallId.
    /// </summary>
    public static AChatMessage FromInputToolCall(string toolId, string toolName, string argumentsRaw,
        string messageContent)
    {
        var aFunction = new AToolFunction(toolName, argumentsRaw);
        var aToolCall = new AToolCall(toolId, "function", aFunction);
        var message = new AChatMessage
        {
            Role = EnumProcessor.GetDescription(MessageSource.Assistant),
            Timestamp = new DateTime(),
            Content = messageContent,
            ToolCallValues = [aToolCall]
        };
        return message;
    }

    public static AChatMessage FromAssistant(string content)
    {
        return new AChatMessage
        {
            Role = EnumProcessor.GetDescription(MessageSource.Assistant),
            Content = content,
            ContentType = AiMessageContentType.Text.ToString()
        };
    }

    public static AChatMessage FromToolCallResponse(string toolId, string content)
    {
        return new AChatMessage
        {
            Role = EnumProcessor.GetDescription(MessageSource.Tool),
            Content = content,
            ToolCallId = toolId
        };
    }

    /// <summary>
    /// Maps to the OpenAI request message. Role and Content go to the constructor, and each stored
    /// tool call is converted through ToToolCall. With no tool calls, the list stays null rather
    /// than empty.
    /// </summary>
    public Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage ToChatMessage()
    {
        var message = new Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage(Role, Content)
        {
            ToolCallId = ToolCallId,
            ToolCalls = ToolCallValues?.Select(t => t.ToToolCall()).ToList()
        };

        return message;
    }

    /// <summary>
    /// Copies an AI agent message, stamping Timestamp with the current UTC time rather than a
    /// source time. The agent message's ClientId becomes the ChatId, and its Source and enum fields
    /// become description or name strings.
    /// </summary>
    public static AChatMessage FromAiAgentMessage(AiAgentMessage aiagentMessage)
    {
        var aiAgentChatMessage = new AChatMessage
        {
            Id = aiagentMessage.MessageId,
            Content = aiagentMessage.Message,
            Role = EnumProcessor.GetDescription(aiagentMessage.Source),
            ToolCallValues =
                aiagentMessage.ToolCalls?.Select(f => AToolCall.FromFunctionDefinition(f)).ToArray(),
            ContentType = aiagentMessage.ContentType.ToString(),
            Timestamp = DateTime.UtcNow,
            ToolCallId = aiagentMessage.ToolCallId,
            MessageType = aiagentMessage.MessageType.ToString(),
            UserId = aiagentMessage.UserId,
            ChatId = aiagentMessage.ClientId,
            SessionId = aiagentMessage.SessionId
        };
        return aiAgentChatMessage;
    }

    /// <summary>
    /// Copies an LlmInteraction field by field, keeping its own Timestamp, embedding and token
    /// count. The interaction's AgentId becomes the ChatId.
    /// </summary>
    public static AChatMessage FromLlmInteraction(LlmInteraction llmInteraction)
    {
        var chatMessage = new AChatMessage
        {
            Id = llmInteraction.Id,
            Content = llmInteraction.Content,
            Role = llmInteraction.Role,
            ToolCallValues = llmInteraction.ToolCallValues,
            ContentType = llmInteraction.ContentType,
            Timestamp = llmInteraction.Timestamp,
            ToolCallId = llmInteraction.ToolCallId,
            MessageType = llmInteraction.MessageType,
            UserId = llmInteraction.UserId,
            ChatId = llmInteraction.AgentId,
            SessionId = llmInteraction.SessionId,
            MessageEmbedding = llmInteraction.MessageEmbedding,
            TokenCount = llmInteraction.TokenCount
        };

        return chatMessage;
    }
}

[PersistableTable(TableName = "Chats")]
public partial class Chat : IEntity
{
    /// <summary>
    /// Id is generated when the object is constructed, so a new Chat has a key before it is saved.
    /// CreatedAt and LastUpdated likewise start at construction time in UTC.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public string UserId { get; set; }

    [PersistableColumnIgnore]
    public long DeploymentId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public string Title { get; set; } = "New Chat";

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public DateTime LastUpdated { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Not a column, so messages are never stored in the chat row. The list starts empty, not null,
    /// so the prompt builders can enumerate it directly.
    /// </summary>
    [PersistableColumnIgnore]
    public List<AChatMessage> Messages { get; set; } = new();

    [PersistableColumnIgnore]
    public Dictionary<string, object> Settings { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Indexed)]
    public  Guid SessionId { get; set; }

    [PersistableColumn]
    public bool IsDeployedAgentChat { get; set; } = false;

    [PersistableColumnIgnore]
    public long AiAgentJobId { get; set; }

    public string BuildMessageForPrompt()
    {
        return BuildMessageForPrompt(Messages);
    }

    /// <summary>
    /// TakeLast keeps the newest entries in list order. With five messages and lastNItems 2, only
    /// the fourth and fifth appear. A count of zero or less gives an empty string, and a count
    /// above the list size gives them all.
    /// </summary>
    public string BuildMessageForPrompt(int lastNItems)
    {
        return BuildMessageForPrompt(Messages.TakeLast(lastNItems));
    }

    /// <summary>
    /// Writes one "Role: Content" line per message, each ending in a newline; for Role R and
    /// Content "hi" the line is "R: hi". A null Content leaves just "R: ", and an empty sequence
    /// returns an empty string.
    /// </summary>
    public string BuildMessageForPrompt(IEnumerable<AChatMessage> messages)
    {
        var conversationHistory = new StringBuilder();

        foreach (var message in messages)
        {
            conversationHistory.AppendLine($"{message.Role}: {message.Content}");
        }

        return conversationHistory.ToString();
    }
}

/// <summary>
/// Query criteria for chats: each filter column can narrow results by chat Id, owner UserId or
/// SessionId.
/// </summary>
public class ChatFilter : PersistableFilterBase
{
    [PersistableFilterColumn]
    public Guid Id { get; set; }

    [PersistableFilterColumn]
    public string UserId { get; set; }
    
    [PersistableFilterColumn]
    public Guid SessionId { get; set; }
}
