using System.Collections.Concurrent;
using Selmerel.ApiFramework.Services;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Microsoft.AspNetCore.SignalR;

namespace Selmerel.AiService.Services;

/// <summary>
/// The web chat channel: keeps the SignalR connection of each web client that joined the chat hub,
/// turns the messages they send into agent messages and pushes agent replies, graphs and reports
/// back to their connection with the hub's "ReceiveMessage" call.
/// </summary>
public class WebChatManager : IWebChatManager
{
    private const string ReceiveMessageMethod = "ReceiveMessage";

    private readonly IHubContext<ChatHub> _hubContext;

    private readonly ConcurrentDictionary<Guid, (string ConnectionId, string UserId)> _connections = new();

    public event Action<object> MessageReceived;

    public CommunicationChannelType ChannelType => CommunicationChannelType.WebChat;

    public WebChatManager(IHubContext<ChatHub> hubContext)
    {
        _hubContext = hubContext;
    }

    public Task AddConnectionAsync(Guid clientId, string connectionId, string userId)
    {
        _connections[clientId] = (connectionId, userId);
        return Task.CompletedTask;
    }

    public Task RemoveConnectionAsync(Guid clientId, string connectionId)
    {
        // Only the connection recorded for the client is removed; a newer one is left in place.
        if (_connections.TryGetValue(clientId, out var connection) && connection.ConnectionId == connectionId)
        {
            _connections.TryRemove(clientId, out _);
        }

        return Task.CompletedTask;
    }

    public Task<(string ConnectionId, string UserId)?> GetConnectionAsync(Guid clientId)
    {
        (string ConnectionId, string UserId)? connection =
            _connections.TryGetValue(clientId, out var value) ? value : null;
        return Task.FromResult(connection);
    }

    public bool ClientExists(Guid clientId)
    {
        return _connections.ContainsKey(clientId);
    }

    public void ClearMessageReceivedSubscribers()
    {
        MessageReceived = null;
    }

    public bool MessageTypeSupported(AiAgentMessage message)
    {
        return true;
    }

    public Task MessageReceivedAsync(Guid clientId, WebMessageDTO webMessage)
    {
        var userId = _connections.TryGetValue(clientId, out var connection) ? connection.UserId : null;

        var message = new AiAgentMessage
        {
            ClientId = clientId,
            MessageId = webMessage.MessageId == Guid.Empty ? Guid.NewGuid() : webMessage.MessageId,
            AiAgentJobId = webMessage.AiAgentJobId,
            SessionId = webMessage.SessionId,
            Message = webMessage.Payload ?? string.Empty,
            ContentType = Enum.TryParse<AiMessageContentType>(webMessage.ContentType, true, out var contentType)
                ? contentType
                : AiMessageContentType.Text,
            UserId = userId,
            Source = MessageSource.User,
            MessageType = AiMessageType.Normal,
            // A web client is no bot channel: its message is routed by its session.
            BotChannel = BotChannel.None
        };

        MessageReceived?.Invoke(message);
        return Task.CompletedTask;
    }

    public async Task SendMessageAsync(AiAgentMessage message, CancellationToken cancellationToken = default)
    {
        var webMessage = new WebMessageDTO
        {
            MessageId = message.MessageId,
            AiAgentJobId = message.AiAgentJobId,
            SessionId = message.SessionId,
            ClientId = message.ClientId,
            ContentType = message.ContentType.ToString(),
            Payload = message.Message
        };

        await SendToClientAsync(message.ClientId, webMessage, cancellationToken);
    }

    public async Task SendReportMessageAsync(AiAgentReport message, DashboardItemMetadata dashboardItemMetadata = null)
    {
        var reportMessage = new AiAgentReportMessage
        {
            ReportRequestType = dashboardItemMetadata?.ReportRequestType ?? default,
            ReportData = message.Data
        };

        await SendToClientAsync(message.ClientId, BuildWebMessage(message, AiMessageContentType.Report, reportMessage));
    }

    public async Task SendGraphMessageAsync(AiAgentGraph message, DashboardItemMetadata dashboardItemMetadata = null)
    {
        var reportMessage = new AiAgentReportMessage
        {
            ReportRequestType = dashboardItemMetadata?.ReportRequestType ?? default,
            GraphData = message.Data
        };

        await SendToClientAsync(message.ClientId, BuildWebMessage(message, AiMessageContentType.Graph, reportMessage));
    }

    private static WebMessageDTO BuildWebMessage(IAiAgentReportResult result, AiMessageContentType contentType, AiAgentReportMessage reportMessage)
    {
        return new WebMessageDTO
        {
            MessageId = Guid.NewGuid(),
            AiAgentJobId = result.AiAgentJobId,
            SessionId = result.SessionId,
            ClientId = result.ClientId,
            ContentType = contentType.ToString(),
            Payload = JsonConverterHelper.Serialize(reportMessage)
        };
    }

    /// <summary>
    /// A client without a recorded connection is skipped: it has left the hub.
    /// </summary>
    private async Task SendToClientAsync(Guid clientId, WebMessageDTO webMessage, CancellationToken cancellationToken = default)
    {
        if (!_connections.TryGetValue(clientId, out var connection))
        {
            return;
        }

        await _hubContext.Clients.Client(connection.ConnectionId).SendAsync(ReceiveMessageMethod, webMessage, cancellationToken);
    }
}
