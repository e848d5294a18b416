/*
 * Wraps one ASP.NET Core request for a REST service call. The constructor copies the method, path,
 * query, headers, client IP and user agent from the HttpContext, and ReadBody loads the body text.
 * A caller blocked on the shared EventWaitHandle is released once WriteResponse or
 * WriteUnauthorizedResponse has set the status and written the body. GetEventInfo reports timing,
 * status and content type for the request.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using ResponseMetaHandler = Selmerel.DataTransfer.REST.ResponseMetaHandler;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.AspNetCore.Http;
using System.Xml.Serialization;

namespace Selmerel.Transfer.REST
{
    public class HttpServiceContext : IServiceContext, IHasHttpContext
    {
        const string HeaderUserAgent = "User-Agent";
        private RecordObject ResponseObject;
        private string _ResponseText, _ResponseContentType;
        private readonly EventWaitHandle Ewh;

        /// <summary>
        /// The response record is navigated by position: Referenced[0] of the response is the
        /// output, and within the output Referenced[0] is the response info, [1] the body and [2]
        /// the headers. Any missing level yields null.
        /// </summary>
        private RecordObject OutputObject => ResponseObject?.Referenced?.Length > 0
            ? ResponseObject?.Referenced[0] as RecordObject
            : null;

        private RecordObject ResponseInfo => OutputObject?.Referenced?.Length > 0
            ? OutputObject?.Referenced[0] as RecordObject
            : null;

        private RecordObject Headers => OutputObject?.Referenced.Length > 2
            ? OutputObject?.Referenced[2] as RecordObject
            : null;

        private RecordObject ResponseBody => OutputObject?.Referenced?.Length > 1
            ? OutputObject?.Referenced[1] as RecordObject
            : null;

        /// <summary>
        /// The text and content type are computed from the response info on first use and then
        /// kept, so later changes to the response record are not reflected.
        /// </summary>
        private string ResponseText => _ResponseText ?? (_ResponseText = GetResponseContent());
        private string ResponseContentType => _ResponseContentType ?? (_ResponseContentType = GetResponseContentType());

        private string UnauthorizedResponseText => "Unauthorized";

        public long RequestId { get; set; }
        public string Accepts { get; set; }
        public Guid CallBackID { get; set; }
        public string CallbackUrl { get; set; }
        public string RequestContentType { get; set; }

        public string Method { get; set; }
        public string RequestData { get; set; }
        public string Resource { get; set; }
        public string QueryString { get; set; }
        public string Url { get; set; }
        public string UserName { get; set; }

        [XmlIgnore]
        public HttpContext HttpContext { get; set; }

        public List<(string, string)> RequestHeaders { get; set; } = new();

        public List<(string, string)> UrlParameters { get; set; } = new List<(string, string)>();

        public DateTime Time { get; set; }
        public string IPAddress { get; set; }
        public string ApplicationName { get; set; }

        public bool IsAuthenticated => HttpContext?.User?.Identity?.IsAuthenticated ?? false;

        public HttpServiceContext(HttpContext httpContext, EventWaitHandle eventWaitHandle)
        {
            HttpContext = httpContext;
            SetRequestHeaders();
            Method = HttpContext.Request.Method;
            SetResourceAndQueryString();
            RequestContentType = HttpContext.Request.ContentType;
            Url = HttpContext.Request.Path;
            Method = HttpContext.Request.Method;
            Time = DateTime.Now;
            IPAddress = HttpContext.Connection.RemoteIpAddress.ToString();
            ApplicationName = HttpContext.Request.Headers[HeaderUserAgent];
            Ewh = eventWaitHandle;
        }

        private void SetRequestHeaders()
        {
            // Each header key becomes one tuple; a header with several values becomes one
            // comma-joined string through the StringValues conversion.
            HttpContext.Request.Headers.ForEach(kv => RequestHeaders.Add((kv.Key, kv.Value))); 
        }

        private void SetResourceAndQueryString()
        {
            Resource = HttpContext.Request.Path;
            QueryString = HttpContext.Request.QueryString.Value;
        }

        public System.Collections.Generic.Dictionary<string, string> GetQueryParameters()
        {
            // QueryString.Value includes the leading '?', so "?a=1&b=2" splits into an empty part
            // and "a=1&b=2", and only the latter is parsed; an empty query parses an empty string.
            var splits = QueryString.Split('?');
            return RestApiHelper.ParseQueryParameters(splits.Length > 1 ? splits[1] : string.Empty);
        }

        public void ReadBody()
        {
            if (HttpContext?.Request?.Body == null) return;
            // The body stream is read to the end synchronously by waiting on the task; without a
            // body, RequestData keeps its previous value.
            var task = new StreamReader(HttpContext.Request.Body).ReadToEndAsync();
            task.Wait();
            RequestData = task.Result;
        }

        /// <summary>
        /// Leaves Ewh unset, so WriteResponse and WriteUnauthorizedResponse need an instance made
        /// by the other constructor.
        /// </summary>
        public HttpServiceContext()
        {

        }

        public void WriteResponse(RecordObject record)
        {
            // The record must be stored first, because the status, content type, headers and body
            // are all derived from it. The status and headers are set before the body is written,
            // and the waiting thread is released last.
            ResponseObject = record;
            SetResponseInfo();
            SendResponse();
            ReleaseThread();
        }

        public void WriteUnauthorizedResponse()
        {
            SetUnauthorizedResponseInfo();
            SendErrorResponse();
            ReleaseThread();
        }

        /// <summary>
        /// Duration is the number of milliseconds since the request was received, for example 250
        /// for a request that arrived a quarter second earlier. The status comes from the response
        /// info, and the content type is the cached one.
        /// </summary>
        public RtEventInfo GetEventInfo(ErrorInfo errorInfo)
        {
            RtEventInfo eventInfo = new RtEventInfo()
            {
                EventId = this.RequestId,
                Date = DateTime.Now,
                Duration = (long)(DateTime.Now - Time).TotalMilliseconds,
                ErrorInfo = errorInfo,
                Method = Method,
                Url = Url,
                IP = IPAddress,
                ContentType = ResponseContentType,
                Status = ResponseMetaHandler.GetHttpStatusCode(ResponseInfo).ToString()
            };

            return eventInfo;
        }

        private void SetResponseInfo()
        {
            HttpContext.Response.ContentType = ResponseMetaHandler.GetResponseContentType(ResponseInfo);
            HttpContext.Response.StatusCode = (int)ResponseMetaHandler.GetHttpStatusCode(ResponseInfo);
            SetHeaders();
        }

        private void SetUnauthorizedResponseInfo()
        {
            // Uses the cached response content type rather than a fixed one, together with status
            // 401.
            HttpContext.Response.ContentType = ResponseContentType;
            HttpContext.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
        }

        private void SetHeaders()
        {
            Headers?.NameValues?
                .ForEach(kv => HttpContext.Response.Headers.Add(kv?.Key, kv?.Value?.ToString()));
        }

        private void ReleaseThread()
        {
            Ewh.Set();
        }

        private void SendErrorResponse()
        {
            // The content length is the character count of "Unauthorized", which is 12.
            HttpContext.Response.ContentLength = UnauthorizedResponseText.Length;
            HttpContext.Response.WriteAsync(UnauthorizedResponseText);
        }

        private void SendResponse()
        {
            // The content length is the text's character count, or 0 when the response info gives
            // no text.
            HttpContext.Response.ContentLength = ResponseText?.Length ?? 0;
            HttpContext.Response.WriteAsync(ResponseText);
        }

        public void SetUrlParameters(System.Collections.Generic.Dictionary<string, string> parameters)
        { 
            // Entries are appended rather than replaced, so calling this twice keeps both sets.
            foreach (var p in parameters)
            {
                this.UrlParameters.Add((p.Key, p.Value));
            }
        }

        string GetResponseContentType()
        {
            return ResponseMetaHandler.GetResponseContentType(ResponseInfo);
        }

        string GetResponseContent()
        {
            return ResponseMetaHandler.GetStringContent(ResponseInfo);
        }
    }
}
