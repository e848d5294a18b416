/*
 * Reads back how a deployed SageMaker endpoint was built. It describes the endpoint, follows its
 * endpoint config to the model name, and then describes that model to get its primary container.
 * The container's image, S3 model data URI and HF_MODEL_ID environment value are returned as a
 * JumpStartModel. The three describe requests must run in this order, because each one needs a
 * name that only the previous response supplies.
 */
using Amazon.Runtime;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;

public class JumpStartEndpointDescriptor
{
    private readonly AmazonSageMakerClient _sagemakerClient;

    /// <summary>
    /// The region is a system name such as us-east-1, resolved through
    /// RegionEndpoint.GetBySystemName.
    /// </summary>
    public JumpStartEndpointDescriptor(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new AmazonSageMakerClient(credentials, regionEndpoint);
    }

    public async Task<JumpStartModel> DescribeEndpointAsync(string endpointName)
    {
        var describeRequest = new DescribeEndpointRequest { EndpointName = endpointName };

        // Checks that the endpoint exists and has a variant; an empty variant list throws
        // here.
        var endpoint = await _sagemakerClient.DescribeEndpointAsync(describeRequest);
        _ = endpoint.ProductionVariants[0];

        // The model name comes from the endpoint's configuration.
        var configRequest = new DescribeEndpointConfigRequest { EndpointConfigName = endpoint.EndpointConfigName };
        // Only the first production variant of the config is read, so an endpoint with several
        // variants reports only that variant's model.
        var modelName = (await _sagemakerClient.DescribeEndpointConfigAsync(configRequest)).ProductionVariants[0].ModelName;
        var modelRequest = new DescribeModelRequest { ModelName = modelName };

        var container = (await _sagemakerClient.DescribeModelAsync(modelRequest)).PrimaryContainer;



        // If the container has no ModelDataSource, or its environment has no HF_MODEL_ID key,
        // building this result throws instead of returning partial data.
        return new JumpStartModel
        {
            Image = container.Image,
            ModelDataUri = container.ModelDataSource.S3DataSource.S3Uri,
            HFModelId = container.Environment["HF_MODEL_ID"]
        };
    }
}
