/*
 * Talks over HTTP to an agent endpoint service under the configured base URL plus api: it polls
 * for pending endpoint requests, posts job results and tests the connection. Configure must run
 * first. Without a base URL, Configure leaves a client with no base address, so Poll returns null.
 * Poll sends a light AgentPing while the swagger list's UpdatedDtm matches the last one posted. It
 * posts the full list when the timestamp differs, when no ping reply is read, or when the server
 * asks for a resend. Every call goes through Execute, which reports exceptions to the host and
 * returns null.
 */
using System;
using System.IO;
using System.Net;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Transfer;
using Newtonsoft.Json;
using RestSharp;
using IResponse = RestSharp.RestResponse;

namespace Selmerel.Transfer.Server
{
    public class ServiceHelper
    {
        /// <summary>
        /// Null until Configure runs.
        /// </summary>
        private RestClient? Client;
        /// <summary>
        /// The swagger list last posted; its UpdatedDtm decides whether a ping is enough.
        /// </summary>
        private EndpointSwaggerInfoList? PrevInfo;

        public ServiceHelper(IServerComponentHost host)
        {
            Host = host;
            // Agent properties come from the host's server profile publishing settings.
            MServiceProperties = Host.ServerProfile.PublishingProperties.AgentProperties;
        }

        public ServiceHelper(IServerComponentHost host, AgentProperties mServiceProperties)
        {
            Host = host;
            MServiceProperties = mServiceProperties;
        }
        
        private IServerComponentHost Host { get; }

        private AgentProperties MServiceProperties { get; }

        public void Configure()
        {
            if (string.IsNullOrWhiteSpace(MServiceProperties.EndpointBaseUrl))
            {
                Client = new();
                return;
            }

            Initalize();
        }

        private void Initalize()
        {
            // Request resources such as AgentPing resolve against this joined path.
            var url = RestApiHelper.JoinPath(false, MServiceProperties.EndpointBaseUrl, "api");

            Client = new RestClient(new RestClientOptions(url)
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            });
        }

        public EndpointRequestList? Poll(EndpointSwaggerInfoList swagger)
        {
            if (Client == null || Client.Options.BaseUrl is null) return null;

            if (!CanPing(swagger)) return PollWithSwagger(swagger);

            return Ping(swagger);
        }

        private EndpointRequestList? PollWithSwagger(EndpointSwaggerInfoList swagger)
        {
            // Recorded before posting, so a failed post still counts as sent, and the next
            // unchanged poll will ping instead.
            PrevInfo = swagger;

            return PollAndPostSwagger(swagger);
        }

        private EndpointRequestList? Ping(EndpointSwaggerInfoList swagger)
        {
            var request = new RestRequest("AgentPing", Method.Get);

            request.AddHeader("ProcessingServiceName", MServiceProperties.ServiceName);

            var response = Execute(request);

            var items = response == null ? null : GetItems(response);

            if (items != null && !items.ResendSwagger) return items.EndpointRequestList;

            return PollWithSwagger(swagger);
        }

        private bool CanPing(EndpointSwaggerInfoList swagger)
        {
            // Compares timestamps only, so a changed list with the same UpdatedDtm is not
            // reposted.
            return PrevInfo != null && PrevInfo.UpdatedDtm == swagger.UpdatedDtm;
        }

        private EndpointRequestList? PollAndPostSwagger(EndpointSwaggerInfoList swagger)
        {
            var request = new RestRequest("AgentPingWithSwagger", Method.Post);

            request.AddHeader("ProcessingServiceName", MServiceProperties.ServiceName);

            // Serialized with System.Text.Json, while replies are read with Newtonsoft in
            // GetItems.
            var json = System.Text.Json.JsonSerializer.Serialize(swagger);

            request.AddParameter("Content", json, ParameterType.RequestBody);

            var response = Execute(request);

            return response == null ? null : GetItems(response)?.EndpointRequestList;
        }

        private static AgentPingResponse? GetItems(IResponse response)
        {
            if (string.IsNullOrWhiteSpace(response.Content)) return null;

            var stringReader = new StringReader(response.Content);

            using JsonTextReader reader = new(stringReader);

            // DateParseHandling.None keeps date-like strings as strings instead of converting them
            // to dates.
            var serializer = new Newtonsoft.Json.JsonSerializer
            {
                DateParseHandling = DateParseHandling.None
            };

            var items = serializer.Deserialize<AgentPingResponse>(reader);

            return items;
        }

        internal void WriteResponse(AsyncEndpointResult response)
        {
            var request = new RestRequest("WriteJobResult", Method.Post);

            var json = System.Text.Json.JsonSerializer.Serialize(response);

            request.AddParameter("Content", json, ParameterType.RequestBody);

            // The reply is ignored; failures surface only through the host's error event.
            Execute(request);
        }

        public HttpStatusCode ConnectionEstablished()
        {
            var request = new RestRequest("TestAgentConnection", Method.Get);

            var result = Execute(request);

            // Execute returns null after an exception, which is then reported as status code 0,
            // as for a response that never arrived.
            return result?.StatusCode ?? default(HttpStatusCode);
        }

        private IResponse? Execute(RestRequest request)
        {
            try
            {
                // If Configure has not run, the null client throws here and is reported the same
                // way.
                return Client.Execute(request);
            }
            catch (Exception e)
            {
                Host.RaiseErrorEvent(new ErrorInfo(e));

                return null;
            }
        }
    }
}
