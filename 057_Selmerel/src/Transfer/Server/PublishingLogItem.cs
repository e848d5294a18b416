/*
 * Builds one row for the Request log table from an endpoint request and its response log,
 * capturing status, addresses, content types, size, timing and the raw request and response
 * bodies. Every value is read once, at construction. The attributes map each property to a
 * persisted column.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
    [PersistableTable("Request")]
    public class PublishingLogItem : NamedBase
    {
        [PersistableColumn(DbType = CoreDbType.Text)]
        public string RequestId { get; set; }

        [PersistableColumn]
        public string ServerName { get; set; }
        [PersistableColumn]
        public string Status { get; set; }
        [PersistableColumn]
        public string ErrorInfo { get; set; }
        [PersistableColumn]
        public DateTime CreateDtTm { get; set; }
        [PersistableColumn]
        public string Method { get; set; }
        [PersistableColumn]
        public string Url { get; set; }
        [PersistableColumn]
        public string RequestIP { get; set; }
        [PersistableColumn]
        public string RequestContentType { get; set; }
        [PersistableColumn]
        public string ResponseContentType { get; set; }

        [PersistableColumn]
        public long ResponseSize { get; set; }
        [PersistableColumn]
        public DateTime RequestTime { get; set; }
        [PersistableColumn]
        public long DurationMilliSeconds { get; set; }
        [PersistableColumn]
        public string CallBackUrl { get; set; }
        [PersistableColumn]
        public string Request { get; set; }

        [PersistableColumn]
        public string Response { get; set; }

        public PublishingLogItem(EndpointRequest context, ResponseLog response)
        {
            BuildObject(context, response);
        }

        private void BuildObject(EndpointRequest context, ResponseLog response)
        {

            RequestId = context.RequestId.ToString();
            // ServerName is filled from the ambient TenantContext's tenant name.
            ServerName = TenantContext.TenantName;
            Status = response.HttpCode;
            ErrorInfo = response.Error;
            CreateDtTm = DateTime.UtcNow;
            Method = context.Method;
            // Resource and query string are joined with nothing in between. For example, "/orders"
            // and "?id=5" give "/orders?id=5".
            Url = context.Resource + context.QueryString;
            RequestIP = context.IPAddress;
            RequestContentType = context.RequestContentType;
            ResponseContentType = response.ContentType;
            // The size comes from the serialized HTTP context's response content length, not from
            // the length of response.Content.
            ResponseSize = context.SerializableHttpContext.Response.ContentLength;
            RequestTime = context.Time;
            DurationMilliSeconds = GetDuration(RequestTime);
            CallBackUrl = context.CallbackUrl;
            Request = context.RequestData;
            Response = response.Content;
        }

        /// <summary>
        /// Subtracts RequestTime from local DateTime.Now and truncates the result to whole
        /// milliseconds. For example, a request 1.8 ms old gives 1. CreateDtTm, by contrast, uses
        /// UtcNow.
        /// </summary>
        private static long GetDuration(DateTime requestTime)
        {
            return (long)(DateTime.Now - requestTime).TotalMilliseconds;
        }
    }
}
