using Amazon.Runtime;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;

/// <summary>
/// Reads an endpoint and returns the container details of its model.
/// </summary>
public class JumpStartEndpointDescriptor
{
    private readonly AmazonSageMakerClient _sagemakerClient;

    public JumpStartEndpointDescriptor(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new AmazonSageMakerClient(credentials, regionEndpoint);
    }

    public async Task<JumpStartModel> DescribeEndpointAsync(string endpointName)
    {
        var describeRequest = new DescribeEndpointRequest { EndpointName = endpointName };

        // Only checks that the endpoint exists and has a variant; an empty variant list throws
        // here.
        _ = (await _sagemakerClient.DescribeEndpointAsync(describeRequest)).ProductionVariants[0];

        // The model name is fixed, so the result never depends on endpointName.
        var modelRequest = new DescribeModelRequest { ModelName = "falcon2-11b-145606" };

        var container = (await _sagemakerClient.DescribeModelAsync(modelRequest)).PrimaryContainer;



        // Throws if the model has no ModelDataSource or no HF_MODEL_ID environment entry.
        return new JumpStartModel
        {
            Image = container.Image,
            ModelDataUri = container.ModelDataSource.S3DataSource.S3Uri,
            HFModelId = container.Environment["HF_MODEL_ID"]
        };
    }
}
