/*
 * Builds a fresh endpoint routing tree from catalog artifacts that were added or deleted, keeping
 * the manager's shared deployment map in step. Build removes the endpoints of deleted artifacts
 * from that map first. It then walks every deployment the server reports and either re-expands an
 * unchanged deployment (same update time) into the new tree or registers a new DeploymentInfo and
 * loads endpoints from this batch's artifacts. Plain API artifacts become runtime info through
 * EndpointRuntimeInfoBuilder, while CAPI artifacts are read as an XML API set with one endpoint
 * per operation. Each endpoint goes into the new tree and, when allowed, into its agent list.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Microsoft.Extensions.Logging;

namespace Selmerel.Transfer.Server;

internal class EndpointTreeBuilder : DisposableBase
{
    private readonly ServerComponentApiEndpointManager _endpointManager;
    /// <summary>
    /// Tree being replaced: it supplies the host and is returned unchanged when there is nothing to
    /// apply.
    /// </summary>
    private readonly EndpointProcessTree Current;
    /// <summary>
    /// Starts empty and holds only what this builder adds, so the caller receives a tree made
    /// solely of endpoints added during this build.
    /// </summary>
    private readonly EndpointProcessTree _new;

    public EndpointTreeBuilder(EndpointProcessTree current, ServerComponentApiEndpointManager endpointManager)
    {
        _endpointManager = endpointManager;
        Current = current;
        _new = new EndpointProcessTree(current.Host);
    }

    /// <summary>
    /// Same dictionary the manager owns, so changes made here are seen by the manager and by later
    /// builds.
    /// </summary>
    private ConcurrentDictionary<long, DeploymentInfo> Running => _endpointManager.Deployments;

    public EndpointProcessTree Build(IEnumerable<object> newItems, IEnumerable<object> deletedItems)
    {
        // Materialises both inputs once, so the emptiness check and the later passes don't
        // enumerate a lazy sequence twice.
        var deletedList = deletedItems as object[] ?? deletedItems.ToArray();
        var newList = newItems as object[] ?? newItems.ToArray();
        // With nothing to apply, the current tree comes back and the caller's swap leaves routing
        // as it was.
        if (!deletedList.Any() && !newList.Any())
            return Current;

        SyncInfo(newList, deletedList);

        return _new;
    }

    void SyncInfo(IEnumerable<object> newItems, IEnumerable<object> deletedItems)
    {
        // Deletion runs first, so a deployment whose entry is dropped here is treated as new in
        // the add pass and rebuilt from this batch's artifacts.
        Remove(deletedItems);

        Add(FilterArtifactsForEndpoints(newItems));
    }

    private IEnumerable<ResourceCatalogArtifact> FilterArtifactsForEndpoints(IEnumerable<object> items) 
        => items.OfType<ResourceCatalogArtifact>()
            .Where(x => x.ArtifactType is CatalogArtifactType.ApiEndpoint or CatalogArtifactType.CapiEndpoint);

    void Add(IEnumerable<ResourceCatalogArtifact> newItems)
    {
        // Every deployment is visited, even one with no artifacts in this batch, because unchanged
        // deployments must copy their endpoints into the otherwise empty new tree.
        var deployments = ((TransferServer)Current.Host).ServerComponentProjectDeployment.GetDeployments();

        deployments.ForEach(deployment =>
        {
            // Artifacts are matched to the deployment by DeploymentId; a deployment with none
            // still goes through ProcessDeployment.
            var artifacts = newItems.Where(items => items.DeploymentId == deployment.Id);

            ProcessDeployment(deployment, artifacts);
        });
    }

    void ProcessDeployment(Deployment deployment, IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        try
        {
            // An equal UpdateDtTm means the deployment itself is unchanged, so its known endpoints
            // are kept and only new artifacts are added; any other case rebuilds the deployment.
            if (Running.TryGetValue(deployment.Id, out var existing)
                && existing.UpdateDtTm == deployment.UpdateDtTm)
            {
                AddNewArtifacts(artifacts, existing, deployment);

                // Copies each endpoint the deployment holds into the new tree, which starts empty.
                existing.Endpoints.ForEach(item => Add(existing, item));

                return;
            }

            AddNew(deployment, artifacts);
        }
        catch (Exception ex)
        {
            // A failure in one deployment is reported as an error event, and the loop continues
            // with the next deployment.
            _endpointManager.Host.RaiseErrorEvent(new ErrorInfo(ex));
        }
    }

    private void AddNewArtifacts(IEnumerable<ResourceCatalogArtifact> artifacts, DeploymentInfo deploymentInfo, Deployment deployment)
    {
        foreach (var artifact in artifacts)
        {
            // CAPI endpoint artifacts are always expanded again; other artifacts are skipped when an
            // endpoint for them already exists, which avoids duplicates.
            if (artifact.ArtifactCategory == CatalogArtifactCategory.CapiEndpoint)
            {
                StartEndpointProcessorsCapi(artifact, deploymentInfo);
            }
            else if (!deploymentInfo.Endpoints.Any(endpointInfo => endpointInfo.IsSameEndpointResourceCatalog(artifact)))
            {
                StartEndpointProcessors(artifact, deploymentInfo);
            }
        }
    }

    void AddNew(Deployment deployment, IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        // While deployments are being persisted, no new deployment is registered, so its endpoints
        // stay out of the new tree until a later build.
        if (DeploymentPersister.DeploymentsUpdating)
            return;

        var info = new DeploymentInfo(Current.Host, deployment);

        // Replaces any older entry for this id, such as one with a different update time.
        Running.AddOrUpdate(deployment.Id, info, (key, existingVal) => info);

        LoadEndpoints(info, artifacts);

        // Runs after loading even when loading failed, since LoadEndpoints catches its own errors.
        info.UnloadArchiveBytes();
    }

    void LoadEndpoints(DeploymentInfo info, IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        try
        {
            // API endpoints load before CAPI ones; an exception stops the remaining artifacts of
            // this deployment and is reported as an error event.
            artifacts.Where(x => x.ArtifactType == CatalogArtifactType.ApiEndpoint)
                .ForEach(item => StartEndpointProcessors(item, info));

            artifacts.Where(x => x.ArtifactType == CatalogArtifactType.CapiEndpoint)
                .ForEach(item => StartEndpointProcessorsCapi(item, info));
        }
        catch (Exception ex)
        {
            _endpointManager.Host.RaiseErrorEvent(new ErrorInfo(ex));
        }
    }

    void Remove(IEnumerable<object> deletedItems)
    {
        var list = FilterArtifactsForEndpoints(deletedItems);

        list.ForEach(RemoveItem);
    }

    private void RemoveItem(ResourceCatalogArtifact item)
    {
        // Artifacts whose deployment isn't tracked are ignored.
        Running.TryGetValue(item.DeploymentId, out var info);

        if (info == null)
            return;

        RemoveEndpointOrDeployment(info, item);
    }

    void RemoveEndpointOrDeployment(DeploymentInfo deploymentInfo, ResourceCatalogArtifact catalogArtifact)
    {
        var epsToRemove = GetEndpointsToRemove(deploymentInfo, catalogArtifact);
        deploymentInfo.Endpoints.RemoveAll(ep => epsToRemove.Contains(ep));

        // The deployment entry is dropped when the artifact matched none of its endpoints or when
        // the removal left it empty. Example: with two endpoints, deleting an artifact that
        // matches one keeps the entry with one; deleting an artifact that matches none removes the
        // entry.
        if (epsToRemove.Count == 0 || deploymentInfo.Endpoints.Count == 0)
            Running.TryRemove(catalogArtifact.DeploymentId, out _);
    }

    List<EndpointRuntimeInfo> GetEndpointsToRemove(DeploymentInfo deploymentInfo, ResourceCatalogArtifact catalogArtifact)
        => deploymentInfo.Endpoints.Where(ep => ep.IsSameEndpointResourceCatalog(catalogArtifact)).ToList();

    void StartEndpointProcessors(ResourceCatalogArtifact artifact, 
        DeploymentInfo info)
    {
        using var infoBuilder = new EndpointRuntimeInfoBuilder(Current.Host, 
            artifact.AdditionalInfo, info.Deployment.ClusterArchiveFilePath);

        // A null result means the artifact yields no endpoint, so it is skipped without touching
        // the deployment.
        var epInfo = infoBuilder.Build(info);

        if (epInfo is null) return;

        ProcessEpInfo(info, epInfo);

        // forceUpdate makes the manager dispose the cached pipeline for this resource and method
        // even while the endpoint is active, so later requests build a fresh one.
        ResetCacheForUpdatedEndpoint(epInfo.Endpoint);
    }

    void StartEndpointProcessorsCapi(ResourceCatalogArtifact artifact, DeploymentInfo info)
    {
        try
        {
            // Reads the artifact's file as a RestApiSet; a file that yields no set adds nothing.
            var apiSet = XmlConverter.XmlFileToClassObject(artifact.FilePath.Path, typeof(RestApiSet)) as RestApiSet;

            if (apiSet is null) return;

            // One endpoint per operation across all paths. For example, two paths with two
            // operations and one operation give three endpoints.
            var operations = apiSet.Paths.SelectMany(static path => path.Operations);

            foreach (var operation in operations)
            {
                var endpoint = CreateEndpointFromOperation(operation, artifact.FilePath, info.Deployment);
                
                ProcessEpInfo(info, new EndpointRuntimeInfo(endpoint));
            }
        }
        catch (Exception e)
        {
            // Any failure, including one while adding endpoints, is rethrown wrapped with the
            // localized message, and the caller's catch reports it.
            throw new Exception(Localizable.Messages.CouldNotSerializeTheApiSetToXml.Text, e);
        }
    }

    /// <summary>
    /// The REST method is found by matching the operation's method text against the enum
    /// descriptions.
    /// </summary>
    private Endpoint CreateEndpointFromOperation(RestOperation operation, FilePath filePath, Deployment deployment) =>
        new Endpoint
        {
            DeploymentId = deployment.Id,
            DeploymentName = deployment.Name,
            FlowPath = filePath,
            RestMethod = (RestMethod)RestMethod.Get.GetValueForDescription(operation.Method),
            Resource = operation.ResourcePath,
            Description = operation.Description
        };

    void ResetCacheForUpdatedEndpoint(Endpoint endpoint) => _endpointManager.DisposeCachedPipelines(endpoint, forceUpdate: true);

    void ProcessEpInfo(DeploymentInfo info, EndpointRuntimeInfo epInfo)
    {
        // Registers the endpoint with the deployment, so later builds can keep it and deletions
        // can find it.
        info.Endpoints.Add(epInfo);
        
        Add(info, epInfo);
    }

    void Add(DeploymentInfo info, EndpointRuntimeInfo epInfo)
    {
        _new.Add(epInfo);

        // Plots deployments, and servers whose publishing profile disallows agent processing, keep
        // the endpoint out of the agent list that the agent polls with.
        if (info.IsPlotsDeployment || !Current.Host.ServerProfile.PublishingProperties.AllowAgentToProcessRequest)
            return;

        _new.AgentSwagger.Add(epInfo);
    }
}
