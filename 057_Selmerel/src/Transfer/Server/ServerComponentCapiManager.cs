/*
 * Forwards a request made under the api/capi/ route to a remote REST API described by a catalog
 * artifact, and returns the remote reply to the caller as metadata. ProcessCapi runs the steps in
 * order. It parses the URL into an artifact path and a resource endpoint, loads the artifact and
 * its RestApiSet definition, and matches a registered endpoint route. It then takes authentication
 * from the shared action of that endpoint's deployment, and builds and executes a RestSharp call.
 * Every step signals failure by throwing, and the single catch turns the exception into an error
 * event and a BadRequest completion.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Localization;
using System;
using System.Linq;
using System.Net;
using Endpoint = Selmerel.DataContracts.Endpoint;
using IResponse = RestSharp.RestResponse;
using RestSharp;
using Method = RestSharp.Method;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Server;

internal class ServerComponentCapiManager : ServerComponentApiEndpointManager
{
    internal ServerComponentCapiManager(IServerComponentHost host, IServerComponentResourceCatalog serverComponentResourceCatalogFirewall
        ) : base(host, serverComponentResourceCatalogFirewall)
    {
    }

    /// <summary>
    /// No periodic work is done here; all forwarding happens inside ProcessCapi.
    /// </summary>
    protected override void Pulse()
    {

    }
    
    public void ProcessCapi(EndpointRequest request)
    {
        try
        {
            var uri = GetUri(request);

            var resourcePath = ExtractResourcePath(uri);

            var resourceEndpoint = ExtractResourceEndpoint(resourcePath);

            var capiArtifact = GetCapiArtifact(resourcePath, request);

            var capi = GetApiDefinition(capiArtifact);
            
            // The route is looked up by the resource endpoint only, and the artifact chooses among
            // endpoints that share that route.
            var endpoint = ExtractEndpoint(request.Method, resourceEndpoint, capiArtifact);
            
            var sharedActionAuth = GetSharedActionAuth(endpoint);

            var restClient = BuildRestClient(capi.BaseUrl, sharedActionAuth);

            var restRequest = BuildRestRequest(request, resourceEndpoint);

            // The remote status code and body are not checked here; whatever RestSharp returns is
            // passed on.
            var response = ExecuteRequest(restClient, restRequest);

            SendSuccessResponse(request, response);
        }
        catch (Exception e)
        {
            HandleError(request, e);
        }
    }

    protected override void SubscribeJobManagement()
    {
    }

    private Uri GetUri(EndpointRequest request)
    {
        if (string.IsNullOrWhiteSpace(request.CompleteEndPointUrl))
        {
            throw new TransferException(string.Format(Localizable.Messages.CanNotBeNull.Text, nameof(request.CompleteEndPointUrl)));
        }

        // The whole URL is unescaped before parsing, so encoded characters in it are read as their
        // plain form.
        return new Uri(Uri.UnescapeDataString(request.CompleteEndPointUrl));
    }

    private string ExtractResourcePath(Uri uri)
    {
        // Removes the api/capi/ text wherever it appears, plus the leading slash. This leaves the
        // artifact path and the resource endpoint joined by the first slash.
        return Uri.UnescapeDataString(uri.AbsolutePath).Replace("api/capi/", string.Empty).TrimStart('/');
    }

    private static string ExtractResourceEndpoint(string resourcePath)
    {
        // Takes everything after the first slash; with no slash, IndexOf gives -1 and the whole
        // path is returned.
        return resourcePath.Substring(resourcePath.IndexOf('/') + 1);
    }

    private RestApiSet GetApiDefinition(ResourceCatalogArtifact artifact)
    {
        // The artifact's file is read as XML into a RestApiSet; if the result is not a RestApiSet,
        // the null is reported as a TransferException.
        return XmlConverter.XmlFileToClassObject(artifact.FilePath.Path, typeof(RestApiSet)) as RestApiSet 
            ?? throw new TransferException(Localizable.Messages.SomeThingWentWrong.Text);
    }

    private ResourceCatalogArtifact GetCapiArtifact(string resourcePath, EndpointRequest request)
    {
        if (request.Host == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.CanNotBeNull.Text, nameof(request.Host)));
        }

        // The artifact is looked up through the request's own host, whereas GetSharedActionAuth
        // uses this manager's Host.
        var persister = new ResourceCatalogArtifactPersister(request.Host);

        // Text before the first slash names the artifact; a path without a slash makes Substring
        // throw, which ProcessCapi reports as BadRequest.
        var capiArtifactPath = resourcePath.Substring(0, resourcePath.IndexOf('/'));

        var capiArtifact = persister.GetArtifactByArtifactPath(capiArtifactPath);

        if (capiArtifact == null)
        {
            throw new ResourceCatalogArtifactNotFoundException(capiArtifactPath);
        }

        return capiArtifact;
    }

    private RouteInfo<EndpointRuntimeInfo> GetEndpointInfo(string method, string resourcePath)
    {
        if (method is null)
        {
            throw new TransferException(string.Format(Localizable.Messages.CanNotBeNull.Text, nameof(method)));
        }

        // Matched against the manager's active endpoint routes by HTTP method and resource
        // endpoint; no match becomes a TransferException.
        var routeInfo = ActiveEndpoints.GetReouteInfo(method, resourcePath);

        if (routeInfo == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.EndpointAddressForP0WasNotFound.Text, resourcePath));
        }

        return routeInfo;
    }

    /// <summary>
    ///     Extracts endpoint for the given rest api artifact
    /// </summary>
    /// <param name="method">http method</param>
    /// <param name="resourcePath">complete url without the base endpoint url, api/capi and the artifact path</param>
    /// <param name="capiArtifact">capi artifact</param>
    private Endpoint ExtractEndpoint(string method, string resourcePath, ResourceCatalogArtifact capiArtifact)
    {
        var routeInfo = GetEndpointInfo(method, resourcePath);

        // A route's leaf can hold several endpoints. Only the first whose flow path equals the
        // artifact's file path is used, and endpoints without a flow path never match.
        var matchingEndpoint = routeInfo.LeafNode.DataBag
            .Where(item => item.Endpoint.FlowPath?.Path == capiArtifact.FilePath.Path)
            .FirstOrDefault();

        if (matchingEndpoint == null)
        {
            throw new TransferException(Localizable.Messages.endpointNotFound.Text);
        }

        return matchingEndpoint.Endpoint;
    }

    private RestApiConnectInfo GetSharedActionAuth(Endpoint endpoint)
    {
        var persister = new ResourceCatalogArtifactPersister(Host);

        var deploymentId = endpoint.DeploymentId;

        // Only the first artifact of type SharedAction in the endpoint's deployment is used; any
        // others are ignored.
        var sharedActionArtifact = persister.GetArtifactsByDeploymentId(deploymentId)
            .FirstOrDefault(item => item.ArtifactType == CatalogArtifactType.SharedAction);

        if (sharedActionArtifact == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.SharedActionNotFoundForDeploymentIdP0.Text, deploymentId));
        }

        var sharedAction = CatalogSharedSourceHelpers.LoadSharedAction(sharedActionArtifact, Host);

        // Takes the first action carrying a shared REST API connection; a missing action and
        // missing connect info both end in the same not-a-connection error.
        var sharedActionRestAction = sharedAction.Actions.FirstOrDefault(item => item.ItemData is DataflowItemDataSharedRestApiConnection);

        var apiConnectInfo = (sharedActionRestAction?.ItemData as DataflowItemDataSharedRestApiConnection)?.ApiConnectInfo;
        
        if (apiConnectInfo == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.SharedActionP0NotAConnection.Text, sharedActionArtifact.Name));
        }

        return apiConnectInfo;
    }

    private RestClient BuildRestClient(string baseUrl, RestApiConnectInfo sharedActionAuth)
    {
        // Trailing slashes are trimmed because resource paths arrive without a leading slash. The
        // shared action's authentication reaches the client builder through this item.
        var dataflowItemDataRestOpenApi = new DataflowItemDataRestOpenApi
        {
            BaseUrl = baseUrl.TrimEnd('/'),
            AuthInfo = sharedActionAuth.AuthenticationInfo
        };

        var builder = new RestApiClientBuilder(null, dataflowItemDataRestOpenApi);

        return builder.CreateClient();
    }

    private RestRequest BuildRestRequest(EndpointRequest request, string resourcePath)
    {
        var restRequest = new RestRequest
        {
            Resource = resourcePath,
            Method = Enum.Parse<Method>(request.Method, ignoreCase: true)
        };

        // Request data is sent as a JSON body only when it is not blank.
        if (!string.IsNullOrWhiteSpace(request.RequestData))
        {
            restRequest.AddJsonBody(request.RequestData);
        }

        // Each value of a repeated key is sent as its own query parameter.
        request.QueryParams.ForEach(item =>
        {
            item.Value.ForEach(value => restRequest.AddQueryParameter(item.Key, value));
        });

        // The incoming Host header is dropped, so the outgoing request carries the host of the
        // remote base URL. All other headers are copied, and a null value is passed as null.
        request.RequestHeaders
            .Where(header => header.Name != "Host")
            .ToList()
            .ForEach(
                header => restRequest.AddHeader(header.Name, header?.Value?.ToString()));

        return restRequest;
    }

    private IResponse ExecuteRequest(RestClient client, RestRequest restRequest)
    {
        return client.Execute(restRequest);
    }

    private void SendSuccessResponse(EndpointRequest request, IResponse response)
    {
        // The outer reply is always OK with ProcessedSuccessfully set, whatever the remote status
        // was; the remote status and content travel only inside the metadata from
        // CreateRedirectMeta.
        var responseData = new EndpointResponse
        {
            ProcessedSuccessfully = true,
            StatusCode = HttpStatusCode.OK,
            Data = CreateRedirectMeta(response)
        };
        
        RaiseRequestComplete(request, responseData);
    }

    private void HandleError(EndpointRequest request, Exception e)
    {
        // The error is raised on the request's host before the reply is completed, and both are
        // skipped when the request or host is null.
        request?.Host?.RaiseErrorEvent(new ErrorInfo { Message = e.Message });

        CreateFailResponse(request, e);
    }

    private void CreateFailResponse(EndpointRequest request, Exception e)
    {
        var enpointResponse = new EndpointResponse(HttpStatusCode.BadRequest, new ErrorInfo { Message = e.Message })
        {
            // Built with CreateMeta's default BadRequest status and default content, since there
            // is no remote response.
            Data = CreateMeta()
        };
        RaiseRequestComplete(request, enpointResponse);
    }

    private void RaiseRequestComplete(EndpointRequest request, EndpointResponse enpointResponse)
    {
        request?.RaiseCompleted(enpointResponse);
    }

    private CDataObject CreateMeta(HttpStatusCode statusCode = HttpStatusCode.BadRequest, string? content = null)
    {
        try
        {
            // Builds a chain where as2 references ResponseInfo, which references Body, which
            // references root. Only ResponseInfo carries elements, including the status as an
            // integer, e.g. 404 for NotFound, and the content.
            var metaAs2 = new MetaObject("as2");

            var metaResponse = new MetaObject("ResponseInfo");

            var metaBody = new MetaObject("Body");

            var metaRoot = new MetaObject("root");

            metaResponse.AddElement("Response", DataType.String, "AS2 response");

            metaResponse.AddElement("ContentType", DataType.String, "JSON");

            metaResponse.AddElement("HttpStatusCode", DataType.Integer, ((int)statusCode).ToString());

            metaResponse.AddElement("Content", DataType.String, content ?? "{a:b}");

            metaResponse.Referenced.Add(metaBody);

            metaBody.Referenced.Add(metaRoot);

            metaAs2.Referenced.Add(metaResponse);

            var data = new CDataObject(metaAs2, null)
            {
                DefaultValue = "Ok"
            };

            // The ResponseInfo data object goes at referenced index 0 of the as2 data object,
            // matching as2's single child in the meta tree.
            data.SetReferenced(new CDataObject(metaResponse, null), 0);

            return data;
        }
        catch
        {
            // Any failure while building the metadata yields an empty data object, so a reply can
            // still be completed.
            return new CDataObject();
        }
    }

    private CDataObject CreateRedirectMeta(IResponse response)
    {
        // Passes the remote status and body; a null body falls back to CreateMeta's default
        // content.
        return CreateMeta(response.StatusCode, response.Content); 
    }
    
}
