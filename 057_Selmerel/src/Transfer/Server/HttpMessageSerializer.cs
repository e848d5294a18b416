/*
 * Converts HTTP request and response messages to and from raw HTTP message bytes for the auth log.
 * Serialize strips the message headers and writes the rest through HttpMessageContent.
 * DeSerializeRequest and DeSerializeResponse parse those bytes back and re-add the headers from
 * the lists kept in AuthLogData.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Selmerel.Core;
using Newtonsoft.Json;
using RestSharp;
using HttpMethod = RestSharp.Method;

namespace Selmerel.Transfer.Server
{
    public class HttpMessageSerializer : IHttpMessageSerializer
    {
        public byte[] Serialize(HttpRequestMessage requestMessage)
        {
            // Serialize Http Request.
            requestMessage.Headers.Clear();
            // Clearing the headers changes the caller's own message, so any headers to keep must
            // be captured before this call. Result blocks until the bytes are written.
            var serializedRequest = new HttpMessageContent(requestMessage).ReadAsByteArrayAsync();
            return serializedRequest.Result;
        }

        public byte[] Serialize(HttpResponseMessage responseMessage)
        {
            // Serialize Http Response.
            responseMessage.Headers.Clear();
            var serializedResponse = new HttpMessageContent(responseMessage).ReadAsByteArrayAsync();
            return serializedResponse.Result;
        }

        public HttpRequestMessage DeSerializeRequest(AuthLogData authLogData)
        {
            var httpRequestMessage = new HttpRequestMessage();

            // Deserialize Http Request.
            httpRequestMessage.Content = new ByteArrayContent(authLogData.HttpRequestBytes);
            // ReadAsHttpRequestMessageAsync parses only content whose media type is
            // application/http with msgtype=request, so this header is required; the response path
            // uses msgtype=response in the same way.
            httpRequestMessage.Content.Headers.Add("Content-Type", "application/http;msgtype=request");
            var requestMessage = httpRequestMessage.Content.ReadAsHttpRequestMessageAsync().Result;
            AddHeaders(authLogData.RequestHeaders, requestMessage.Headers);


            return requestMessage;
        }
        void AddHeaders(List<KeyValuePair<string, IEnumerable<string>>> headers, System.Net.Http.Headers.HttpHeaders request)
        {
            // A null header list throws NullReferenceException here; each key is added with all of
            // its values.
            headers.ForEach(h =>
            {
                request.Add(h.Key, h.Value);

            });
        }

        public HttpResponseMessage DeSerializeResponse(AuthLogData authLogData)
        {
            var httpResponseMessage = new HttpResponseMessage();

            // Deserialize Http Response.
            httpResponseMessage.Content = new ByteArrayContent(authLogData.HttpResponseBytes);
            httpResponseMessage.Content.Headers.Add("Content-Type", "application/http;msgtype=response");
            var responseMessage = httpResponseMessage.Content.ReadAsHttpResponseMessageAsync().Result;
            AddHeaders(authLogData.ResponseHeaders, responseMessage.Headers);


            return responseMessage;
        }
    }
}
