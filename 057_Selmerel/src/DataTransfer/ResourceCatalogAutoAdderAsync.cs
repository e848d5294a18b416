/*
 * Keeps the resource catalog in step with deployments: an added deployment has its files added
 * when the catalog is licensed and this process may add, and a deleted deployment has its catalog
 * artifacts removed when licensed. Deletion also cleans up MCP groups: it records the group ids
 * the deployment's artifacts point at, lets the detail managers delete the artifacts, then deletes
 * each recorded group that no remaining artifact references. Errors in the MCP group steps are
 * reported through the host's error event, tagged as the catalog auto-adder component.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public abstract class ResourceCatalogAutoAdderAsync : ResourceCatalogAutoAdderBase
{
    private bool _FirstLoad = true;

    public ResourceCatalogAutoAdderAsync(IServerComponentHost host) : base(host) { }

    /// <summary>
    /// Reports whether a default deployment is among the new items and already has catalog rows.
    /// </summary>
    private bool IsDefaultDeploymentsDeployed(IEnumerable<object> newDeployments)
    {
        var deploymentIds = GetDefaultDeploymentIds(newDeployments);

        return deploymentIds.HasValue && IsResourceCatalogPresentByDeployment(deploymentIds.Value);
    }

    private long? GetDefaultDeploymentIds(IEnumerable<object> newItems)
    {
        var defaultDeployment = newItems.OfType<Deployment>().Where(IsDefaultDeployment)
            .Select(deployment => deployment.Id).FirstOrDefault();
        return defaultDeployment;
    }

    /// <summary>
    /// Both conditions must hold: the deployment is internal and is named
    /// PublishingDashboardGraphs.
    /// </summary>
    private bool IsDefaultDeployment(Deployment deployment)
    {
        return deployment is
        {
            Name : "PublishingDashboardGraphs"
        } && deployment.IsInternal;
    }

    /// <summary>
    /// Returns silently when adding is not allowed; otherwise loads the deployment from the host
    /// and hands it to the base class, which catches and reports its own errors.
    /// </summary>
    public override void DeploymentAdded(long deploymentId)
    {
        if (!CanAddToCatalog())
            return;

        var deployment = _Host.GetDeployment(deploymentId);
        AddNewItemsToCatalog(deployment);
    }

    protected bool CanAddToCatalog()
    {
        var licensed = _Host.LicenseManager.CurrentPackage.IsItemLicensed(LicConstants.Catalog);

        // Adding requires a license. Beyond that it is allowed on the primary poller, on MonolithServer,
        // or on any product type other than EU.
        return licensed && (JaldaLinContext.IsPrimaryPoller ||
                            JaldaLinContext.ProductType == ProductType.MonolithServer ||
                            JaldaLinContext.ProductType != ProductType.EU);
    }

    /// <summary>
    /// Only the license is checked here, not the poller and product conditions that CanAddToCatalog
    /// adds for additions.
    /// </summary>
    public override void DeploymentDeleted(long deploymentId)
    {
        if (!_Host.LicenseManager.CurrentPackage.IsItemLicensed(LicConstants.Catalog))
            return;

        // Reads the deployment's MCP groups before its catalog rows are deleted, then checks the
        // remaining artifacts from other deployments once those rows are gone.
        DeleteMcpGroups(deploymentId);
    }

    /// <summary>
    /// If the first lookup fails, the error is reported, mcpGroupIds stays empty, and the catalog
    /// rows are still deleted with no group cleanup. Example: a deployment whose artifacts point at
    /// groups A and B, where another deployment's artifact still uses B, ends with only A deleted.
    /// </summary>
    private void DeleteMcpGroups(long deploymentId)
    {
        var mcpGroupIds = new List<Guid>();
        // Built in the first step and reused in the second, which runs only when the first step
        // found groups, so it is never null there.
        Selmerel.Transfer.ResourceCatalogArtifactPersister artifactPersister = null;
        try
        {
            artifactPersister = new Selmerel.Transfer.ResourceCatalogArtifactPersister(_Host.DbInfo);
            
            var artifactsWithMcpGroups = GetArtifactsWithMcpGroupsByDeployment(deploymentId, artifactPersister);
            
            mcpGroupIds = GetUniqueMcpGroupIds(artifactsWithMcpGroups);
        }
        catch (Exception ex)
        {
            _Host.RaiseErrorEvent(new ErrorInfo(ex), ServerComponentTypes.ResourceCatalogAutoAdder.ToString());
        }

        // Runs whether or not the group lookup succeeded and sits outside any try, so a failure
        // here propagates to the caller and skips the group cleanup.
        DeleteItemsFromCatalog(deploymentId);

        if (!mcpGroupIds.Any())
            return;

        try
        {
            var mcpGroupsToDelete = GetMcpGroupsWithNoOtherArtifacts(mcpGroupIds, artifactPersister);
            
            DeleteUnusedMcpGroups(mcpGroupsToDelete);
        }
        catch (Exception ex)
        {
            _Host.RaiseErrorEvent(new ErrorInfo(ex), ServerComponentTypes.ResourceCatalogAutoAdder.ToString());
        }
    }
    
    /// <summary>
    /// Keeps the deployment's artifacts whose McpGroupId is set and not Guid.Empty; the transaction
    /// serves only this read.
    /// </summary>
    private List<ResourceCatalogArtifact> GetArtifactsWithMcpGroupsByDeployment(long deploymentId, 
        Selmerel.Transfer.ResourceCatalogArtifactPersister artifactPersister)
    {
        var filter = new CatalogArtifactFilter
        {
            DeploymentId = deploymentId
        };
        
        using (var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ObjectRetrieval))
        using (var transaction = connection.BeginTransaction())
        {
            return artifactPersister.Query(filter, connection, transaction)
                .Where(artifact => artifact.McpGroupId != null && artifact.McpGroupId != Guid.Empty)
                .ToList();
        }
    }
    
    /// <summary>
    /// Collapses the ids so a group shared by several artifacts of the deployment is checked and
    /// deleted once.
    /// </summary>
    private List<Guid> GetUniqueMcpGroupIds(List<ResourceCatalogArtifact> artifacts)
    {
        return artifacts
            .Where(artifact => artifact.McpGroupId.HasValue)
            .Select(artifact => artifact.McpGroupId.Value)
            .Distinct()
            .ToList();
    }
    
    /// <summary>
    /// Runs after the catalog rows are deleted, so any artifact still found with a group id belongs
    /// to another deployment and keeps that group. One query per group id runs inside a single read
    /// transaction.
    /// </summary>
    private List<Guid> GetMcpGroupsWithNoOtherArtifacts(List<Guid> mcpGroupIds, 
        Selmerel.Transfer.ResourceCatalogArtifactPersister artifactPersister)
    {
        var mcpGroupsToDelete = new List<Guid>();
        
        using (var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ObjectRetrieval))
        using (var transaction = connection.BeginTransaction())
        {
            foreach (var mcpGroupId in mcpGroupIds)
            {
                var filter = new CatalogArtifactFilter
                {
                    McpGroupId = mcpGroupId
                };
                
                var remainingArtifactsWithThisMcpGroup = artifactPersister.Query(filter, connection, transaction);
                
                if (!remainingArtifactsWithThisMcpGroup.Any())
                {
                    mcpGroupsToDelete.Add(mcpGroupId);
                }
            }
            
            return mcpGroupsToDelete;
        }
    }
    
    /// <summary>
    /// A group that fails to load or delete is reported with its id and the loop moves on, a group
    /// that Load returns as null is skipped, and the single Commit runs after the loop.
    /// </summary>
    private void DeleteUnusedMcpGroups(List<Guid> mcpGroupIdsToDelete)
    {
        if (!mcpGroupIdsToDelete.Any())
            return;
            
        var persister = new Selmerel.Oql.DbPersister2<McpGroup>(_Host.DbInfo, true);
        
        using (var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ObjectRetrieval))
        using (var transaction = connection.BeginTransaction())
        {
            foreach (var mcpGroupId in mcpGroupIdsToDelete)
            {
                try
                {
                    var mcpGroup = persister.Load(mcpGroupId, connection, transaction);
                    if (mcpGroup != null)
                    {
                        persister.Delete(mcpGroup, connection, transaction);
                    }
                }
                catch (Exception ex)
                {
                    _Host.RaiseErrorEvent(
                        new ErrorInfo($"Failed to delete MCP group {mcpGroupId}: {ex.Message}"), 
                        ServerComponentTypes.ResourceCatalogAutoAdder.ToString());
                }
            }
            
            transaction.Commit();
        }
    }
}
