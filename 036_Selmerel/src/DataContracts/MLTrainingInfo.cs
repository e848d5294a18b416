/*
 * Wraps the model properties used for an ML training run.
 */
namespace Selmerel.DataContracts;

public class MLTrainingInfo : IMLTrainingInfo
{
    public IMLModelProperties Properties { get; set; }
}
