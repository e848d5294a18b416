/*
 * Extension helpers for endpoints. They lazily load and cache the flow document from the deployed
 * archive, serialize an endpoint to XML, flatten deployments into their endpoints, and build
 * display URLs. GetDocument stores the loaded document on the endpoint, so once it is set, later
 * calls reuse it whatever archive path they pass.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System.Collections;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System;
using System.Linq;
using Selmerel.DataTransfer.REST;
using Endpoint = Selmerel.DataContracts.Endpoint;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server;

public static class EndpointExtensionMethods
{
    public static RDataflowDocument GetDocument(this Endpoint endpoint, string archivePath = "")
    {
        // A null load result is stored as null, so when there is no flow path or no archive, every
        // call tries the load again.
        if (endpoint.FlowDocument == null)
        {
            endpoint.FlowDocument = LoadDocument(endpoint, archivePath);
        }

        // The direct cast throws if FlowDocument was set elsewhere to an object of another type.
        return (RDataflowDocument)endpoint.FlowDocument;
    }

    private static RDataflowDocument LoadDocument(Endpoint endpoint, string archivePath)
    {
        var flowPath = endpoint.FlowPath?.RelativePath;
        if (string.IsNullOrWhiteSpace(flowPath))
        {
            return null;
        }

        return LoadFromArchive(flowPath, endpoint.DeploymentId, archivePath);
    }

    private static RDataflowDocument LoadFromArchive(string flowPath, long deploymentId, string archivePath)
    {
        var archive = LorlaviaArchive.GetArchiveOnServer(deploymentId, archivePath);
        return (RDataflowDocument)archive?.LoadDeployedRestApi(flowPath);
    }

    public static string Serialize(this Endpoint details)
    {
        return XmlConverter.ClassObjectToXml(details, typeof(Endpoint));
    }

    /// <summary>
    /// A null sequence of deployments yields an empty sequence, not null.
    /// </summary>
    internal static IEnumerable<Endpoint> ToDeployedInfo(this IEnumerable<DeploymentInfo> deploymentInfos) =>
        deploymentInfos?.SelectMany(x => x.Endpoints).Select(x => x.Endpoint) ?? Array.Empty<Endpoint>();

    /// <summary>
    /// Joins the host URL for the sync or async endpoint kind with the resource, then adds each
    /// query parameter with a placeholder value such as &lt;Int&gt; for its data type. The result
    /// is empty when Resource is null or the URL builds to null.
    /// </summary>
    public static string GetFullUrl(this Endpoint ep,string currentServerUriResolved="")
    {
        if (ep.Resource == null)
        {
            return string.Empty;
        }

        var protocol = new EndpointBaseUrl();
        var hostUrlPath = protocol.GetHostUrl(ep.IsAsync);
        var controllerFullPath = RestApiHelper.JoinPath(false, hostUrlPath, ep.Resource);

        var url = AddParameters(controllerFullPath, ep);
        return url.GetFullUrl() ?? string.Empty;
    }

    public static string GetBaseUrl(this Endpoint ep, string currentServerUriResolved = "")
    {
        // C# treats a null string as empty when concatenating, so if no server URI can be resolved
        // the result is just the controller followed by a slash.
        var currentServerUri = GetCurrentServerUri(currentServerUriResolved);
        var url = currentServerUri + ep.Controller + "/";
        return url;
    }

    private static string GetCurrentServerUri(string currentServerUriResolved)
    {
        if (!String.IsNullOrEmpty(currentServerUriResolved))
        {
            return currentServerUriResolved;
        }

        return JaldaLinContext.Client.Servers?.CurrentServerUri;
    }

    private static Url AddParameters(string fullPath, Endpoint ep)
    {
        var url = new Url { Template = fullPath };

        if (ep.Parameters != null)
        {
            foreach (RestParameterProperties parameter in ep.Parameters)
            {
                // Only parameters located in the query are added; parameters in any other location
                // are skipped.
                if (parameter.ParameterType == RestParameterLocationType.Query)
                {
                    url.AddQueryParameter(parameter.Name, $"<{parameter.DataType}>");
                }
            }
        }

        return url;
    }
}
