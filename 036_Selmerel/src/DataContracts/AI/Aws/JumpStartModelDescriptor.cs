/*
 * Looks up a SageMaker model package by name or ARN and returns the image and model data URL of
 * the first container in its inference specification, as a JumpStartModel. HFModelId is left
 * unset, unlike the endpoint-based lookup.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataContracts.AI.Aws;

public class JumpStartModelDescriptor
{
    private readonly Amazon.SageMaker.AmazonSageMakerClient _sagemakerClient;

    public JumpStartModelDescriptor(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new Amazon.SageMaker.AmazonSageMakerClient(credentials, regionEndpoint);
    }

    public async System.Threading.Tasks.Task<JumpStartModel> DescribeModelAsync(string modelId)
    {
        var request = new Amazon.SageMaker.Model.DescribeModelPackageRequest { ModelPackageName = modelId };

        // Only the first container is read; a package without an inference specification or with
        // an empty container list makes this line throw.
        var container = (await _sagemakerClient.DescribeModelPackageAsync(request)).InferenceSpecification.Containers[0];

        return new JumpStartModel
           {
               Image = container.Image,
               ModelDataUri = container.ModelDataUrl,
           };
    }
}
