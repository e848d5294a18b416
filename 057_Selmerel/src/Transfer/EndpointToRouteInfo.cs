/*
 * Resolves an incoming endpoint request to route information built from a catalog artifact's
 * deployment. GetRouteInfo builds the endpoint runtime info and extracts placeholder values from
 * the request path with UrlParameterBuilder. It then registers the endpoint on the deployment info
 * and stores the resulting route on the request before returning it.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class EndpointToRouteInfo
    {
        private readonly IServerComponentHost _host;
        private readonly ResourceCatalogArtifact _artifact;
        private readonly EndpointRequest _endpointRequest;

        public EndpointToRouteInfo(
            IServerComponentHost host,
            ResourceCatalogArtifact artifact,
            EndpointRequest endpointRequest)
        {
            _host = host;
            _artifact = artifact;
            _endpointRequest = endpointRequest;
        }

        public RouteInfo<EndpointRuntimeInfo> GetRouteInfo()
        {
            var deployment = _host.GetDeployment(_artifact.DeploymentId);
            var deploymentInfo = new DeploymentInfo(_host, deployment);
            // The builder is disposed when GetRouteInfo returns, after the runtime info has been
            // built.
            using var endpointRuntimeInfoBuilder = new EndpointRuntimeInfoBuilder(_host, _artifact.AdditionalInfo,
                deployment.ClusterArchiveFilePath);

            var endpointRuntimeInfo = endpointRuntimeInfoBuilder.Build(deploymentInfo);
            var urlParameters = UrlParameterBuilder.Build(endpointRuntimeInfo.Resource, _endpointRequest.Resource);
            deploymentInfo.Endpoints.Add(endpointRuntimeInfo);
            var routeInfo = new RouteInfo<EndpointRuntimeInfo>(
                new EndpointTreeNodeMethod<EndpointRuntimeInfo>(endpointRuntimeInfo.Method.ToString(), endpointRuntimeInfo), urlParameters);
            _endpointRequest.SetEndpointInfo(routeInfo);
            return routeInfo;
        }
    }

    internal class UrlParameterBuilder
    {
        /// <summary>
        /// Matches segments by position after splitting both paths on '/'. Example: resource
        /// "orders/{id}/items" and request "orders/42/items" yield id = 42, and a placeholder past
        /// the end of the request path gets a null value. Segments that are not placeholders are
        /// not compared.
        /// </summary>
        public static List<NameValue> Build(string resource, string requestPath)
        {
            var routeValuePath = resource.Split('/');
            var requestValuePath = requestPath.Split('/');
            var urlParameters = new List<NameValue>();
            
            for (int i = 0; i < routeValuePath.Length; i++)
            {
                var routeValue = routeValuePath[i];
                if (routeValue.StartsWith("{") && routeValue.EndsWith("}"))
                {
                    var key = routeValue.Trim('{', '}');
                    var value = requestValuePath.Length > i ? requestValuePath[i] : null;
                    urlParameters.Add(new NameValue(key, value));
                }
            }

            return urlParameters;
        }
    }
}
