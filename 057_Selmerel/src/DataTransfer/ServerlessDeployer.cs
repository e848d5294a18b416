using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.Transfer;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    #region SageMaker Deployment

    /// <summary>
    /// Factory class for creating deployers based on the type of deployment.
    /// </summary>
    public static class ServerlessDeployerFactory
    {
        /// <summary>
        /// Create a deployer instance using the provided deployer type.
        /// </summary>
        /// <param name="deployer">The deployer enum value used to create the corresponding deployer instance.</param>
        /// <returns>The created deployer instance.</returns>
        public static IDeployer CreateDeployer(Deployer deployer)
        {
            // The requested deployer type is ignored; every call returns a serverless deployment.
            var deployment = new ServerlessDeployment();
            return deployment;
        }
    }

    /// <inheritdoc />
    public class ServerlessDeployment : IDeployer, IServerlessTask
    {

        /// <inheritdoc />
        public string Execute(SageMakerDeployment deployment, ServerlessContext serverlessContext)
        {
            // Blocks until deployment ends and returns the deployer's result text.
            return DeployModel(deployment, serverlessContext).Result;
        }

        /// <inheritdoc />
        public void Execute(IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            // This task only supports deployment from a configuration and context.
            throw new System.NotSupportedException();
        }

        async Task<string> DeployModel(SageMakerDeployment deployment, ServerlessContext serverlessContext)
        {
            // Decrypted key values are passed; the role ARN is passed as the wrapped value.
            var deployer = new SageMakerDeployer(serverlessContext.AccessKey.Value, serverlessContext.SecretKey.Value, serverlessContext.Region);
            return deployer.DeployJumpStartModelAsync(deployment, serverlessContext.RoleArn, serverlessContext.HFToken).Result;
        }
    }

    #endregion
}
