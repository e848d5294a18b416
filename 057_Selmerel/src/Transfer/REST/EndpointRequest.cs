using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Http;

namespace Selmerel.Transfer.REST
{
    /// <summary>
    /// Represents an incoming request.
    /// </summary>
    public class EndpointRequest : EndpointRequestBase, IHasHttpContext
    {
        /// <summary>
        /// Gets or sets the HTTP context.
        /// </summary>
        /// <value>The HTTP context of the incoming request</value>
        [XmlIgnore]
        public HttpContext HttpContext { get; set; }

        /// <summary>
        /// Gets or sets the runtime information about the endpoint.
        /// </summary>
        [XmlIgnore]
        public EndpointRuntimeInfo EndpointInfo { get; private set; }

        /// <summary>
        /// Gets or sets the incoming request.
        /// </summary>
        [XmlIgnore]
        public RecordObject RequestRecord { get; private set; }

        /// <summary>
        /// Gets or sets the cancellation token.
        /// </summary>
        [XmlIgnore]
        public CancellationToken CancellationToken { get; private set; }

        /// <summary>
        /// Initialises a new instance of the EndpointRequest class.
        /// </summary>
        public EndpointRequest()
        {

        }

        /// <summary>
        /// Initialises a new instance of the EndpointRequest class.
        /// </summary>
        /// <param name="info">Prefix details</param>
        /// <param name="context">HTTP context.</param>
        /// <param name="user">The user making the request.</param>
        public EndpointRequest(PreProcessorContext info, HttpContext context, User user)
        {
            // The context is dereferenced here, so this constructor requires a non-null context
            // even though the helper methods below guard against null.
            HttpContext = context;
            CancellationToken = context.RequestAborted;

            // Service name must be resolved before the resource, and the resource before the path,
            // because each step takes the previous result as input.
            IsAsync = info.IsAsyncRequest;
            ServiceName = info.GetServiceName(context);
            Resource = info.GetResource(context, ServiceName);
            Path = info.GetPath(Resource);

            // Headers are read before the basic info because they come straight from the context
            // and no other step depends on them.
            SetRequestHeaders();
            SetBasicInfo();
            SetAdvancedInfo();

            CurrentUser = user;
            // The body is read after the user is set, and the query string must already be set by
            // SetBasicInfo before BuildQueryParameters parses it.
            ReadBody();
            BuildQueryParameters();
        }

        private void SetBasicInfo()
        {
            if (HttpContext == null)
                return;

            // Method is assigned twice in this block; the second assignment has no further effect.
            Method = HttpContext.Request.Method;
            QueryString = HttpContext.Request.QueryString.Value;
            RequestContentType = HttpContext.Request.ContentType;
            Url = HttpContext.Request.Path;
            Method = HttpContext.Request.Method;
            Time = DateTime.Now;
            // RemoteIpAddress can be null on some transports, in which case ToString throws here.
            IPAddress = HttpContext.Connection.RemoteIpAddress.ToString();
            ApplicationName = HttpContext.Request.Headers["User-Agent"];
            UserName = HttpContext.User?.Identity?.Name;
        }

        private void SetAdvancedInfo()
        {
            if (HttpContext == null)
                return;

            Accept = HttpContext.Request.Headers["Accept"];
            ContentLength = GetContentLength();
            IsHttps = HttpContext.Request.IsHttps;
            Connection = HttpContext.Request.Headers["Connection"];

            Scheme = HttpContext.Request.Scheme;
            Protocol = HttpContext.Request.Protocol;
            RemotePort = HttpContext.Connection.RemotePort;
            LocalPort = HttpContext.Connection.LocalPort;
            LocalIPAddress = HttpContext.Connection.LocalIpAddress.ToString();
        }

        private long GetContentLength()
        {
            // A missing Content-Length header is recorded as zero, so zero means either an empty
            // body or an unknown length.
            return HttpContext.Request.ContentLength ?? 0;
        }

        private void SetRequestHeaders()
        {
            // Each header is added as one name with its combined values, so a repeated header
            // yields one entry and not several.
            HttpContext.Request.Headers.ForEach(kv => RequestHeaders.Add(new NameValue(kv.Key, kv.Value)));
        }

        public void BuildQueryParameters()
        {
            QueryParams = new QueryParameters(QueryString);
            CallbackUrl = QueryParams.GetValueSafe("callbackUrl");
            // The cursor is resolved against the request ID, so RequestId must be assigned before
            // this call.
            PageId = QueryParams.GetCursor(RequestId);
        }

        public void ReadBody()
        {
            if (HttpContext.Request?.Body == null)
                return;

            // The body is read synchronously by blocking on the async read. The reader is not
            // disposed, so the request stream stays open.
            var rtask = new StreamReader(HttpContext.Request.Body).ReadToEndAsync();
            rtask.Wait();
            RequestData = rtask.Result;
        }

        /// <summary>
        /// A null route leaves EndpointInfo unset, and later tracing then skips this request.
        /// </summary>
        public void SetEndpointInfo(RouteInfo<EndpointRuntimeInfo> routeInfo)
        {
            if (routeInfo == null)
                return;

            // The async flag selects which runtime info the route returns, so IsAsync must be set
            // first.
            EndpointInfo = routeInfo.GetRuntimeInfo(IsAsync);

            UrlParameters.AddRange(routeInfo.UrlParameters);
            // The request record is built only after the URL parameters are copied, because it may
            // read them from this request.
            RequestRecord = EndpointInfo?.GetRequestRecord(this);
        }

        public bool IsPaginated()
        {
            // False when no endpoint info has been resolved.
            return EndpointInfo is
            {
                IsPaginated: true
            };
        }

        /// <summary>
        /// Represents a method that will handle the agent completed request.
        /// </summary>
        public event EventHandler<EndpointAgentCompletionArgs> AgentCompleted;

        /// <summary>
        /// Represents a method that will handle the agent timeout.
        /// </summary>
        public event EventHandler AgentTimeout;

        /// <summary>
        /// Represents a method that will handle the request completion.
        /// </summary>
        public event EventHandler<EndpointRequestCompletionArgs> Completed;

        /// <summary>
        /// Gets or sets task completion source.
        /// </summary>
        [XmlIgnore]
        public dynamic TaskCompletionSource { get; set; }

        /// <summary>
        /// Raises the <see cref="Completed"/> event.
        /// </summary>
        /// <param name="response">The endpoint response.</param>
        public void RaiseCompleted(EndpointResponse response)
        {
            Completed?.Invoke(this, new EndpointRequestCompletionArgs(this, response));
        }

        /// <summary>
        /// Raises the <see cref="AgentCompleted"/> event.
        /// </summary>
        /// <param name="epResult">The async endpoint result.</param>
        public void RaiseAgentCompleted(AsyncEndpointResult epResult)
        {
           
            // When no handler is subscribed, the agent result is dropped silently.
            AgentCompleted?.Invoke(this, new EndpointAgentCompletionArgs(this, epResult));
        }

        /// <summary>
        /// Raises the <see cref="AgentTimeout"/> event.
        /// </summary>
        public void RaiseTimeout()
        {
            AgentTimeout?.Invoke(this, EventArgs.Empty);
        }
    }
}
