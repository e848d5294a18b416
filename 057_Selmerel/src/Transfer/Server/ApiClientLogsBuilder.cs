/*
 * Captures an outgoing RestSharp call and turns it into an API log record marked Outgoing.
 * SaveApiLogs stores the REST context and request in fields and hands off to the base save.
 * BuildObject later reads those fields to map host, URL, headers, sizes, status, timing and
 * response content. Sizes are measured as the length of the JSON produced by one Newtonsoft
 * serializer and then passed to SizeWithChar.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace Selmerel.Transfer.Server
{
    public class ApiClientLogsBuilder : LogsBuilderBase
    {
        /// <summary>
        /// These are set by SaveApiLogs, and BuildObject reads them, so they must be assigned
        /// before any build.
        /// </summary>
        private RestApiContext _ApiContext;
        private RestRequest _Request;
        private JsonNetSerializer _Serializer;

        public ApiClientLogsBuilder(IServerComponentHost host, DateTime requestTime, DateTime responseTime, double? durationMs) : base(host, requestTime, responseTime, durationMs)
        {
            _Serializer = new JsonNetSerializer();
        }

        public void SaveApiLogs(RestApiContext apiContext, RestRequest request)
        {
            _ApiContext = apiContext;
            _Request = request;
            SaveApiLogData();
        }

        public override ApiClientLogItem BuildObject( )
        {
            // When ApiClientLogsQueue drains this builder it calls this method, so the DNS lookup
            // and serialization below run at drain time. If this method throws, for example on
            // null response Content, the queue drops just this record.
            var restClient = _ApiContext.RestClient;
            var responseContent  = _ApiContext.ResponseContent;
            
            // Missing request and response content types default to application/json, and missing
            // header and content sizes default to "0". A null status description falls back to the
            // BadRequest description.
            var item = new ApiClientLogItem
            {
                Host = restClient.Options.BaseUrl.Host,
                Method = _Request.Method.GetDescription(),
                Resource = _Request.Resource,
                Url = $"{restClient.Options.BaseUrl}{_ApiContext.ResolvedResource}",
                CreateDtTm = DateTime.UtcNow,
                Protocol = restClient.Options.BaseUrl.Scheme.ToUpper(),
                RemoteIp = GetRemoteIp(restClient),
                BodySize = GetBodySize(_Request),
                RequestHeaderSize = GetRequestHeaderSize(_Request),
                RequestContentType = _ApiContext.ItemData.InputContentType ?? "application/json",
                RequestTime = RequestTime,
                RequestHeadersSerialized = SerializeHeaders(_Request.Parameters.ToList()),
                ClientIp = GetClientIp(),
                ErrorInfo = responseContent.ErrorMessage?.GetXml() ?? null,
                ServerName = responseContent.ServerName ?? null,
                CallBackUrl = responseContent.RedirectUrl ?? null,
                
                Status = GetStatusDescriptionWithCode(_ApiContext.ResponseContent.StatusCode) ??
                         GetStatusDescriptionWithCode(System.Net.HttpStatusCode.BadRequest),
                        
                DurationMilliSeconds = DurationMs ?? 0,

                ResponseContentType = responseContent.ContentType ?? "application/json",
                ProtocolVersion = responseContent.ProtocolVersion?.ToString() ?? null,
                
                ResponseHeaderSize = GetResponseHeaderSize(responseContent) ?? "0",
                ContentSize = GetResponseContentSize(responseContent) ?? "0",
                ResponseReceivedAt = ResponseTime,
                ResponseHeadersSerialized = SerializeHeaders(responseContent.Headers.ToList()),
                ResponseContent = responseContent.Content.Trim(),
                LogType = ApiLogType.Outgoing,
            };

            return item;
        }

        private string GetRemoteIp(RestClient request)
        {
            try
            {
                // Resolves the base URL host and takes the first address; any failure, including
                // an empty address list, yields null rather than failing the record.
                return System.Net.Dns.GetHostAddresses(request.Options.BaseUrl.Host)[0].ToString();

            }
            catch (Exception e)
            {
                return null;
            }
        }

        private string GetBodySize(RestRequest request)
        {
            // Only body parameters are counted, and the size is the character length of their JSON
            // array rather than the raw payload bytes.
            var bodyParams = request.Parameters.Select(p => p)
                .Where(p => p.Type == ParameterType.RequestBody);

            return SizeWithChar(_Serializer.Serialize(bodyParams).Length);
        }

        private string GetRequestHeaderSize(RestRequest request)
        {
            var headers = request.Parameters.Select(p => p).Where(p=> p.Type == ParameterType.HttpHeader);
            return SizeWithChar(_Serializer.Serialize(headers).Length);
        }

        private string GetResponseHeaderSize(Selmerel.DataTransfer.REST.ResponseContent response)
        {
            // Response headers are filtered by parameter type in the same way as request headers.
            var responses = response.Headers.Select(p => p).Where(p => p.Type == ParameterType.HttpHeader);
            return SizeWithChar(_Serializer.Serialize(responses).Length);
        }

        private string GetResponseContentSize(Selmerel.DataTransfer.REST.ResponseContent response)
        {
            // The content string is JSON-encoded first, so quotes and escapes count: content ab
            // becomes "ab", which has length 4.
            var contentResponse = _Serializer.Serialize(response.Content);
            return SizeWithChar(contentResponse.Length);
        }
    }
}
