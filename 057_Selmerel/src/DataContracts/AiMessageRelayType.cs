namespace Selmerel.DataContracts
{
    /// <summary>
    /// How the receiver of an AiAgentRelayMessage handles the message it carries: send it on as a
    /// new message, or add it as the response to a tool call.
    /// </summary>
    public enum AiMessageRelayType
    {
        SendMessage,
        ToolResponse
    }
}
