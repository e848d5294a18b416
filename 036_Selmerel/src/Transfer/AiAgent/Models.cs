/*
 * Defines the enums shared by AI agent messaging: agent status, message kind, priority, content
 * kind, source, target, streaming state, additional data kind and update kind. Every enum except
 * UpdateType carries JsonStringEnumConverter, so its values appear in JSON as member names.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Because values travel as names, renaming a member changes the JSON text and stops old names
    /// from parsing, while reordering members leaves the JSON unchanged.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AiAgentStatus
    {
        Idle,
        Busy,
        Error,
        Ended,
        Started
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AiMessageType
    {
        Normal,
        Control,
        Command,
        Debug,
        UserFeedback,
        UserSelection,
        Progress,
        Error,
        SessionEnded,
        SessionTerminated,
        WaitingForInput,
        Ui,
        Status,
        ContextRequest,
        ToolCallCompletedNotification,
        SystemPrompt,
        Response,
        Data,
        AiTool,
        Prompt,
        Segment
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AiMessagePriority
    {
        Normal,
        High,
        Critical
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AiMessageContentType
    {
        Text,
        Image,
        File,
        Json,
        Audio, 
        Graph,  
        Report,  
    }
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum MessageSource
    {
        /// <summary>
        /// EnumDescription gives each source a text label. The first six labels are lowercase, and
        /// the rest are capitalized or spaced; for example, AiAgentRuntime is labelled "Ai Agent
        /// Runtime".
        /// </summary>
        [EnumDescription("developer")]
        Developer,
        [EnumDescription("tool")]
        Tool, 
        [EnumDescription("function")]
        Function,
        [EnumDescription("system")]
        System,
        [EnumDescription("user")]
        User,
        [EnumDescription("assistant")]
        Assistant,
        [EnumDescription("Agent")]Agent,
        [EnumDescription("Flow")]Flow,
        [EnumDescription("Crash")]Crash,
        [EnumDescription("Ai Agent Runtime")]AiAgentRuntime,
        [EnumDescription("Server")]Server,
        [EnumDescription("Prompt")]Prompt,
        [EnumDescription("End")]End,
        [EnumDescription("Bot")]Bot,
        [EnumDescription("Assistant Agent")]AssistantAgent,
        [EnumDescription("Ai Agent")]AiAgent,
        [EnumDescription("Agent Related")]AgentRelated
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum MessageTarget
    { 
        User,
        Client,
        ClientAgent,
        System,
        ExternalService,
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum MessageStreamingState
    {
        None,
        Start,
        Streaming,
        End,
    }

    /// <summary>
    /// Types of additional data/context that client will provide on request.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AiAdditionalDataType
    {
        None,
        ClientContext,
        AgentContext
    }

    /// <summary>
    /// With no converter attribute and no explicit values, System.Text.Json writes this enum as 0,
    /// 1 or 2, so reordering its members changes what stored or sent numbers mean.
    /// </summary>
    public enum UpdateType
    {
        Progress,
        Start,
        End,
    }
}
