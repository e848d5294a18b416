/*
 * A web chat channel that maps each client ID to a connection ID and a user ID, accepts inbound
 * web messages per client, and sends reports and graphs with optional dashboard metadata.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;

namespace Selmerel.DataContracts.Interfaces;

/// <summary>
/// Represents a web chat manager responsible for managing connections with
/// connected clients.
/// </summary>
public interface IWebChatManager : ICommunicationChannel
{
    Task AddConnectionAsync(Guid clientId, string connectionId, string userId);
    Task RemoveConnectionAsync(Guid clientId, string connectionId);
    /// <summary>
    /// The result is a nullable tuple, so callers have to handle a client that has no entry.
    /// </summary>
    Task<(string ConnectionId, string UserId)?> GetConnectionAsync(Guid clientId);
    Task MessageReceivedAsync(Guid clientId, WebMessageDTO webMessage);
    Task SendReportMessageAsync(AiAgentReport message, DashboardItemMetadata dashboardItemMetadata = null);
    Task SendGraphMessageAsync(AiAgentGraph message, DashboardItemMetadata dashboardItemMetadata = null);
}
