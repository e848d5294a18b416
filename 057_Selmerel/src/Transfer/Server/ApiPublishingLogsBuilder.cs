/*
 * Captures an incoming request served by a published endpoint and maps it to an API log record
 * marked Incoming. SavePublishingLog stores the response log and skips requests whose context
 * hides logging. It then resolves the endpoint request, copies the response headers, computes the
 * duration and passes control to the base save. BuildObject reads all of those fields, so it
 * relies on that save path having run first.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using RestSharp;
using Parameter = RestSharp.Parameter;

namespace Selmerel.Transfer.Server
{
    public class ApiPublishingLogsBuilder : LogsBuilderBase
    {
        private ResponseLog ResponseLog;
        private EndpointRequest _endpointRequest;
        /// <summary>
        /// This list is filled by SetResponseHeaders, which appends without clearing it.
        /// </summary>
        private List<NameValue> ResponseHeaders;
        
        public ApiPublishingLogsBuilder(IServerComponentHost host, DateTime? requestTime)
            : base(host, requestTime, null)
        {
            ResponseHeaders = new List<NameValue>();
        }

        public void SavePublishingLog(PreprocessorContext info, SerializableHttpContext httpContext, ResponseLog respLog)
        {
            ResponseLog = respLog;
            ValidateAndSave(info, httpContext);
        }

        private void ValidateAndSave(PreprocessorContext info, SerializableHttpContext context)
        {
            var isValidRequestInfo = IsValidRequestInfo(info);

            // A request whose context hides its log stops here, so nothing is resolved or saved.
            if (!isValidRequestInfo) return;
            _endpointRequest = GetEndpointRequest(Host, info, context);

            SaveApiLogData(context);
        }

        private void SaveApiLogData(SerializableHttpContext httpContext)
        {
            // The request time is taken from the endpoint request, replacing whatever RequestTime
            // held before.
            RequestTime = _endpointRequest.Time;
            SetResponseHeaders(httpContext.Response.Headers);
            DurationMs = GetDuration();
            SaveApiLogData();
        }

        private void SetResponseHeaders(Dictionary<string, string> responseHeaders)
        {
            responseHeaders.ForEach(kv =>
            {
                ResponseHeaders.Add(new NameValue(kv.Key, kv.Value));
            });
        }

        private EndpointRequest GetEndpointRequest(IServerComponentHost host, PreprocessorContext info, SerializableHttpContext context)
        {
            // Requests with a context reuse the endpoint request already on it. Context-less
            // requests build a new one from the preprocessor context and the HTTP context.
            if (!info.IsContextLess)
                return SaveWithContext(info);

            return new EndpointRequest(info, context, null);
        }

        private EndpointRequest SaveWithContext(PreprocessorContext info)
        {
            if (info.HideLog())
                return null;

            return info.EndpointRequest;
        }

        private bool IsValidRequestInfo(PreprocessorContext info)
        {
            // Context-less requests are always logged; other requests are logged only when their
            // context does not hide the log.
            return info.IsContextLess || !info.HideLog();
        }

        public override ApiClientLogItem BuildObject()
        {
            // Absent values fall back to defaults: body and request header sizes to "0", content
            // types to application/json, and the client IP to 0.0.0.0.
            var item = new ApiClientLogItem
            {
                Host = _endpointRequest.HostName,
                Method = _endpointRequest.Method,
                Protocol = _endpointRequest.Scheme?.ToUpper(),
                Resource = _endpointRequest.Path,
                Url = _endpointRequest.CompleteEndPointUrl,
                CreateDtTm = DateTime.UtcNow,
                RemoteIp = _endpointRequest.IPAddress,
                BodySize = GetBodySize(_endpointRequest) ?? "0",
                RequestHeaderSize = GetRequestHeaderSize(_endpointRequest) ?? "0",
                RequestContentType = _endpointRequest.RequestContentType ?? "application/json",
                RequestTime = RequestTime,
                RequestHeadersSerialized = SerializeHttpHeaders(_endpointRequest.RequestHeaders),
                ClientIp = _endpointRequest.LocalIPAddress ?? "0.0.0.0",
                ErrorInfo = ResponseLog.Error,
                ServerName = Host.Name,
                CallBackUrl = _endpointRequest.CallbackUrl,
                Status = GetStatusCode(ResponseLog.HttpCode),
                DurationMilliSeconds = DurationMs ?? 0,
                ResponseContentType = ResponseLog.ContentType ?? "application/json",
                ProtocolVersion = GetProtocolVersion(_endpointRequest.Protocol),
                ResponseHeaderSize = GetResponseHeaderSize(ResponseHeaders),
                ContentSize = GetResponseContentSize(),
                ResponseReceivedAt = ResponseTime,
                ResponseHeadersSerialized = SerializeHttpHeaders(ResponseHeaders),
                ResponseContent = ResponseLog.Content?.Trim(),
                LogType = ApiLogType.Incoming,
            };

            return item;
        }

        private double? GetDuration()
        {
            // Measures elapsed clock time since the request; a request at 10:00:00.000 saved at
            // 10:00:01.250 gives 1250.
            return (DateTime.Now - _endpointRequest.Time).TotalMilliseconds;
        }

        /// <summary>
        /// Uses the length reported on the response log rather than measuring the content.
        /// </summary>
        private string GetResponseContentSize() => SizeWithChar(ResponseLog.ContentLength);

        private string GetResponseHeaderSize(List<NameValue> response)
        {
            var responseLength = response.ToString()?.Length;
            return SizeWithChar(responseLength);
        }

        private string SerializeHttpHeaders(List<NameValue> headers)
        {
            var restSharpParams = new List<Parameter>();
            
            // Headers are turned into RestSharp header parameters so that the base
            // SerializeHeaders formats them the same way as in outgoing logs.
            headers.ForEach(header =>
            {
                restSharpParams.Add(new HeaderParameter(header.Name, header.Value));
            });
            return SerializeHeaders(restSharpParams);
        }

        private string GetRequestHeaderSize(EndpointRequest request)
        {
            var headersLength = request.RequestHeaders?.ToString()?.Length;
            return SizeWithChar(headersLength);
        }

        private string GetBodySize(EndpointRequest request)
        {
            // A null request or a null body passes a null length on to SizeWithChar.
            var bodyLength = request?.RequestData?.Length;
            return SizeWithChar(bodyLength);
        }

        private string GetProtocolVersion(string protocol)
        {
            // "HTTP/1.1" yields "1.1", and a value without a slash is returned unchanged.
            if (!protocol.Contains('/')) return protocol;
            return protocol.Split("/")[1];
        }
    }
}
