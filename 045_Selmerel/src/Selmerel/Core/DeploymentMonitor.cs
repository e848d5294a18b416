/*
 * Waits for deployments to show up in or vanish from the current server's repository and then
 * raises Changed on the shared repository monitor controller. Single named deployments use
 * MonitorAction, while bulk deletion reloads the whole deployment list on each of up to five
 * polls.
 */
namespace Selmerel.Core;

public class DeploymentMonitor : RepositoryMonitorBase
{
    public DeploymentMonitor()
    {
        TableMonitorController = RepositoryMonitorController.GetInstance();
    }
    
    public async Task MonitorDeploymentInsertion(Deployment deployment)
    {
        // A blank name could never be found, so nothing is polled.
        if (string.IsNullOrWhiteSpace(deployment.Name))
        {
            return;
        }

        await MonitorAction(deployment.Name, MonitorableItemTypes.Deployment);
    }
    
    public async Task MonitorDeploymentDeletion(Deployment deployment)
    {
        await MonitorAction(deployment.Name, MonitorableItemTypes.Deployment, isDeletion: true);
    }
    
    public async Task MonitorBulkDeploymentDeletion()
    {
        IsMonitoring = true;
        int count = 0;

        while (count < 5 && IsMonitoring)
        {
            if (AreAllDeploymentsDeleted())
            {
                TableMonitorController?.Changed();
                break;
            }

            await Task.Delay(DelayTime);
            count++;
        }
    }
    
    /// <summary>
    /// Counts deletion as finished when no loaded deployment still reports CanRemove; an empty list
    /// counts as finished.
    /// </summary>
    private bool AreAllDeploymentsDeleted()
    {
        IEnumerable<Deployment> deployments = Server.LoadDeployments();

        foreach (Deployment deployment in deployments)
        {
            if (deployment.CanRemove())
            {
                return false;
            }
        }

        return true;
    }
}
