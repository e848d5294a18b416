/*
 * Keeps the server's live endpoint routing tree and runs queued asynchronous endpoint jobs. On
 * start it subscribes to catalog change, reload and flow events and loads API endpoint artifacts
 * in the background. Each of these paths leads to RebuildEndpointTree, where an
 * EndpointTreeBuilder produces a new tree that is swapped into ActiveEndpoints atomically.
 * Deployments is shared with the builder and holds each deployment's runtime endpoints. Queued
 * jobs are read from the job queue, resolved against the active tree, run and answered through the
 * job queue, with job status updated at each stage and the pending count freed on completion or
 * failure.
 */
using System.Data;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.REST;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Oql;
using Selmerel.Localization;
using Microsoft.Extensions.Logging;

namespace Selmerel.Transfer.Server;

internal class ServerComponentApiEndpointManager : ServerComponentApiEndpointManagerBase
{
    readonly IServerComponentResourceCatalog _serverComponentResourceCatalogFirewall;

    /// <summary>
    /// Swapped whole by each rebuild; requests read whichever tree is current.
    /// </summary>
    internal EndpointProcessTree ActiveEndpoints;
    internal readonly ConcurrentDictionary<long, DeploymentInfo> Deployments = new();

    public ServerComponentApiEndpointManager(IServerComponentHost host, IServerComponentResourceCatalog serverComponentResourceCatalogFirewall) : base(host)
    {
        _serverComponentResourceCatalogFirewall = serverComponentResourceCatalogFirewall;
        PulseCount = 2;
        ActiveEndpoints = new EndpointProcessTree(host);
        ConcurrentActivePipelines = 0;
        PipelineManager = new PipelineCacheManager(host, this);
    }

    protected override void OnStart() => SubscribeEvents(Host, _serverComponentResourceCatalogFirewall);

    private void SubscribeEvents(IServerComponentHost host, IServerComponentResourceCatalog serverComponentResourceCatalogFirewall)
    {
        var serverComponentHost = (TransferServer)host;
        // Single added or deleted catalog rows arrive through this event.
        serverComponentHost.OnPersistableItemChanged += ItemsChanged;

        // The startup load runs in the background so start-up does not wait on the database; a
        // failure is reported as an error event.
        Task.Run(() =>
        {
            try
            {
                LoadArtifactsOnStartup();
            }
            catch (Exception ex)
            {
                Host.RaiseErrorEvent(new ErrorInfo(ex), Name);
            }
        });

        var components = serverComponentHost.ServerComponentDbItemCache;
        // Bulk reloads of cached tables arrive here with their new and deleted items.
        components.OnItemsReloaded += ItemsReloaded;

        // Only the concrete firewall type raises flow change events; any other or a null catalog
        // skips this subscription.
        if (serverComponentResourceCatalogFirewall is ServerComponentResourceCatalogFirewall componentFirewall)
            componentFirewall.OnCatalogSourceFlowsAddedModified += RebuildEndpointTree;
    }

    private void LoadArtifactsOnStartup()
    {
        var artifactPersister = new ResourceCatalogArtifactPersister(Host.DbInfo);

        using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadWait);

        // The startup load takes only ApiEndpoint artifacts; CAPI artifacts are not part of it.
        var filter = new CatalogArtifactFilter
        {
            ArtifactType = CatalogArtifactType.ApiEndpoint
        };

        var items = artifactPersister.Query(filter, connection);

        // Set on this background thread before the rebuild that runs on it.
        TenantContext.TenantName = Host.Name;

