/*
 * Runs a SageMaker deployment in a serverless context and returns a string result.
 */
using Selmerel.DataContracts.AI.Aws;

namespace Selmerel.DataTransfer;

public interface IDeployer
{
    string Execute(SageMakerDeployment deployment, ServerlessContext serverlessContext);
}
