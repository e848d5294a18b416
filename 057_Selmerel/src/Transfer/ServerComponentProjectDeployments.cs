/*
 * Keeps an in-memory map of deployments, keyed by id, in step with the database. The constructor
 * subscribes to the host's persistable-item change events and then loads every stored deployment;
 * add and delete events for the deployment table then update the map. Name lookups, id lookups and
 * the authorized list read the map, while GetDeployments and the archive indexer query the
 * database on each call.
 */
using System.Collections.Concurrent;
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class ResourceUsage
{
    public ResourceUsage() { }

    /// <summary>
    /// Takes the resource from the pair's key and its container from the value.
    /// </summary>
    public ResourceUsage(KeyValuePair<string, string> pair)
    {
        Resource = pair.Key;
        Container = pair.Value;
    }

    public string Resource { get; set; }
    public string Container { get; set; }
}

public class ServerComponentProjectDeployment : ServerComponentBase
{
    private readonly ConcurrentDictionary<long, Deployment> _deployments;
    private readonly TransferServer _server;
    private readonly DeploymentPermissionsHandler _deploymentPermissionsHandler;

    public ServerComponentProjectDeployment(TransferServer server) : base(server)
    {
        _deployments = new ConcurrentDictionary<long, Deployment>();
        _server = server;
        _deploymentPermissionsHandler = new DeploymentPermissionsHandler(Host, _server.Auth);

        // Subscribing before the initial load means a deployment added in the meantime is still
        // cached; TryAdd ignores it if the load already brought it in.
        Host.OnPersistableItemChanged += ItemChanged;

        GetDeployments().ForEach(d => _deployments.TryAdd(d.Id, d));
    }

    private void ItemChanged(PersistableItemChangeMessage message)
    {
        if (message.TableName != PersistableTableBaseExtensionMethods.GetTableName<Deployment>())
        {
            return;
        }

        // Only add and delete change the map; any other change type leaves the cached deployment
        // as it was.
        if (message.ChangeType == PersistableItemChangeType.Add)
        {
            NewDeploymentAdded(message.Id);
        }
        else if (message.ChangeType == PersistableItemChangeType.Delete)
        {
            DeploymentDeleted(message.Id);
        }
    }

    private Deployment LoadDeployment(long id)
    {
        var deploymentPersister = new DeploymentPersister(Host);
        using var connection = Host.CreateAndOpenConnection();
        var dep = deploymentPersister.Load(id, connection);
        return dep;
    }

    private IEnumerable<Deployment> LoadDeployments()
    {
        var deploymentPersister = new DeploymentPersister(Host);
        using var connection = Host.CreateAndOpenConnection();
        // The predicate compares a constant with itself, so the query matches every stored
        // deployment.
        var dep = deploymentPersister.Query(new SqlConstant(true).Equal(new SqlConstant(true)), connection);
        return dep;
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ProjectDeployment;

    public IArchive this[long deploymentId]
    {
        get
        {
            var dep = LoadDeployment(deploymentId);
            var filePath = dep?.ClusterArchiveFilePath;

            // The deployment is read fresh from the database rather than from the map, and null is
            // returned when its archive file does not exist.
            if (FilePath.FileExists(filePath, new ResourceCatalogContext { Host = Host }))
            {
                return _server.ArchiveCache.Get(filePath);
            }

            return null;
        }
    }

    private void NewDeploymentAdded(long deploymentId)
    {
        var deployment = LoadDeployment(deploymentId);

        if (deployment is not null)
        {
            _deployments.TryAdd(deployment.Id, deployment);
        }
    }

    private void DeploymentDeleted(long deploymentId)
    {
        _deployments.TryRemove(deploymentId, out _);
    }

    public bool DoesDeploymentExist(string deploymentName)
    {
        // Names match with ordinary string equality, so the check is case-sensitive.
        return _deployments.Any(deployment => deployment.Value.Name == deploymentName);
    }

    public Deployment GetDeployment(string deploymentName)
    {
        foreach (var deployment in _deployments.Values)
        {
            if (deployment.Name == deploymentName)
            {
                return deployment;
            }
        }

        return null;
    }

    public Deployment GetDeployment(long deploymentId)
    {
        // Throws KeyNotFoundException when the id is not in the map, unlike the name lookup, which
        // returns null.
        return _deployments[deploymentId];
    }

    public IEnumerable<Deployment> GetDeployments() => LoadDeployments();

    public IEnumerable<Deployment> GetAuthorizedDeployments(string userName)
    {
        return _deployments.Values.Where(dep =>
            !dep.IsPlotDeployment() && _deploymentPermissionsHandler.IsUserAuthorizedForDeployment(userName, dep));
    }
}
