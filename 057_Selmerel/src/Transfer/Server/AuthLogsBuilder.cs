/*
 * Turns a captured authentication token exchange into an ApiClientLogItem for the API log queue.
 * SaveLogData stores the request and response in AuthData as HTTP message bytes through
 * HttpMessageSerializer. BuildObject later parses those bytes back into messages and reads every
 * log field from them. Timing comes from the base class, while error text, header JSON, remote IP
 * and masking go through AuthLogHelperFunctions. SaveLogData must run before BuildObject, because
 * BuildObject parses whatever bytes AuthData holds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Selmerel.Core;
using Newtonsoft.Json;
using RestSharp;
using HttpMethod = RestSharp.Method;

namespace Selmerel.Transfer.Server
{
    public class AuthLogsBuilder : LogsBuilderBase, IAuthLogBuilder
    {
        private HttpMessageSerializer Serializer;

        public AuthLogData AuthData { get; set; }


        AuthLogHelperFunctions Builder { get; set; }

        /// <summary>
        /// Passes a null host to the base, so the queue that SaveApiLogData creates is created with
        /// a null host.
        /// </summary>
        public AuthLogsBuilder(DateTime requestTime,DateTime responseTime,double? durationMs) : base(null, requestTime, responseTime,  durationMs)
        {
            AuthData = new AuthLogData();
            Serializer = new HttpMessageSerializer();
            Builder = new AuthLogHelperFunctions();
        }
        public void SaveLogData(HttpRequestMessage request, HttpResponseMessage tokenResponse)
        {
            // Runs before the Serialize calls, which clear the message headers; the deserializers
            // later add headers back from AuthData.RequestHeaders and ResponseHeaders.
            AuthData.SetHeaders(tokenResponse);
            AuthData.HttpRequestBytes = Serializer.Serialize(request);
            AuthData.HttpResponseBytes = Serializer.Serialize(tokenResponse);
        }

        public override ApiClientLogItem BuildObject()
        {
            // Both messages are rebuilt from the stored bytes, so calling BuildObject before
            // SaveLogData leaves null byte arrays, and ByteArrayContent throws on those.
            var request = Serializer.DeSerializeRequest(AuthData);
            var response = Serializer.DeSerializeResponse(AuthData);
            var item = new ApiClientLogItem
            {
                Host = request.RequestUri?.Host,
                Method = request.Method.Method.ToUpper(),
                Resource = request.RequestUri?.LocalPath,
                Url= request.RequestUri?.AbsoluteUri,
                CreateDtTm = DateTime.UtcNow,
                Protocol = request.RequestUri?.Scheme.ToUpper(),
                RemoteIp = GetRemoteIp(request.RequestUri),
                BodySize = GetBodySize(request),
                RequestHeaderSize = GetRequestHeaderSize(request),
                RequestContentType = GetContentType(request),
                RequestTime= RequestTime,
                RequestHeadersSerialized = SerializeHttpHeaders(request.Headers,request.Content?.Headers),
                ClientIp= GetClientIp() ?? "0.0.0.0",
                ErrorInfo= GetErrorInfo(response),
                ServerName = GetServerName(response.Headers),
                CallBackUrl = GetRedirectUrl(response.Headers),
                Status = GetStatusDescriptionWithCode(response.StatusCode) ?? GetStatusDescriptionWithCode(HttpStatusCode.BadRequest),
                DurationMilliSeconds = DurationMs.GetValueOrDefault(),
                ResponseContentType = GetResponseContentType(response),
                ProtocolVersion = response.Version?.ToString(),
                ResponseHeaderSize = GetResponseHeaderSize(response),
                ContentSize= GetResponseContentSize(response),
                ResponseReceivedAt = ResponseTime,
                ResponseHeadersSerialized = SerializeHttpHeaders(response.Headers,response.Content?.Headers),
                ResponseContent = GetResponse(response).Trim(),
                LogType = ApiLogType.Authentication
            };

            return item;
        }

        private string GetResponseContentType(HttpResponseMessage response)
        {
            return response.Content?.Headers?.ContentType?.MediaType ?? "application/json";
        }

        private string GetContentType(HttpRequestMessage request)
        {
            return request.Content?.Headers?.ContentType?.MediaType ?? "application/json";
        }

        private string GetErrorInfo(HttpResponseMessage response)
        {
            // Appends every X-Error value and then every X-Error-Code value to the helper text,
            // with no separator between the three parts. Several values of one header are joined
            // by newlines, so X-Error values "a" and "b" give "a\nb". An absent header adds
            // nothing.
            var errorInfo = Builder.GetErrorInfo(response);
            errorInfo += GetValuesOrDefault(response, "X-Error");
            errorInfo += GetValuesOrDefault(response, "X-Error-Code");
            return errorInfo;
        }

        private string GetValuesOrDefault(HttpResponseMessage response, string key)
        {
            return !response.Headers.TryGetValues(key, out IEnumerable<string> errors)
                ? string.Empty
                : string.Join(Environment.NewLine, errors);
        }

        private string GetResponse(HttpResponseMessage response)
        {
            // Blocks on the async read; BuildObject trims the masked text afterwards.
            var responseString = response.Content.ReadAsStringAsync().Result;
            return Builder.MaskSensitiveDataIfAny(responseString);
        }

        private string GetResponseContentSize(HttpResponseMessage response)
        {
            // Measures the JSON text that System.Text.Json produces for the HttpContent object,
            // not the raw body, and SizeWithChar then doubles that length.
            var serializer = new RestSharp.Serializers.Json.SystemTextJsonSerializer();
            return SizeWithChar(serializer.Serialize(response.Content).Length);
        }

        private  string GetServerName(System.Net.Http.Headers.HttpResponseHeaders responseHeaders)
        {
            return responseHeaders?.Server.ToString();
        }
        private  string GetRedirectUrl(System.Net.Http.Headers.HttpResponseHeaders responseHeaders)
        {
            return responseHeaders?.Location?.AbsoluteUri;
        }
        private string SerializeHttpHeaders(System.Net.Http.Headers.HttpHeaders headers, System.Net.Http.Headers.HttpHeaders contentHeaders)
        {
            // The helper turns both header sets into a Parameter list, and the base class writes
            // that list as compact JSON.
            var responseParameters = Builder.SerializeHttpHeaders(headers,contentHeaders);
            return SerializeHeaders(responseParameters);
        }

        private string GetBodySize(HttpRequestMessage request)
        {
            // Reads the body synchronously; with no content the length is null and SizeWithChar
            // reports "0".
            var requestBodySize = request.Content?.ReadAsStringAsync().Result?.Length;
            return SizeWithChar(requestBodySize);
        }

        private string GetRequestHeaderSize(HttpRequestMessage request)
        {
            // The int? addition is null when the content or its headers are absent, so a request
            // without content reports "0" even if it has request headers. Otherwise 40 plus 20
            // characters gives "120".
            int? size = request.Headers?.ToString()?.Length + request.Content?.Headers?.ToString()?.Length;
            return SizeWithChar(size);
        }

        private string GetResponseHeaderSize(HttpResponseMessage response)
        {
            // The same rule as for the request: a missing content part makes the sum null, which
            // yields "0".
            int? responseHeadersSize = response.Headers?.ToString()?.Length + response.Content?.Headers?.ToString()?.Length;
            return SizeWithChar(responseHeadersSize);
        }

        private  string GetRemoteIp(Uri request)
        {
           return Builder.FetchRemoteIp(request);
        }
    }
}
