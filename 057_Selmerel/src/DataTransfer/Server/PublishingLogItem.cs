/*
 * Holds one row of the persisted "Request" table, which records a REST request and its response.
 * The constructor fills every column from an EndpointRequest and a ResponseLog.
 * PublishingLogItemList and PublishingLogWriter read the public properties declared here by
 * reflection, to build table columns and insert parameters, so a property added here becomes a
 * column and a parameter.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.REST;

namespace Selmerel.DataTransfer.Server
{
    [PersistableTable("Request")]
    public class PublishingLogItem : NamedBase
    {
        /// <summary>
        /// Stored as a Char column and filled from the string form of context.RequestId.
        /// </summary>
        [PersistableColumn(DbType = CoreDbType.Char)]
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
            ServerName = JaldaLinContext.ServerName;
            Status = response.HttpCode;
            ErrorInfo = response.Error;
            // Set to UTC at build time, while RequestTime keeps whatever clock context.Time used.
            CreateDtTm = DateTime.UtcNow;
            Method = context.Method;
            // The resource and the query string are joined as they are, with no separator added.
            Url = context.Resource + context.QueryString;
            RequestIP = context.IPAddress;
            RequestContentType = context.RequestContentType;
            ResponseContentType = response.ContentType;
            // The Content-Length set on the HTTP response takes priority, and
            // ResponseLog.ContentLength is used only when it is null.
            ResponseSize = context.HttpContext.Response.ContentLength ?? response.ContentLength;
            RequestTime = context.Time;
            // The duration runs from the request time up to the moment this object is built.
            DurationMilliSeconds = GetDuration(RequestTime);
            CallBackUrl = context.CallbackUrl;
            Request = context.RequestData;
            Response = response.Content;
        }

        private static long GetDuration(DateTime requestTime)
        {
            // Measured against local DateTime.Now, so it is meaningful when requestTime is local;
            // the cast drops the fraction, so 1234.9 ms is stored as 1234.
            return (long)(DateTime.Now - requestTime).TotalMilliseconds;
        }
    }
}
