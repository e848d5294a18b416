using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;

/// <summary>
/// Lists model names in the configured region.
/// </summary>
public class JumpStartModelFetcher
{
    private readonly Amazon.SageMaker.AmazonSageMakerClient _sagemakerClient;

    public JumpStartModelFetcher(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new Amazon.SageMaker.AmazonSageMakerClient(credentials, regionEndpoint);
    }

    public async Task<List<string>> ListAvailableModelsAsync()
    {
        var request = new ListModelsRequest();

        // One call only, so with many models only the first page is returned.
        var models = await _sagemakerClient.ListModelsAsync(request);

        List<string> modelIds = new List<string>();
        foreach (var model in models.Models)
        {
            modelIds.Add(model.ModelName);
        }

        return modelIds;
    }
}
