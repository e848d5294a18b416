/*
 * Gives SignalR the authenticated user's identity name as user id, or null if absent.
 */
using Microsoft.AspNetCore.SignalR;

namespace Selmerel.TransferServiceSkeleton.Services
{
    public class UserIdProvider : IUserIdProvider
    {
        public string GetUserId(HubConnectionContext connection)
        {
            return connection.User?.Identity?.Name;
        }
    }
}
