/*
 * Shared base for catalog auto-adders: it holds the host and a catalog artifact manager built with
 * all detail managers, and leaves the reaction to added and deleted deployments to subclasses.
 * Adding lists the deployment archive's supported files, keeps allowed catalog documents, makes
 * their paths relative to the project file, and passes them to the manager; removal asks every
 * detail manager to delete the deployment's artifacts.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public abstract class ResourceCatalogAutoAdderBase : ProcessorBase
{
    protected readonly IServerComponentHost _Host;
    internal ResourceCatalogArtifactManager _ResourceCatalogArtifactManager;

    public abstract void DeploymentAdded(long deploymentId);
    public abstract void DeploymentDeleted(long deploymentId);

    protected ResourceCatalogAutoAdderBase(IServerComponentHost host)
    {
        _Host = host;
        _ResourceCatalogArtifactManager = ResourceCatalogArtifactManager.GetResourceCatalogArtifactManager(host);
    }

    /// <summary>
    /// Builds a new fully registered manager on each call instead of reusing
    /// _ResourceCatalogArtifactManager, and is true when at least one artifact carries this
    /// deployment id.
    /// </summary>
    public bool IsResourceCatalogPresentByDeployment(long deploymentId)
    {
        var catalogArtifactManager = ResourceCatalogArtifactManager.GetResourceCatalogArtifactManager(_Host);
        var artifactFilter = new CatalogArtifactFilter
        {
            DeploymentId = deploymentId
        };

        var catalogArtifacts = catalogArtifactManager.GetArtifactsUsingFilter(artifactFilter);

        var firstCatalogArtifact = catalogArtifacts.FirstOrDefault();

        return firstCatalogArtifact != null;
    }

    protected void DeleteItemsFromCatalog(long deploymentId)
    {
        _ResourceCatalogArtifactManager.DetailManagers.PerformForEachDetailManager(
            manager => { manager.DeleteArtifactsFromCatalog(deploymentId); });
    }

    /// <summary>
    /// A missing archive gives an empty list and an early return. The project file is looked up in
    /// the full list, not the filtered one; if there is none, First throws and the error is
    /// reported through the host like any other failure here.
    /// </summary>
    protected virtual void AddNewItemsToCatalog(Deployment deployment)
    {
        try
        {
            var archive = _Host.GetArchive(deployment.Id);

            var filelist = archive?.GetProjectFileList(_ResourceCatalogArtifactManager.SupportedFileTypes)
                .ToArray() ?? [];

            var files = filelist
                .Where(file => file.IsAllowedCatalogDocument()).ToArray();

            if (!files.Any())
                return;

            var projectFilePath = GetProjectFilePath(filelist);

            var filePaths = files.Select(f => new FilePath(f, FilePath.GetRelativePath(f, projectFilePath)));

            _ResourceCatalogArtifactManager.AddArtifacts(filePaths, deployment, projectFilePath);
        }
        catch (Exception ex)
        {
            _Host.RaiseErrorEvent(new ErrorInfo(ex), ServerComponentTypes.ResourceCatalogAutoAdder.ToString());
        }
    }

    protected static string GetProjectFilePath(string[] filesArray)
    {
        return filesArray.First(f => FilePath.GetFileType(f) == FileType.ProjectFile);
    }

    /// <summary>
    /// Looks the user up by the deployment's CreatedBy name; -1 stands for no matching user.
    /// </summary>
    private long GetUserId(Deployment deployment)
    {
        var userPersister = new UserPersister(_Host);

        using var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ObjectRetrieval);

        var user = userPersister.LoadWithNameValue(nameof(AUser.Name), deployment.CreatedBy, connection);

        return user?.Id ?? -1;
    }
}
