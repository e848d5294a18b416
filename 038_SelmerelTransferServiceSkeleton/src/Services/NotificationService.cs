/*
 * Pushes job notifications over SignalR to the user of the current HTTP request. The user name is
 * read once, when the service is built. JobId and JobName are meant to be set by the caller before
 * anything is sent.
 */
using Microsoft.AspNetCore.SignalR;

namespace Selmerel.TransferServiceSkeleton.Services
{
    public class NotificationService
    {
        private IHubContext<NotificationHub> _hubContext;
        private string UserName { get; set; }

        public string JobId { get; set; }
        public string JobName { get; set; }        

        public NotificationService(IHubContext<NotificationHub> hubContext, IHttpContextAccessor contextAccessor)
        {
            _hubContext = hubContext;
            // This is null when there is no HTTP context or no authenticated identity.
            UserName = contextAccessor.HttpContext?.User.Identity?.Name;
        }

        public Task SendNotificationToUser<T>(T obj)
        {
            // Nothing is sent unless both the user name and JobId are non-blank. Clients receive
            // "ReceiveNotification" with JobId, JobName and the payload.
            if(!string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(JobId))
                return _hubContext.Clients.User(UserName).SendAsync("ReceiveNotification", JobId, JobName, obj);
            return Task.CompletedTask;
        }     
    }
}
