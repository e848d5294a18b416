/*
 * Keeps project catalogs in step with deployments, on top of the base catalog auto-adder. When a
 * deployment is added, the catalog named after the deployment project's catalog name is deleted. A
 * new active catalog is then saved, and the base handler runs. Only after that are the old
 * catalog's artifacts deleted, with each deletion published on the message bus. When a deployment
 * is deleted, the base handler runs first, then every catalog carrying that deployment id is
 * removed. The project is loaded from a project file found in the deployment's archive.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Versioning;
using MassTransit;

namespace Selmerel.DataTransfer;

public class ProjectCatalogAutoAdderAsync : ResourceCatalogAutoAdderAsync
{
    public ProjectCatalogAutoAdderAsync(IServerComponentHost host) : base(host)
    {
    }
    
    public override void DeploymentAdded(long deploymentId)
    {
        // When adding is not allowed, nothing runs, not even the base handler.
        if (!CanAddToCatalog())
        {
            return;
        }
        
        // Looked up before the new catalog is saved, because the new catalog gets the same catalog
        // name and would otherwise be found as well.
        var existingCatalogForDeployment = GetExistingProjectCatalogByDeployment(deploymentId);
        
        if (existingCatalogForDeployment is not null)
        {
            // Only the old catalog row goes here; its id is kept for the artifact cleanup after
            // the base handler.
            DeleteProjectCatalogs(existingCatalogForDeployment.Id);
        }
        
        CreateProjectCatalog(deploymentId);
        
        base.DeploymentAdded(deploymentId);
        
        // Old artifacts are removed last, after the base handler has processed the new deployment.
        if (existingCatalogForDeployment is not null)
        {
            DeleteArtifactsForProjectCatalog(existingCatalogForDeployment.Id);
        }
    }

    private ProjectCatalog GetExistingProjectCatalogByDeployment(long deploymentId)
    {
        // Returns null both when the archive has no project file and when the project loads as
        // null.
        if (!GetProjectFromDeployment(deploymentId, out var project) || project is null)
        {
            return null;
        }
        
        var projectCatalogPersister = new DbPersister2<ProjectCatalog>(_Host.DbInfo, true);

        using var connection = _Host.DbInfo.CreateAndOpenConnection();
        var filter = new ProjectCatalogFilter { Name = project.CatalogName };

        // When several catalogs share the name, only the first is returned; null when none match.
        return projectCatalogPersister.Query(filter, connection).FirstOrDefault();
    }

    public override void DeploymentDeleted(long deploymentId)
    {
        // The base handler runs before the catalog removal, and removal errors are raised as host
        // events rather than thrown.
        base.DeploymentDeleted(deploymentId);
        DeleteProjectCatalogForDeployment(deploymentId);
    }

    /// <summary>
    /// Silently does nothing when the archive yields no project.
    /// </summary>
    private void CreateProjectCatalog(long deploymentId)
    {
        if (!GetProjectFromDeployment(deploymentId, out var project))
        {
            return;
        }
        
        if (project is null)
        {
            return;
        }
        
        CreateAndSaveProjectCatalog(project, deploymentId);
    }

    private bool GetProjectFromDeployment(long deploymentId, out Project project)
    {
        // A null archive flows through the null-conditional calls to a null list, which returns
        // false below.
        var archive = _Host.GetArchive(deploymentId);

        var projectFileList = archive?.GetProjectFileList(_ResourceCatalogArtifactManager.SupportedFileTypes);

        // Reuses the list when it is already an array; a null list and an empty one both mean no
        // project.
        var list = projectFileList as string[] ?? projectFileList?.ToArray();
        if (list is not { Length: > 0 })
        {
            project = null;
            return false;
        }

        var projectFilePath = GetProjectFilePath(list);

        // Returns true even if the project loads as null, so callers still check project for null.
        project = LoadProjectFromArchive(archive, projectFilePath);
        return true;
    }

    private Project LoadProjectFromArchive(IArchive archive, string projectFilePath)
    {
        if (archive is null || string.IsNullOrEmpty(projectFilePath))
        {
            return null;
        }

        // The stream is disposed when the method returns, after the project has been parsed from
        // it.
        using var stream = archive.CreateArchiveItemReadStream(projectFilePath);

        var persister = new ProjectPersister();
        return persister.LoadXmlFromStream(projectFilePath, stream);

    }

    private void CreateAndSaveProjectCatalog(Project project, long deploymentId)
    {
        var projectCatalogPersister = new DbPersister2<ProjectCatalog>(_Host.DbInfo, true);
        using var connection = _Host.DbInfo.CreateAndOpenConnection();

        // DeploymentDeleted later finds this catalog again through DeploymentId.
        var projectCatalog = new ProjectCatalog
        {
            Name = project.CatalogName, 
            DeploymentId = deploymentId,
            IsActive = true
        };
        projectCatalogPersister.Save(projectCatalog, connection);
    }

    /// <summary>
    /// Failures are caught and raised on the host as error events under the DataQuality name, so
    /// DeploymentAdded still completes.
    /// </summary>
    private void DeleteArtifactsForProjectCatalog(Guid projectCatalogId)
    {
        try
        {
            var artifactPersister = new ResourceCatalogArtifactPersister(_Host.DbInfo);
            using var connection = _Host.DbInfo.CreateAndOpenConnection();

            var filter = new CatalogArtifactFilter
            {
                ProjectCatalogId = projectCatalogId
            };

            var artifactsToDelete = artifactPersister.Query(filter, connection).ToList();
            var clonedArtifacts = artifactsToDelete.ToList();

            if (!clonedArtifacts.Any())
            {
                return;
            }

            // Delete the artifacts in the database
            var artifactIdsToDelete = clonedArtifacts.Select(artifact => artifact.Id).ToList();
            // Every id is deleted in one call before any change message is published.
            artifactPersister.DeleteArtifactsByIds(artifactIdsToDelete);

            // Publish the deletion of the artifacts in the database
            foreach (var artifact in clonedArtifacts)
            {
                // Each deleted artifact is announced with its id, table name, XML form and the
                // host name as tenant.
                JaldaLinContext.MassTransitBus.Publish(
                    new PersistableItemChangeMessage
                    {
                        Id = artifact.Id,
                        TenantName = _Host.Name,
                        ChangeType = PersistableItemChangeType.Delete,
                        TableName = typeof(ResourceCatalogArtifact).GetTableName(),
                        SerializedItem = artifact.ClassObjectToXml()
                    });
            }
        }
        catch (Exception e)
        {
            _Host.RaiseErrorEvent(new ErrorInfo(e), nameof(ServerComponentTypes.DataQuality));
        }
    }

    /// <summary>
    /// Removes every catalog whose DeploymentId matches; errors become host error events.
    /// </summary>
    private void DeleteProjectCatalogForDeployment(long deploymentId)
    {
        try
        {
            var projectCatalogPersister = new DbPersister2<ProjectCatalog>(_Host.DbInfo, true);
            using var connection = _Host.DbInfo.CreateAndOpenConnection();
            var filter = new ProjectCatalogFilter
            {
                DeploymentId = deploymentId
            };
            DeleteProjectCatalogs(filter, connection);
        }
        catch (Exception e)
        {
            _Host.RaiseErrorEvent(new ErrorInfo(e), nameof(ServerComponentTypes.DataQuality));
        }
    }
    
    /// <summary>
    /// Has no try block, so a failure here escapes DeploymentAdded before the new catalog is
    /// created.
    /// </summary>
    private void DeleteProjectCatalogs(Guid projectCatalogId)
    {
        var projectCatalogPersister = new DbPersister2<ProjectCatalog>(_Host.DbInfo, true);
        using var connection = _Host.DbInfo.CreateAndOpenConnection();
        var filter = new ProjectCatalogFilter
        {
            Id = projectCatalogId
        };
        DeleteProjectCatalogs(filter, connection);
    }

    /// <summary>
    /// Queries and deletes on the caller's connection, deleting one catalog per call.
    /// </summary>
    private void DeleteProjectCatalogs(ProjectCatalogFilter filter, IDbConnection connection)
    {
        var projectCatalogPersister = new DbPersister2<ProjectCatalog>(_Host.DbInfo, true);
        var projectCatalogs = projectCatalogPersister.Query(filter, connection).ToList();

        foreach (var projectCatalog in projectCatalogs)
        {
            projectCatalogPersister.Delete(projectCatalog, connection);
        }
    }
}
