/*
 * Serializable settings for one SageMaker deployment; SageMakerDeployer reads its name, image,
 * model data URI, HFModelId and instance type.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataContracts.AI.Aws;

[Serializable]
public class SageMakerDeployment
{
    public string JobName { get; set; } = string.Empty;

    public string ModelPath { get; set; } = string.Empty;

    public string Image { get; set; } = string.Empty;

    public string ModelDataUri { get; set; } = string.Empty;

    public string HFModelId { get; set; } = string.Empty;

    public string InstanceType { get; set; } = string.Empty;
}
