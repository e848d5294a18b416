/*
 * Calls a deployed API endpoint flow over HTTP with the model's arguments. Execute builds an
 * Endpoint description from the endpoint flow document and sends every non-null argument as a
 * query parameter. For POST, PUT and PATCH it adds a JSON body built from the flow's input item.
 * It stores the raw response content as the tool result. The request runs synchronously through
 * RestSharp, and a completed task is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using RestSharp;
using RestSharp.Authenticators;
using Method = RestSharp.Method;

namespace Selmerel.AI.Tools
{
    internal class ApiEndpointExecuter : ArtifactExecuterBase
    {
        private RDataflowDocument _apiEndpoint;
        protected RDataflowDocument ApiEndpoint => _apiEndpoint ??= (RDataflowDocument)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

        public ApiEndpointExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.ApiEndpoint;

        public override Task Execute(FunctionDefinition function)
        {
            var endpoint = BuildEndpoint();
            var url = endpoint.GetFullUrl();
            // Arguments with a null value are omitted, and a repeated name keeps its last value.
            var parameterSet = new Dictionary<string, object?>();
            foreach (var functionParameter in function.Parameters)
            {
                if (functionParameter.Value == null) continue;
                parameterSet[functionParameter.Name] = functionParameter.Value;
            }

            var request = new EndpointRequest
            {
                Method = endpoint.RestMethod.ToString(),
                Resource = endpoint.Resource,
                RequestContentType = "application/json",
                Time = DateTime.UtcNow,
                // Parameters
                QueryParams = new QueryParameters(string.Empty),
                UrlParameters = new List<NameValue>(),
                // Default headers
                RequestHeaders = new List<NameValue>()
            };

            foreach (var kvp in parameterSet)
            {
                // Every argument goes into the query string whatever the HTTP method, as its
                // ToString text.
                request.QueryParams.Add(kvp.Key, kvp.Value?.ToString());
            }

            var client = new RestClient(url);
            // The method name stored in EndpointRequest is mapped back to a RestSharp Method
            // through its description.
            var restRequest = new RestRequest
            {
                Resource = endpoint.Resource,
                Method = (Method)Method.Get.GetValueForDescription(request.Method),
            };

            // A query key can hold several values, and each value becomes its own query parameter.
            request.QueryParams.ForEach(item => item.Value.ForEach(value => restRequest.AddQueryParameter(item.Key, value)));
            // Headers named Host are left out; since the header list built above is empty, nothing
            // is copied here.
            request.RequestHeaders.Where(header => header.Name != "Host").ToList()
                .ForEach(header => restRequest.AddHeader(header.Name, header?.Value?.ToString()));

            switch (endpoint.RestMethod)
            {
                // Only methods that carry a body get one: RestRequestBuilder shapes the
                // query-based EndpointRequest into a record matching the flow's input item, and
                // that record is sent as JSON.
                case RestMethod.Post or RestMethod.Put or RestMethod.Patch:
                {
                    var inputItem = ApiEndpoint.GetInputItem();
                    var data = new RecordObject();
                    var requestBuilder = new Selmerel.DataTransfer.REST.RestRequestBuilder(inputItem);
                    var flowRecord = requestBuilder.BuildCompleteRecord(request);
                    restRequest.AddJsonBody(flowRecord);
                    break;
                }
            }

            // The status code is not checked, so the body of an error response also becomes the
            // tool result.
            var response = client.Execute(restRequest);
            ToolCallResult = response.Content;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Describes the endpoint from the flow document plus the current deployment; Execute takes
        /// the full URL, resource and method from this description.
        /// </summary>
        private Endpoint BuildEndpoint()
        {
            return new Endpoint()
            {
                FlowPath = ApiEndpoint.FilePaths.First(),
                Resource = ApiEndpoint.GetResource(),
                RestMethod = ApiEndpoint.GetEndPointMethod(),

                Description = ApiEndpoint.Description,
                Parameters = ApiEndpoint.GetInputItem().Parameters.RequestParameters(),

                IsActive = true,
                DeploymentId = Deployment.Id,
                DeploymentName = Deployment.Name,
                RequestType = ApiEndpoint.GetInputItem().RequestProcessingType,

                RequiresNoAuth = false,
                FlowDocument = ApiEndpoint,
                ResponseOptions = ApiEndpoint.GetPaginatedResponseOptions(),
            };
        }
    }
}