        // Loaded artifacts count as new with no deletions, so each tracked deployment is processed
        // against them.
        RebuildEndpointTree(items, Enumerable.Empty<ResourceCatalogArtifact>());
    }

    private void ItemsChanged(PersistableItemChangeMessage message)
    {
        // Only catalog artifact rows matter; other tables, and change types other than Add and
        // Delete, are ignored.
        if (message.TableName != "ResourceCatalogArtifact")
            return;
        
        switch (message.ChangeType)
        {
            case PersistableItemChangeType.Add:

                EndpointAdded(message.Id);

                break;

            case PersistableItemChangeType.Delete:

                EndpointDeleted(message.Id);
                
                break;
        }
    }

    private void EndpointAdded(long id)
    {
        var artifact = GetArtifact(id);
        
        // An id that no longer resolves to an artifact causes no change.
        if (artifact == null)
            return;

        RebuildEndpointTree(new [] { artifact }, System.Array.Empty<object>());
    }

    private void EndpointDeleted(long id)
    {
        var artifact = GetArtifact(id);
        
        if (artifact == null)
            return;

        // The deleted artifact is fetched by id first; when that lookup gives null, the tree is
        // left unchanged.
        RebuildEndpointTree(System.Array.Empty<object>(), new[] { artifact });
    }

    ResourceCatalogArtifact GetArtifact(long id)
    {
        var persister = new ResourceCatalogArtifactPersister(Host);

        var artifact = persister.GetArtifactById(id);
        
        return artifact;
    }

    private void ItemsReloaded(string tableName, IEnumerable<object> newItems, IEnumerable<object> deletedItems)
    {
        if (tableName != "ResourceCatalogArtifact")
            return;

        // Runs off the reload thread; the rebuild starts from whichever tree is active at the
        // moment it runs.
        Task.Run(() => RebuildEndpointTree(newItems, deletedItems));
    }

    void RebuildEndpointTree(IEnumerable<object> newItems, IEnumerable<object> deletedItems)
    {
        // The builder reads the current tree and Deployments and is disposed when this method
        // ends.
        using var builder = new EndpointTreeBuilder(ActiveEndpoints, this);

        var newTree = builder.Build(newItems, deletedItems);

        // Atomic reference swap, so concurrent lookups see either the old tree or the new one.
        Interlocked.Exchange(ref ActiveEndpoints, newTree);
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.EndpointManager;

    protected override void Pulse()
    {
        try
        {
            // A failing poll is reported, and the next pulse polls again.
            PollJobs();
        }
        catch (Exception ex)
        {
            Host.RaiseErrorEvent(new ErrorInfo(ex), Name);
        }
    }

    internal Response UpdateEndpointStatus(Endpoint endpoint)
    {
        var response = new Response();

        try
        {
            var persister = new ResourceCatalogArtifactPersister(Host);

            // Persisting comes first; the in-memory tree and cached pipelines change only if it
            // succeeds, and any error goes back in the response instead of being thrown.
            persister.UpdateEndpoint(endpoint);

            UpdateActiveEndpoints(endpoint);

            DisposeCachedPipelines(endpoint);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public void UpdateActiveEndpoints(Endpoint endpoint)
    {
        // The route is looked up by the method's description text and the resource; with no route,
        // nothing changes.
        var info = ActiveEndpoints.GetReouteInfo(EnumProcessor.GetDescription(endpoint.RestMethod), endpoint.Resource);

        info?.Update(endpoint);
    }
    
    internal void DisposeCachedPipelines(Endpoint endpoint, bool forceUpdate = false)
    {
        // Active endpoints keep their cached pipeline unless forced; deactivated ones, and forced
        // updates from the tree builder, lose it.
        if (endpoint.IsActive && !forceUpdate)
            return;

        PipelineManager.DisposePipeline(endpoint.Resource, endpoint.RestMethod);
    }

    internal void RemoveDeletedEndpoints(Deployment deployment)
    {
        // Unknown deployment ids change nothing; otherwise both the deployment entry and its
        // endpoints in the active tree are removed.
        if (!Deployments.TryRemove(deployment.Id, out var endpointInfo))
            return;

        ActiveEndpoints.Remove(endpointInfo.Endpoints);
    }

    public override ServerComponentStatusInfo GetStatusInfo()
    {
        var status = PipelineManager.GetStatusInfo();

        status.AddValue("Concurrent Pipelines", ConcurrentActivePipelines);

        // Only a recorded error is copied; otherwise the status keeps what the pipeline manager
        // set.
        if (ErrorInfo != null)
            status.ErrorInfo = ErrorInfo;

        status.CurrentState = Status.ToString();
        status.ComponentName = ComponentType.ToString();

        return status;
    }

    protected override JobQueueItem GetNextJob()
        => JobQueue.GetNextEndpointRequest();

    protected override void StartProcessAsync(JobQueueItem item)
        => Task.Run(() => StartQueuedProcess(item), JaldaLinContext.MasterCancellationToken.Token);

    /// <summary>
    /// Marks the job Initialized, resolves its endpoint, marks it Processing, then runs it; any
    /// failure marks it Error, frees the pending slot and writes the error as the job's response.
    /// </summary>
    protected override void StartQueuedProcess(JobQueueItem info)
    {
        var response = new AsyncEndpointResult();

        EndpointRequest ExtractEpInfo()
        {
            // Initializing is recorded before deserializing, so a job that fails to parse has
            // passed that stage before the catch marks it as terminated.
            JobInfoPersister.UpdateStatus(info.Id, JobStatus.Initializing);
            var epInfo = ExtractProcessingInfo(info);
            epInfo.BuildQueryParameters();

            return epInfo;
        }

        EndpointRequest ExtractProcessingInfo(JobQueueItem queuedItem)
        {
            var epInfoXml = queuedItem.Job.TransferObjectXml;
            var epInfo =
                (XmlConverter.XmlToClassObject(epInfoXml, typeof(EndpointRequest))) as EndpointRequest;
            // Stores the job id so the completion handler writes the response and status for the
            // right job.
            epInfo.JobQueueItemId = queuedItem.Id;

            // The host is resolved from the job's server name.
            epInfo.Host = JaldaLinContext.GetInstance(info.ServerName);

            return epInfo;
        }

        try
        {
            var endpointRequest = ExtractEpInfo();

            // Subscribed before Process and Run, so completion is handled however the request
            // finishes.
            endpointRequest.Completed += EpRequestOnCompleted;

            Process(endpointRequest);

            // EndpointInfo may be null when nothing matched; the job is then marked Running
            // without a name.
            var epName = endpointRequest.EndpointInfo?.GetName();

            JobInfoPersister.UpdateStatus(endpointRequest.JobQueueItemId, JobStatus.Running, epName);

            Run(endpointRequest);
        }
        catch (Exception e)
        {
            // A failure at any step frees the slot here and writes the exception as the job's
            // response.
            DecrementPendingCount();

            JobInfoPersister.UpdateStatus(info.Id, JobStatus.TerminatedDueToError);

            response.SetException(e);

            JobQueue.WriteAsyncProcessingResponse(info.Id, response);
        }
    }

    private void EpRequestOnCompleted(object sender, Selmerel.DataTransfer.REST.EndpointRequestCompletionArgs e)
    {
        // Completed status is set last, after the slot is freed, the response is stored and the
        // callback has run.
        DecrementPendingCount();

        JobQueue.WriteAsyncProcessingResponse(e.Request.JobQueueItemId, new AsyncEndpointResult(e.Response));

        using var callbackInvoker = new CallBackInvoker(Host);
        
        callbackInvoker.CallBack(e.Request, e.Request.JobQueueItemId);
        
        JobInfoPersister.UpdateStatus(e.Request.JobQueueItemId, JobStatus.Completed);
    }

    public override JobStatus GetJobStatus(long processId) => JobInfoPersister.GetJobStatus(processId);

    protected override void SubscribeJobManagement()
    {
    }

    protected override void UnSubJobManagement()
    {
    }

    bool HasResource(EndpointRequest requestContext)
    {
        var hasResource = false;

        Deployments.Values.ForEach(obj =>
        {
            obj.Endpoints.ForEach(a =>
            {
                // True when any deployment exposes an identical path under a different method; the
                // endpoint's method description is upper-cased before it is compared with the
                // request's Method.
                if (a.Resource.ArePathsIdentical(requestContext.Resource) && EnumProcessor.GetDescription(a.Method).ToUpper() != requestContext.Method)
                {
                    hasResource = true;
                }
            });
        });

        return hasResource;
    }

    protected override void Process(EndpointRequest epRequest)
    {
        // Resolves the request against the active tree and attaches whatever Find returns, a
        // missing match included.
        var info = ActiveEndpoints.Find(epRequest);

        epRequest.SetEndpointInfo(info);
    }

    protected override IProcess CreateProcessInstance(IServerComponentHost host, Job job) => new EndpointServerProcess(host, job);

    internal override CachedProcessEndpoint GetOrCreatePipeline(EndpointRequest request) => PipelineManager.Retrieve(request);

    internal override void Return(CachedProcessEndpoint pipeline, EndpointRequest request)
    {
        // A null pipeline is not given back to the cache.
        if (pipeline is null)
            return;

        PipelineManager.Deposit(pipeline, request);
    }

    /// <summary>
    /// Interlocked keeps the count correct when pipelines start and end on different threads.
    /// </summary>
    public override void IncrementPipelineCount() => Interlocked.Increment(ref ConcurrentActivePipelines);

    public override void DecrementPipelineCount()
    {
        Interlocked.Decrement(ref ConcurrentActivePipelines);
    }

    /// <summary>
    /// Returns the current count of running pipelines, read atomically as a long.
    /// </summary>
    public override long GetMaxConcurrentPipelineRunning() => Interlocked.Read(ref ConcurrentActivePipelines);
}
