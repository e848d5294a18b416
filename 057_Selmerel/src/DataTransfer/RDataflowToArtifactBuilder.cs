/*
 * Turns a REST dataflow document into API endpoint catalog artifacts. It makes one artifact for a
 * download request, one for an upload request, and one of each for any other processing type. Each
 * artifact comes from a freshly built endpoint. That endpoint's resource path joins a prefix
 * derived from the flow's folder with the request's full resource, and its trace session id comes
 * from a new trace session persisted through the host. The endpoint is serialized into the
 * artifact, and path segments parsed from the resource are attached afterwards.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.DataTransfer;

internal class RDataflowToArtifactBuilder : DisposableBase
{
    private readonly RDataflowDocument Document;
    private readonly long DeploymentId;
    private readonly FilePath FilePath;
    private readonly DataflowItemDataRestRequest Request;
    private readonly Deployment Deployment;
    private readonly TraceSessionPersister SessionPersister;
    private readonly CatalogDocument CatalogInfo;
    private readonly Guid _projectCatalogId;

    public RDataflowToArtifactBuilder(IServerComponentHost host, ObservedDocument doc, CatalogDocument catalogInfo, Deployment deployment, FilePath path, Guid projectCatalogId)
    {
        Host = host;
        // The cast throws InvalidCastException for any document that is not an RDataflowDocument.
        Document = (RDataflowDocument)doc;
        DeploymentId = deployment.Id;
        FilePath = path;
        // Request is the item data of the first REST request action, or null when there is none.
        // Buid and the endpoint helpers dereference it, so the document needs one.
        Request = Document.Actions.Select(item => item.ItemData).OfType<DataflowItemDataRestRequest>().FirstOrDefault();
        Deployment = deployment;
        // Host must be assigned before this line, because the persister is built from it.
        SessionPersister = new TraceSessionPersister(Host);
        CatalogInfo = catalogInfo;
        _projectCatalogId = projectCatalogId;
    }

    private IServerComponentHost Host { get; }

    public IEnumerable<ResourceCatalogArtifact> Buid()
    {
        ResourceCatalogArtifact[] artifacts;

        if (Request.RequestProcessingType == RequestProcessingType.Download)
        {
            artifacts = [GetResourceCatalogArtifact(RequestProcessingType.Download)];
        }
        else if (Request.RequestProcessingType == RequestProcessingType.Upload)
        {
            artifacts = [GetResourceCatalogArtifact(RequestProcessingType.Upload)];
        }
        else
        {
          artifacts = [
          GetResourceCatalogArtifact(RequestProcessingType.Download),
          GetResourceCatalogArtifact(RequestProcessingType.Upload)];
        }

        // For every artifact, segments are built from an endpoint of the request's own processing
        // type. That call builds a further endpoint and persists another trace session.
        artifacts.ForEach(AddSegments);

        return artifacts;
    }

    private void AddSegments(ResourceCatalogArtifact artifact)
    {
        var endpoint = GetEndpoint(Request.RequestProcessingType);
        var resource = endpoint.Resource;
        EndpointPathSegmentBuilder builder = new EndpointPathSegmentBuilder();
        var segments = builder.Build(resource, endpoint.RestMethod.GetDescription());
        artifact.SegmentList = segments;
    }

    private ResourceCatalogArtifact GetResourceCatalogArtifact(RequestProcessingType type)
    {
        var endpoint = GetEndpoint(type);
        using var catalogPathHandler = new EndpointResourceCatalogPathHandler(endpoint, CatalogInfo);
        var newAlternateKey = catalogPathHandler.GetAlternateKey();
        // Path and IsActive are set before Serialize, so the stored AdditionalInfo carries the
        // alternate key. The path handler is disposed when the method returns.
        endpoint.IsActive = true;
        endpoint.Path = newAlternateKey;
        
        return new ResourceCatalogArtifact
               {
                   Name = CatalogInfo.Name,
                   ArtifactPath = catalogPathHandler.GetArtifactPath(CatalogInfo.Name, CatalogInfo.Namespace),
                   ArtifactType = CatalogArtifactType.ApiEndpoint,
                   DeploymentId = DeploymentId,
                   Description = CatalogInfo.ShortDescription,
                   FilePath = FilePath,
                   AdditionalInfo = endpoint.Serialize(),
                   IsActive = endpoint.IsActive,
                   AlternateKey = newAlternateKey,
                   CreatedBy = Deployment.CreatedBy,
                   UpdatedBy = Deployment.UpdatedBy,
                   CreateDtTm = Deployment.CreateDtTm,
                   UpdateDtTm = Deployment.UpdateDtTm,
                   ProjectCatalogId = _projectCatalogId
               };
    }

    private Endpoint GetEndpoint(RequestProcessingType type)
    {
        var result = GetNewEndpoint(type);
        // Every endpoint built gets its own newly persisted trace session.
        result.TraceSessionId = GetSessionId(result);

        return result;
    }

    private Endpoint GetNewEndpoint(RequestProcessingType type)
    {
        // New endpoints are active and require authentication. Pagination options and plot details
        // come from the document.
        return
            new Endpoint
            {
                DeploymentId = DeploymentId,
                DeploymentName = Deployment.Name,
                IsActive = true,
                Parameters = Request.Parameters.RequestParameters(),
                RestMethod = Request.RestMethod,
                RequiresNoAuth = false,
                Description = Request.Description,
                FlowPath = FilePath,
                RequestType = type,
                Resource = GetResource(),
                PlotDetails = PlotHelper.GetPlotDetails(Document),
                ResponseOptions = Document.GetPaginatedResponseOptions()
            };
    }

    private string GetResource()
    {
        var resources = Request.GetFullResource(CatalogInfo.Namespace.ToDepNamespace(), CatalogInfo.Version);
        // An empty top folder path gives no prefix, so only the full resource is used.
        var resourcePrefix = GetResourcePrefix(Deployment.Options.RestTopFolderPath);

        return RestApiHelper.JoinPath(false, resourcePrefix, resources);
    }

    private string GetResourcePrefix(string topFolder)
    {
        if (!string.IsNullOrEmpty(topFolder))
        {
            return ExtractResourcePrefix(topFolder);
        }
        
        return string.Empty;
    }

    private string ExtractResourcePrefix(string topFolder)
    {
        // Backslashes become slashes before RemoveLastNode and ReplaceFirst run, so both work on
        // '/'-separated paths. A single leading slash is dropped afterwards.
        var relativePath = FilePath?.RelativePath.Replace("\\", "/");
        relativePath = relativePath!.RemoveLastNode('/');
        relativePath = relativePath.ReplaceFirst(topFolder, string.Empty);

        if (relativePath.StartsWith("/"))
        {
            relativePath = relativePath.Substring(1);
        }

        return ProcessResourcePrefix(relativePath);
    }

    private static string ProcessResourcePrefix(string resource)
    {
        // A bare '*' yields no prefix. An empty string also ends empty, since its split gives one
        // empty folder whose trailing slash is trimmed.
        if (resource == "*")
        {
            return string.Empty;
        }

        var folders = resource?.Split("/");

        return BuildResource(folders);
    }

    private static string BuildResource(string[] folders)
    {
        string newResource = string.Empty;

        if (folders != null)
        {
            folders.ForEach(folder =>
            {
                // Folders starting with an underscore are left out. Example: ['Orders',
                // '_internal', 'Items'] gives 'Orders/Items/', which is trimmed to 'Orders/Items'.
                if (!folder.StartsWith("_"))
                {
                    newResource += $"{folder}/";

                }
            });
        }

        return GetValidatedResource(newResource);
    }

    private static string GetValidatedResource(string newResource)
    {
        if (newResource.EndsWith("/"))
        {
            newResource = newResource[..^1];
        }

        return newResource;
    }

    private long GetSessionId(Endpoint ep)
    {
        var session = GetTraceSession(ep);
        // A connection is opened per call and disposed at the end. The id comes from the record
        // that InsertAndLoad returns.
        using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Execution))
        {
            var result = SessionPersister.InsertAndLoad(session, connection);
            return result.Id;
        }
    }

    private TraceSession GetTraceSession(Endpoint details)
    {
        return new TraceSession
               {
                   Description = details.Description,
                   SessionName = details.Resource,
                   Document = details.RestMethod.GetDescription()
               };
    }
}
