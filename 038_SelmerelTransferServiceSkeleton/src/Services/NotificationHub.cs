/*
 * Hub type that typed hub contexts use to push notifications to clients.
 */
using Microsoft.AspNetCore.SignalR;

namespace Selmerel.TransferServiceSkeleton.Services
{
    public class NotificationHub : Hub
    {

    }
}
