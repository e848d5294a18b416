/*
 * Gathers a live HttpContext into serializable parts: request snapshot, connection addresses,
 * response headers, user name, host name, authentication flag and claims. HttpRequestQueueMessage
 * carries it as its payload.
 */
using Microsoft.AspNetCore.Http;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class SerializableHttpContext
    {
        public SerializableHttpContext()
        {
        }

        public SerializableHttpContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            Request = new RestRequestContext(context);
            Connection = new ConnectionInfoContext(context);
            UserName = context.User?.Identity?.Name;
            HostName = context.Request.Host.Host;
            Response = new RestResponseContext(context);
            // A missing user or identity counts as not authenticated.
            IsAuthenticated = context.User?.Identity?.IsAuthenticated ?? false;
            // Null when there is no User; otherwise one UserClaim per claim, keeping only the type
            // and value.
            UserClaims = context.User?.Claims.Select(i => new UserClaim { Type = i.Type, Value = i.Value })
                .ToArray();
        }

        public RestRequestContext Request { get; set; }
        public ConnectionInfoContext Connection { get; set; }
        public string UserName { get; set; }
        public string HostName { get; set; }
        public RestResponseContext Response { get; set; }

        public bool IsAuthenticated { get; set; }
        public UserClaim[] UserClaims { get; set; }
    }
}
