/*
 * Keeps a map, keyed by artifact path, of the resource catalog artifacts of one type chosen by the
 * subclass, and cleans up after artifacts that are removed. Between OnStart and OnClose it listens
 * to the shared item cache's reload event. Each reload of the ResourceCatalogArtifact table merges
 * inserted and deleted artifacts into the map. From the second reload on, deleted artifacts also
 * lose their scheduled jobs and API deployments. LoadSharedAction reads an artifact's flow
 * document from its deployment archive, found through the current server proxy.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataTransfer.Server;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer;

public abstract class CatalogSharedSourceManager : ProcessorBase
{
    /// <summary>
    /// True until the first relevant reload, which only fills the map; deletions in that reload are
    /// merged but trigger no job or deployment cleanup.
    /// </summary>
    private bool _FirstLoad = true;
    private ConcurrentDictionary<string, ResourceCatalogArtifact> _AllItems;
    private readonly IServerComponentDbItemCache _serverComponentDbItemCache;

    protected abstract CatalogArtifactType SupportedArtifactType { get; }

    protected CatalogSharedSourceManager(IServerComponentHost host, 
        IServerComponentDbItemCache serverComponentDbItemCache)
    {
        Host = host;
        _serverComponentDbItemCache = serverComponentDbItemCache;
        _AllItems = new ConcurrentDictionary<string, ResourceCatalogArtifact>();
    }

    private IServerComponentHost Host { get; }

    /// <summary>
    /// On a server this is the host's proxy, otherwise the client's current server; either may be
    /// null, and then job lookup and deletion do nothing.
    /// </summary>
    private ITransferServerProxy _Server => JaldaLinContext.IsServer
        ? Host?.Proxy
        : JaldaLinContext.Client?.Servers?.Current;
    
    protected override void OnStart()
    {
        _serverComponentDbItemCache.OnItemsReloaded += ItemsReloaded;
    }

    protected override void OnClose()
    {
        _serverComponentDbItemCache.OnItemsReloaded -= ItemsReloaded;
    }

    private void ItemsReloaded(string tableName, IEnumerable<object> newItems, IEnumerable<object> deletedItems)
    {
        if (tableName != nameof(ResourceCatalogArtifact))
            return;
        
        // ToDictionary throws ArgumentException if two supported artifacts in one batch share an
        // ArtifactPath.
        Dictionary<string, ResourceCatalogArtifact> FilterForSupportedSources(IEnumerable<object> items)
        {
            return items
            .Cast<ResourceCatalogArtifact>()
            .Where(artifact => artifact.ArtifactType == SupportedArtifactType)
            .ToDictionary(i => i.ArtifactPath);
        }

        var insertedItems = FilterForSupportedSources(newItems as object[] ?? newItems.ToArray());
        var deletedCatalogArtifacts = FilterForSupportedSources(deletedItems as object[] ?? deletedItems.ToArray());

        // The merged result replaces _AllItems in one atomic reference swap, so a concurrent
        // reader sees either the old map or the new one.
        var artifacts = _AllItems.Sync(insertedItems, deletedCatalogArtifacts);

        Interlocked.Exchange(
                ref _AllItems, artifacts
        );
        
        if (_FirstLoad)
        {
            _FirstLoad = false;
            return;
        }

        if (deletedCatalogArtifacts.Any())
        {
            RemoveDeletedItems(deletedCatalogArtifacts);
        }

    }

    private string BuildApiDeploymentName(ResourceCatalogArtifact artifact)
    {
        return artifact.ArtifactPath;
    }

    public SharedAction LoadSharedAction(ResourceCatalogArtifact artifact)
    {
        // make sure deployment of this artifact still exists
        var archive = GetArchiveForDeployment(artifact.DeploymentId);
        if (archive == null)
            throw new Exception(string.Format(Messages.DeploymentNotFoundForArtifact.Text));

        return (SharedAction)archive.LoadFlowDocument(artifact.FilePath!.Path);
    }

    private void RemoveDeletedItems(Dictionary<string,ResourceCatalogArtifact> deletedItems)
    {
        DeleteScheduledJobs(deletedItems);
        DeleteApiDeployment(deletedItems);
    }

    private void DeleteApiDeployment(Dictionary<string, ResourceCatalogArtifact> deletedItems)
    {
        // Each deletion opens its own auto-commit connection, so deployments already deleted stay
        // deleted if a later one fails.
        deletedItems.ForEach(obj =>
        {
            var name = BuildApiDeploymentName(obj.Value);

            var deploymentPersister = new DeploymentPersister(Host);
            using var transaction = Host.DbInfo.CreateAndOpenConnection(
                    HostConnectionUsage.AutoCommit
            );
            deploymentPersister.Delete(name, transaction);
        });
    }

    private void DeleteScheduledJobs(Dictionary<string,ResourceCatalogArtifact> deletedItems)
    {
        // The job list is fetched once and shared by every lookup in GetId below.
        var jobs = _Server?.GetScheduledJobs();
        
        deletedItems.ForEach(pair =>
        {
            var id = GetId(pair.Value);

            if (id < 0)
                return;

            _Server?.DeleteScheduledJob(id);
        });

        return;

        long GetId(ResourceCatalogArtifact artifact)
        {
            // A job matches when its name equals the artifact path. Only the first match is
            // deleted, and -1 means none was found, so the artifact is skipped.
            var job = jobs?.FirstOrDefault(j => j.Name == artifact.ArtifactPath);
            return job?.Id ?? -1;
        }
        
    }

    private IArchive GetArchiveForDeployment(long deploymentId)
    {
        var deployments = _Server?.LoadDeployments();
        // First throws when no deployment has the id. A null server gives a null deployment, which
        // ends in CacheMissException like a missing archive file.
        var deployment = deployments?.First(i => i.Id == deploymentId);

        if (deployment == null || !File.Exists(deployment?.ClusterArchiveFilePath))
            throw new CacheMissException(Messages.DeploymentNotFound.Text);

        return LorlaviaArchive.GetArchiveOnServer(deployment);
    }
}
