/*
 * Saves a model at a file path using a SageMaker deployment config.
 */
using Selmerel.DataContracts.AI.Aws;

namespace Selmerel.DataTransfer;

public interface IModelSaverStrategy
{
    void Execute(string filePath, SageMakerDeployment config, ServerlessContext context);
}
