/*
 * Holds a client id, a cancellation source created with each instance, and a chat UI built from
 * the client id, the session id and that same cancellation source, with -1 as its second argument.
 */
using Selmerel.Core;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Transfer.Server.Chat;
using System.Threading;

namespace Selmerel.Transfer.AiAgent;

internal class AiAgentContextStateLess
{
    public Guid ClientId { get; set; }
    public AiChatUi ChatUi { get; }
    public CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

    public AiAgentContextStateLess(Guid clientId, Guid sessionId)
    {
        ClientId = clientId;

        ChatUi = new AiChatUi(ClientId, -1, sessionId, CancellationTokenSource);
    }
}
