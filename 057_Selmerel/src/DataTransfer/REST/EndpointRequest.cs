/*
 * Wraps one incoming call to a published endpoint. It copies service, resource, path, headers,
 * connection details, body and query parameters from a SerializableHttpContext into the base
 * request fields. SetEndpointInfo later attaches the route's runtime info and builds the request
 * record. Handlers are notified through three events: normal completion, asynchronous agent
 * completion and timeout. Members marked XmlIgnore are left out when the request is
 * XML-serialized.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST
{
    public class EndpointRequest  : EndpointRequestBase, IHasSerializableHttpContext
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one leaves every field
        /// unset.
        /// </summary>
        public EndpointRequest() { }

        /// <summary>
        /// The order matters. Resource needs ServiceName and Path needs Resource.
        /// BuildQueryParameters reads the QueryString that SetBasicInfo fills, so it must run after
        /// it.
        /// </summary>
        public EndpointRequest(PreprocessorContext info, SerializableHttpContext context, User user)
        {
            SerializableHttpContext = context;
            IsAsync = info.IsAsyncRequest;
            ServiceName = info.GetServiceName(context);
            Resource = info.GetResource(context, ServiceName);
            Path = info.GetPath(Resource);
            SetRequestHeaders();
            SetBasicInfo();
            SetAdvancedInfo();

            CurrentUser = user;

            ReadBody();
            BuildQueryParameters();
        }

        [XmlIgnore] public EndpointRuntimeInfo EndpointInfo { get; private set; }
        [XmlIgnore] public RecordObject RequestRecord { get; private set; }
        [XmlIgnore] public CancellationToken CancellationToken { get; }
        [XmlIgnore] public object TaskCompletionSource { get; set; }
        [XmlIgnore] public SerializableHttpContext SerializableHttpContext { get; set; }
        [XmlIgnore] public IServerComponentHost Host { get; set; }

        public event EventHandler<EndpointAgentCompletionArgs> AgentCompleted;
        public event EventHandler AgentTimeout;
        public event EventHandler<EndpointRequestCompletionArgs> Completed;

        private void SetBasicInfo()
        {
            if (SerializableHttpContext == null)
                return;

            Method = SerializableHttpContext.Request.Method;
            QueryString = SerializableHttpContext.Request.QueryString;
            RequestContentType = SerializableHttpContext.Request.ContentType;
            Url = SerializableHttpContext.Request.Path;
            Method = SerializableHttpContext.Request.Method;
            // The timestamp uses local server time, not UTC.
            Time = System.DateTime.Now;
            IPAddress = SerializableHttpContext.Connection.RemoteIpAddress.ToString();
            ApplicationName = GetHeaderWithName("User-Agent");
            UserName = SerializableHttpContext.UserName;
            HostName = SerializableHttpContext.HostName;
            CompleteEndPointUrl = SerializableHttpContext.Request.EncodedUrl;
        }

        /// <summary>
        /// Returns an empty string when the context, the request or the header is absent. The "is
        /// true" test turns a null from the null-conditional chain into false.
        /// </summary>
        private string GetHeaderWithName(string headerName)
            => SerializableHttpContext?.Request?.Headers.TryGetValue(headerName, out var retVal) is true
               ? retVal
               : string.Empty;

        private void SetAdvancedInfo()
        {
            if (SerializableHttpContext == null)
                return;

            Accept = GetHeaderWithName("Accept");
            ContentLength = GetContentLength();
            IsHttps = SerializableHttpContext.Request.IsHttps;
            // Checking the key first leaves Connection unchanged when the header is missing.
            if (SerializableHttpContext.Request.Headers.ContainsKey("Connection"))
                Connection = SerializableHttpContext.Request.Headers["Connection"];

            Scheme = SerializableHttpContext.Request.Scheme;
            Protocol = SerializableHttpContext.Request.Protocol;
            RemotePort = SerializableHttpContext.Connection.RemotePort;
            LocalPort = SerializableHttpContext.Connection.LocalPort;
            LocalIPAddress = SerializableHttpContext.Connection.LocalIpAddress.ToString();
        }

        /// <summary>
        /// A missing context or a null ContentLength gives 0.
        /// </summary>
        private long GetContentLength() => SerializableHttpContext?.Request.ContentLength is { } contentLength
                                               ? contentLength
                                               : 0;

        private void SetRequestHeaders()
        {
            // Appends one NameValue per header to RequestHeaders, without clearing what the list
            // already holds.
            SerializableHttpContext.Request.Headers.ForEach(kv => RequestHeaders.Add(new NameValue(kv.Key, kv.Value)));
        }

        /// <summary>
        /// Public, so it can be run again after QueryString changes. CallbackUrl comes from the
        /// callbackUrl query value, and PageId comes from a cursor looked up with RequestId.
        /// </summary>
        public void BuildQueryParameters()
        {
            QueryParams = new QueryParameters(QueryString);
            CallbackUrl = QueryParams.GetValueSafe("callbackUrl");
            PageId = QueryParams.GetCursor(RequestId);
        }

        public void ReadBody()
        {
            // Form posts and requests without request data keep an unset body.
            if (!CanReadBody())
                return;

            RequestData = SerializableHttpContext.Request.RequestData;
            // Encoding.Default depends on the runtime, so the byte form can differ between
            // platforms for non-ASCII text.
            RequestDataBytes = Encoding.Default.GetBytes(RequestData);
        }

        private bool CanReadBody() =>
            SerializableHttpContext.Request?.RequestData != null
            && !SerializableHttpContext.Request.HasFormContentType;

        public void SetEndpointInfo(RouteInfo<EndpointRuntimeInfo> routeInfo)
        {
            // A null route leaves EndpointInfo, UrlParameters and RequestRecord unchanged.
            if (routeInfo == null)
                return;

            // IsAsync selects which runtime info the route returns. RequestRecord stays null if
            // that info is null.
            EndpointInfo = routeInfo.GetRuntimeInfo(IsAsync);
            UrlParameters.AddRange(routeInfo.UrlParameters);
            RequestRecord = EndpointInfo?.GetRequestRecord(this);
        }

        public bool IsPaginated()
            => EndpointInfo is { IsPaginated: true };

        public void RaiseCompleted(EndpointResponse response)
            => Completed?.Invoke(this, new EndpointRequestCompletionArgs(this, response));

        public void RaiseAgentCompleted(AsyncEndpointResult epResult)
            => AgentCompleted?.Invoke(this, new EndpointAgentCompletionArgs(this, epResult));

        public void RaiseTimeout()
            => AgentTimeout?.Invoke(this, new System.EventArgs());
    }
}
