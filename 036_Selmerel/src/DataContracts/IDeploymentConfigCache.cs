/*
 * Contract for a cache of active deployment configurations: loading or refreshing the active set,
 * listing its general and REST API configs, and loading flows or error handlers by deployment id.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Selmerel.DataContracts
{
    public interface IDeploymentConfigCache
    {
        object LoadApiFlowFromDeployment(long deploymentId, string flowPath);
        IEnumerable<DeploymentConfigBase> GetActiveDeploymentConfigs();
        IEnumerable<DeploymentConfigRestApi> GetActiveDeploymentConfigRestApis();
        void LoadActiveDeployments();
        void RefreshActiveDeployments();
        object LoadErrorHandlerFromDeployment(long deploymentId, string actionName);
    }
}
