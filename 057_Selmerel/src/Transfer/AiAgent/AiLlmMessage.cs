/*
 * Holds one chat message's id, role and content, all settable after construction.
 */
using System;

namespace Selmerel.Transfer.AiAgent;

public class AiLlmMessage(Guid messageId, string role, string content)
{
    public Guid MessageId { get; set; } = messageId;
    public string Role { get; set; } = role;
    public string Content { get; set; } = content;
}
