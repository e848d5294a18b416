/*
 * Polls the current server's repository until catalog artifacts appear or disappear, then raises
 * Changed on the shared repository monitor controller so listeners refresh. Single items go
 * through the base class's MonitorAction, while bulk deletion runs its own loop with the same
 * limit of five checks spaced DelayTime apart.
 */
namespace Selmerel.Core;

public class CatalogArtifactMonitor : RepositoryMonitorBase
{
    private readonly DeploymentMonitor _deploymentMonitor = new();

    public CatalogArtifactMonitor()
    {
        TableMonitorController = RepositoryMonitorController.GetInstance();
    }
    
    public async Task MonitorCatalogArtifactInsertion(Deployment deployment, MonitorableItemTypes type)
    {
        if (string.IsNullOrWhiteSpace(deployment.Name))
        {
            return;
        }

        await MonitorAction(deployment.Name, type);
    }
    
    public async Task MonitorCatalogArtifactDeletion(string artifactPath)
    {
        await MonitorAction(artifactPath, MonitorableItemTypes.CatalogArtifact, isDeletion: true);
    }
    
    public async Task MonitorBuilkCatalogArtifactDeletion(IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        // Materializing once keeps each poll from re-running a lazy source; an input that is
        // already an array is reused as is.
        ResourceCatalogArtifact[] resourceCatalogArtifacts = artifacts as ResourceCatalogArtifact[] ?? artifacts.ToArray();
        
        if(!resourceCatalogArtifacts.Any())
        {
            return;
        }
        
        // Resets the shared flag, so a StopMonitoring call made before this point has no effect on
        // this loop.
        IsMonitoring = true;
        int count = 0;
        
        // Same shape as MonitorAction: at most five checks with a delay after each miss, about 25
        // seconds in all, and Changed fires only on success.
        while (count < 5 && IsMonitoring)
        {
            if (AreAllCatalogArtifactsDeleted(resourceCatalogArtifacts))
            {
                TableMonitorController?.Changed();
                break;
            }

            await Task.Delay(DelayTime);
            count++;
        }
    }

    private bool AreAllCatalogArtifactsDeleted(IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        return !artifacts.Any(artifact => Server.DoesRecordExistInRepository(artifact.ArtifactPath, MonitorableItemTypes.CatalogArtifact));
    }
}
