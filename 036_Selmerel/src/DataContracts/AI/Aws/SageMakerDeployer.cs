/*
 * Deploys a model to a SageMaker real-time endpoint with three create calls: a model built from a
 * container image and environment, an endpoint config whose single variant points at that model,
 * and an endpoint built from that config. The model uses the deployment's JobName directly, while
 * the config and endpoint names come from format strings in Strings applied to JobName.
 * DeployJumpStartModelAsync returns as soon as endpoint creation has been requested.
 * WaitForEndpointInService is a separate call that polls until the endpoint is ready, or throws if
 * it failed. An error in any of the three create steps is rethrown as one exception with a message
 * from Messages.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataContracts.AI.Aws;

using System;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using EndpointStatus = Amazon.SageMaker.EndpointStatus;
using Status = Amazon.SageMaker.Status;

public class SageMakerDeployer
{
    /// <summary>
    /// Delay in milliseconds between endpoint status checks, which is 10 seconds.
    /// </summary>
    private const int POLL_PERIOD = 10000;

    private readonly AmazonSageMakerClient _sagemakerClient;

    public SageMakerDeployer(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        // The keys go straight to the client constructor here, instead of through a
        // BasicAWSCredentials object as in the other SageMaker classes.
        _sagemakerClient = new AmazonSageMakerClient(accessKey, secretKey, regionEndpoint);
    }

    /// <summary>
    /// The order is fixed: the config names the model and the endpoint names the config. If a later
    /// step fails, the resources created by earlier steps are not removed. The returned name only
    /// confirms that creation was requested; the endpoint is not yet usable.
    /// </summary>
    public async Task<string> DeployJumpStartModelAsync(SageMakerDeployment deployment, EncryptedString roleArn, string hfToken )
    {
        var endpointName = string.Format(Strings.JumpStartEndpoint, deployment.JobName);

        try
        {
            await CreateModelAsync(deployment, roleArn, hfToken);
            var configName = await CreateEndpointConfigAsync(deployment);
            var endpointArn = await CreateEndpointAsync(endpointName, configName);

            return endpointName;
        }
        catch (Exception ex)
        {
            // The message embeds the text of the caught exception, which is also kept as
            // InnerException.
            throw new Exception(string.Format(Messages.DeploymentError.Text, ex.Message), ex);
        }
    }

    private async Task<string> CreateModelAsync(SageMakerDeployment deployment, EncryptedString roleArn, string hfToken)
    {
        var modelRequest = new CreateModelRequest
                           {
                               ModelName = deployment.JobName,
                               PrimaryContainer = new ContainerDefinition
                                                  {
                                                      Image = deployment.Image,
                                                              ModelDataUrl = !string.IsNullOrWhiteSpace(deployment.ModelDataUri) ? deployment.ModelDataUri : null,
                                                      Environment = new Dictionary<string, string>
                                                                    {
                                                                        { "sagemaker_program".ToUpper(), "inference.py" }, 
                                                                        {"HF_MODEL_ID".ToUpper(), deployment.HFModelId },
                                                                        {"HF_TOKEN", hfToken}
                                                                    },
                                                  },
                               ExecutionRoleArn = roleArn.Value,
                           };

        var response = await _sagemakerClient.CreateModelAsync(modelRequest);
        return response.ModelArn;
    }

    private async Task<string> CreateEndpointConfigAsync(SageMakerDeployment deployment)
    {
        var endpointConfigRequest = new CreateEndpointConfigRequest
                                    {
                                        EndpointConfigName = string.Format(Strings.JumpStartConfig, deployment.JobName),
                                        ProductionVariants = new List<ProductionVariant>
                                                             {
                                                                 new ProductionVariant
                                                                 {
                                                                     // Must equal the ModelName used in CreateModelAsync,
                                                                     // which is also JobName, so that the variant refers
                                                                     // to the model just created.
                                                                     ModelName = deployment.JobName,
                                                                     VariantName = "AllTraffic",
                                                                     InitialInstanceCount = 1,
                                                                     InstanceType = deployment.InstanceType,
                                                                     InitialVariantWeight = 1.0f,
                                                                 },
                                                             },
                                    };

        await _sagemakerClient.CreateEndpointConfigAsync(endpointConfigRequest);
        // The config name is taken from the request, so the create response is not read.
        return endpointConfigRequest.EndpointConfigName;
    }

    private async Task<string> CreateEndpointAsync(string endpointName, string configName)
    {
        var endpointRequest = new CreateEndpointRequest()
                              {
                                  EndpointName = endpointName,
                                  EndpointConfigName = configName,
                              };

        var response = await _sagemakerClient.CreateEndpointAsync(endpointRequest);
        return response.EndpointArn;
    }

    /// <summary>
    /// Has no time limit: it exits only when the status is InService, throws on Failed or Deleting,
    /// and waits POLL_PERIOD before checking any other status, such as Creating or Updating, again.
    /// </summary>
    public async Task WaitForEndpointInService(string endpointName)
    {
        var waitedTime = 0;

        while (true)
        {
            var descriptionResponse = await _sagemakerClient.DescribeEndpointAsync(new DescribeEndpointRequest
                                                                                   {
                                                                                       EndpointName = endpointName,
                                                                                   });
            if (descriptionResponse.EndpointStatus == EndpointStatus.InService)
                break;

            if (descriptionResponse.EndpointStatus == EndpointStatus.Failed || descriptionResponse.EndpointStatus == EndpointStatus.Deleting)
                throw new InvalidOperationException($"Endpoint {endpointName} is in a failed state: {descriptionResponse.EndpointStatus}");

            await Task.Delay(POLL_PERIOD);
            waitedTime += POLL_PERIOD;
        }
    }
}
