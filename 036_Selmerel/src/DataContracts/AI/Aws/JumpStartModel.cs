/*
 * Holds a container image, a model data URI and an HFModelId that together describe a model.
 */
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;
public class JumpStartModel
{
    public string Image { get; set; }
    public string ModelDataUri { get; set; }
    public string HFModelId { get; set; }
}
